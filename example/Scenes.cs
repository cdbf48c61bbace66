// The host's part, as Unity would do it from the project's scenes: scene 0 (start-up: everything
// that lives across loads, the menus and panels among them) and scene 1 (the game scene that is
// loaded again for every run), the prefabs, and the inspector values the scripts read. Art is blank.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using I2.MiniGames;
using PathologicalGames;
using TMPro;
using UI.ThreeDimensional;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using TalroDor.Boing;
using TalroDor.Boing.Bonus;
using TalroDor.Boing.Challenges;
using TalroDor.Boing.Race;
using TalroDor.Boing.Sounds;
using TalroDor.Continue;
using TalroDor.DailyGift;
using TalroDor.Menu;
using TalroDor.Shop;

/// <summary>
/// Boot rebuilds everything from code: it clears shared static state, loads prefs, makes the
/// prefabs, registers BuildStartup and BuildGame for scenes 0 and 1, then loads scene 0.
/// </summary>
public static class Scenes
{
    /// <summary>
    /// Four world tints, given as they are to the background and, rotated, to each FormulaHelper
    /// color set in BuildGame.
    /// </summary>
    public static readonly Color[] worldColors = { new Color(0.95f, 0.6f, 0.5f), new Color(0.5f, 0.8f, 0.95f), new Color(0.6f, 0.9f, 0.6f), new Color(0.9f, 0.8f, 0.5f) };
    /// <summary>
    /// Shop names for characters; index 0 is the only one not registered as a "_Characters/"
    /// resource in BuildAssets.
    /// </summary>
    public static readonly string[] characters = { "00 - Character", "01 - Cube", "02 - Star", "03 - Ghost" };
    /// <summary>
    /// Each skin name gives every platform one cylinder and one perfect-effect mesh, and the shop
    /// one item.
    /// </summary>
    public static readonly string[] platformSkins = { "00 - Default", "01 - Stone", "02 - Gold", "03 - Ice" };

    /// <summary>
    /// Set by BuildAssets and read by the scene builders, which is why Boot calls BuildAssets
    /// before any scene is loaded.
    /// </summary>
    static GameObject platformPrefab, botPrefab, textScorePrefab, diamondParticlePrefab, explosionPrefab, confettiPrefab, wheelPrefab;
    /// <summary>
    /// The same two material objects go to every platform's skin meshes and to each game scene's
    /// GameManager.
    /// </summary>
    static Material platformMaterial, jumpEffectMaterial;

    /// <summary>Starts the game as the player would: a fresh engine, the saved prefs, scene 0.</summary>
    public static void Boot(string prefsFile)
    {
        Engine.Reset();
        // ListenerManager's public static fields outlive scenes as any C# static does, so each one
        // holding a UnityEvent has its listeners cleared; the null-conditional skips fields of
        // other types.
        foreach (var f in typeof(ListenerManager).GetFields(BindingFlags.Public | BindingFlags.Static))
            (f.GetValue(null) as UnityEventBase)?.RemoveAllListeners();
        // Also static, so a new boot starts in endless mode whatever the last one left.
        GlobalVariable.isRaceMode = false;
        // The path is set before Load so the saved values come from this file.
        PlayerPrefs.FilePath = prefsFile;
        PlayerPrefs.Load();
        BuildAssets();
        // Scene 0's builder makes the objects kept across loads; scene 1's builder makes only the
        // GameManager object.
        Engine.RegisterScene(0, BuildStartup);
        Engine.RegisterScene(1, BuildGame);
        Engine.LoadScene(0);
    }

    // ---- helpers ----

    static GameObject Go(string name, Transform parent, params Type[] types)
    {
        var go = new GameObject(name, types);
        // SetParent with worldPositionStays false keeps local position, rotation and scale as they
        // are instead of converting from world space.
        if (parent != null) go.transform.SetParent(parent, false);
        return go;
    }

    static GameObject Ui(string name, Transform parent, params Type[] types)
    {
        // RectTransform goes first in the type list, so the object is a UI element before any
        // other given component is added.
        return Go(name, parent, new[] { typeof(RectTransform) }.Concat(types).ToArray());
    }

    static TextMeshProUGUI Label(string name, Transform parent, string text)
    {
        var label = Ui(name, parent).AddComponent<TextMeshProUGUI>();
        label.text = text;
        return label;
    }

    static Button Btn(string name, Transform parent, string label, params UnityAction[] onClick)
    {
        // The Image is added before the Button so the button has a graphic; a null label skips the
        // text child, and actions become listeners in the order given.
        var go = Ui(name, parent, typeof(Image));
        var button = go.AddComponent<Button>();
        if (label != null) Label("Label", go.transform, label);
        foreach (var a in onClick) button.onClick.AddListener(a);
        return button;
    }

    /// <summary>A menu button: press animation and click analytics, then its own action.</summary>
    static Button MenuBtn(string name, Transform parent, string label, params UnityAction[] onClick)
    {
        // Listeners run in the order added: the press animation first, then any actions;
        // OnClickedEventListener goes on the button as a component.
        var button = Btn(name, parent, label);
        button.onClick.AddListener(button.gameObject.AddComponent<ButtonAnimation>().OnClicked);
        button.gameObject.AddComponent<OnClickedEventListener>();
        foreach (var a in onClick) button.onClick.AddListener(a);
        return button;
    }

    /// <summary>A menu button whose action is a script of its own, added to it.</summary>
    static T MenuBtn<T>(string name, Transform parent, string label, Func<T, UnityAction> onClick) where T : Component
    {
        // onClick chooses which method of the new script the button calls, as b => b.OnClicked;
        // the script is returned, not the button, so callers can fill its fields.
        var button = MenuBtn(name, parent, label);
        var script = button.gameObject.AddComponent<T>();
        button.onClick.AddListener(onClick(script));
        return script;
    }

    static T Keep<T>(T c) where T : Component
    {
        // DontDestroyOnLoad here is a component whose obj field names the object to keep; Keep
        // takes and returns the component so calls chain.
        c.gameObject.AddComponent<DontDestroyOnLoad>().obj = c.gameObject;
        return c;
    }

    static void NightMode(Graphic g, Color day, Color night)
    {
        // colorEnabled takes the day color and colorDisabled the night color.
        var element = g.gameObject.AddComponent<NightModeElement>();
        element.colorEnabled = day;
        element.colorDisabled = night;
    }

    static MeshRenderer Mesh(string name, Transform parent, Material material)
    {
        var renderer = Go(name, parent).AddComponent<MeshRenderer>();
        renderer.material = material;
        return renderer;
    }

    static BoxCollider Box(GameObject go, Vector3 size)
    {
        var box = go.AddComponent<BoxCollider>();
        box.size = size;
        return box;
    }

    // ---- assets ----

    static void BuildAssets()
    {
        // The materials are made before the platform prefab, whose skin meshes use them.
        platformMaterial = new Material { name = "Platform" };
        jumpEffectMaterial = new Material { name = "JumpEffect" };
        platformPrefab = Engine.CreatePrefab(BuildPlatform);
        botPrefab = Engine.CreatePrefab(() =>
        {
            var go = Go("Bot", null);
            var bot = go.AddComponent<Bot>();
            // Each bot body gets a material of its own, named Bot, not a shared one.
            bot.m_renderer = Mesh("Body", go.transform, new Material { name = "Bot" });
            bot.textMeshPro = Go("Name", go.transform).AddComponent<TextMeshPro>();
            return go;
        });
        textScorePrefab = Engine.CreatePrefab(() =>
        {
            var go = Go("TextScore", null);
            // One TextMeshPro on the same object serves as the score element's text.
            go.AddComponent<PoolManagerElementTextMeshProScore>().textMeshPro = go.AddComponent<TextMeshPro>();
            return go;
        });
        diamondParticlePrefab = Engine.CreatePrefab(() => Particle<PoolManagerElementDiamondParticle>("DiamondParticle", (e, p) => e.particle = p));
        explosionPrefab = Engine.CreatePrefab(() => Particle<PoolManagerElementExplosionParticle>("ExplosionParticle", (e, p) => e.particle = p));
        confettiPrefab = Engine.CreatePrefab(() => Particle<PoolManagerElementExplosionConfetti>("ConfettiParticle", (e, p) => e.particle = p));
        wheelPrefab = Engine.CreatePrefab(BuildWheel);
        // Index 0 is left out; each other character becomes a prefab registered under a path such
        // as "_Characters/01 - Cube", and foreach gives every lambda its own name.
        foreach (var name in characters.Skip(1))
            Engine.RegisterResource("_Characters/" + name, Engine.CreatePrefab(() => { var go = Go(name, null); go.AddComponent<MeshRenderer>(); return go; }));
    }

    static GameObject Particle<T>(string name, Action<T, ParticleSystem> link) where T : Component
    {
        var go = Go(name, null);
        // T and a ParticleSystem go on one new object, and link stores the particle on T.
        link(go.AddComponent<T>(), go.AddComponent<ParticleSystem>());
        return go;
    }

    static GameObject BuildPlatform()
    {
        var go = Go("Platform", null);
        var platform = go.AddComponent<Platform>();
        platform.transform = go.transform;
        // 3.840428 is the width and depth of the cube scale and also the width of the bonus
        // letter's collider.
        platform.defaultScale = new Vector3(3.840428f, 1, 3.840428f);
        platform.defaultEffectScale = Vector3.one;

        var cube = Go("Cube", go.transform);
        cube.layer = 8;
        cube.transform.localScale = platform.defaultScale;
        // The collider has size one on an object scaled by defaultScale, so it spans the scaled
        // cube.
        Box(cube, Vector3.one);
        platform.cube = cube.transform;

        var skins = Go("Skins", go.transform).AddComponent<PlatformShopManager>();
        skins.platform = platform;
        // Cylinders go under the cube so they take its scale, perfect effects under the root; both
        // lists are filled in platformSkins order, so one index picks the same skin in each.
        foreach (var skin in platformSkins)
        {
            skins.cylinders.Add(Mesh(skin, cube.transform, platformMaterial));
            skins.perfectEffects.Add(Mesh(skin + " perfect", go.transform, jumpEffectMaterial));
        }
        skins.jumpEffectParent = go.transform;
        platform.platformShopManager = skins;

        platform.splash = Go("Splash", go.transform).AddComponent<Splash>();
        platform.flag = Go("Flag", go.transform);
        platform.jumpEffect = Go("JumpEffect", go.transform).transform;

        // Host's show reads this object's active state as "scale pickup"; the collider sits on its
        // Pickup child, whose parent field points back here.
        platform.particleEffectScaleToPick = Go("ScalePickup", go.transform);
        var pickup = Go("Pickup", platform.particleEffectScaleToPick.transform);
        Box(pickup, Vector3.one);
        platform.m_ParticleEffectScaleToPick = pickup.AddComponent<ParticleEffectScaleToPick>();
        platform.m_ParticleEffectScaleToPick.platformParent = platform;
        platform.m_ParticleEffectScaleToPick.parent = platform.particleEffectScaleToPick;

        var perfect = Go("SpritePerfect", go.transform);
        Box(perfect, Vector3.one);
        platform.spritePerfect = perfect.AddComponent<SpritePerfect>();
        platform.spritePerfectEffect = Go("SpritePerfectEffect", go.transform);

        var letter = Go("Bonus", go.transform);
        platform.bonus = letter.AddComponent<TextMeshPro>();
        // The letter's collider is 3.840428 wide and 1 deep, as wide as the platform; its
        // TextMeshPro is what show prints as the letter.
        letter.AddComponent<TalroDor.Boing.Bonus.Bonus>().m_collider = Box(letter, new Vector3(3.840428f, 1, 1));

        var gem = Go("Diamond", go.transform);
        // The gem sits one unit above the platform's origin; its single collider is stored on both
        // the diamond and the platform.
        gem.transform.localPosition = Vector3.up;
        platform.diamond = gem.AddComponent<Diamond>();
        platform.diamond.platformParent = platform;
        platform.diamond.m_collider = platform.diamondCollider = Box(gem, Vector3.one);

        var spikes = Go("Spike", go.transform);
        platform.spike = spikes.AddComponent<Spike>();
        platform.spike.spikeContainer = Go("Spikes", spikes.transform).transform;
        // The renderer sits on the Spikes child, while the collider stays on the Spike object.
        platform.spike.m_meshRenderer = platform.spike.spikeContainer.gameObject.AddComponent<MeshRenderer>();
        platform.spike.m_meshRenderer.material = new Material { name = "Spike" };
        platform.spike.m_collider = Box(spikes, Vector3.one);
        return go;
    }

    static GameObject BuildWheel()
    {
        var go = Ui("WheelOfFortune", null);
        // DoBlockTouch goes on the wheel root, next to the helper whose presence show reports as
        // "prize wheel".
        go.AddComponent<DoBlockTouch>();
        var helper = go.AddComponent<WheelOfFortuneHelper>();
        helper.wheelOfFortuneCanvas = go;
        helper._Game = Ui("Wheel", go.transform).AddComponent<PrizeWheel>();
        // Six slices whose Probability is the same number as the slice name, from 10 to 50.
        foreach (var amount in new[] { 10, 15, 20, 25, 30, 50 })
        {
            var slice = Ui("Reward " + amount, helper._Game.transform).AddComponent<MiniGame_Reward>();
            slice.Probability = amount;
            helper._Game.mRewards.Add(slice);
        }
        // SPIN calls the wheel's StartSpinning directly.
        helper.buttonLaunch = Btn("Launch", go.transform, "SPIN", helper._Game.StartSpinning);
        helper.imageCongratulation = Ui("Congratulation", go.transform, typeof(Image));
        helper.textCongratulation = Label("Text", helper.imageCongratulation.transform, "");
        helper.buttonCongratulationClaim = Btn("Claim", helper.imageCongratulation.transform, "CLAIM");
        helper.buttonCongratulationClaimX2 = Btn("ClaimX2", helper.imageCongratulation.transform, "CLAIM X2");
        // The double-claim button carries a CanvasGroup and CanvasGroupRewardedVideoAvailable, as
        // the daily gift's CLAIM X2 does.
        helper.buttonCongratulationClaimX2.gameObject.AddComponent<CanvasGroupRewardedVideoAvailable>();
        helper.buttonCongratulationClaimX2.gameObject.AddComponent<CanvasGroup>();
        return go;
    }

    // ---- scene 1: the game scene, loaded again for every run ----

    static void BuildGame()
    {
        var go = Go("GameManager", null);
        var formula = go.AddComponent<FormulaHelper>();
        // Set i is worldColors rotated left by i: i = 1 gives colors 1, 2, 3, 0, so the four sets
        // each start at a different tint.
        formula.aaColors = worldColors.Select((c, i) => new AAColor { colors = worldColors.Skip(i).Concat(worldColors.Take(i)).ToList() }).ToList();
        var game = go.AddComponent<GameManager>();
        game.formulaHelper = formula;
        game.plateformMaterial = platformMaterial;
        game.jumpEffectMaterial = jumpEffectMaterial;
        // The Beautify found is the one on the kept Main Camera from scene 0, so this lookup
        // relies on scene 0's world still being there.
        go.AddComponent<DisableIfOlddevice>().script = UnityEngine.Object.FindObjectOfType<BeautifyEffect.Beautify>();
    }

    // ---- scene 0: start-up; what lives across loads ----

    static void BuildStartup()
    {
        // Managers, World, Player, Fade and UI all go through Keep; PoolManager below does not.
        var managers = Keep(Go("Managers", null).transform).gameObject;
        managers.AddComponent<ListenerManager>();
        var debug = managers.AddComponent<Debug>();
        // All six flags are set true; BuildMenu reads FORCE_FEVER to pick the bonus letters.
        debug.FORCE_FEVER = true;
        debug.FORCE_LEVELS = true;
        debug.FORCE_ACTIVATE_DAILY_GIFT = true;
        debug.FORCE_ACTIVATE_WHEEL_OF_FORTUNE = true;
        debug.FORCE_ACTIVATE_GAME_OVER_MENU = true;
        debug.AB_TEST_CONTROLL = true;
        managers.AddComponent<AALocalizationManager>();
        managers.AddComponent<SoundManager>();
        managers.AddComponent<VoodooHelper>();
        managers.AddComponent<VoodooSauceABTesting>();
        managers.AddComponent<FPSCounter>();
        managers.AddComponent<RaceManager>().numOfBotsToSpawn = 3;
        // The same loader is handed to the pool below as m_LoadNextScene.
        var loader = managers.AddComponent<LoadNextScene>();

        var pool = Go("PoolManager", null).AddComponent<PoolManager>();
        pool.botPrefab = botPrefab.GetComponent<Bot>();
        pool.platformPrefab = platformPrefab;
        pool.textMeshProScore = textScorePrefab;
        pool.diamondParticle = diamondParticlePrefab;
        pool.explosionParticle = explosionPrefab;
        pool.explosionConfettiParticle = confettiPrefab;
        pool.m_LoadNextScene = loader;

        BuildWorld();
        BuildPlayer();

        var fade = Keep(Ui("Fade", null).transform).gameObject.AddComponent<DoHideWhenLoadDone>();
        // Host.Ready waits for this Canvas child to be inactive before treating start-up as done.
        fade.canvas = Ui("Canvas", fade.transform);
        fade.image = fade.canvas.AddComponent<Image>();

        var ui = Keep(Ui("UI", null).transform);
        BuildMenu(ui, debug);
        // ui.Find("Menu") works only because BuildMenu has made UI/Menu on the line above.
        ui.gameObject.AddComponent<Activator>().list = new List<GameObject> { ui.Find("Menu").gameObject };
        // Continue, Store and Challenges come after Menu as its siblings under UI.
        BuildContinue(ui);
        BuildStore(ui);
        BuildChallenges(ui);
    }

    static void BuildWorld()
    {
        var world = Keep(Go("World", null).transform);
        Go("Light", world).AddComponent<Light>();
        var camera = Go("Main Camera", world);
        camera.AddComponent<Camera>();
        // This fog manager is shared by the night-mode handler here and by the background below.
        var fog = camera.AddComponent<DynamicFogAndMist.DynamicFogManager>();
        camera.AddComponent<DynamicForManagerNightModeHandler>().m_DynamicFogManager = fog;
        camera.AddComponent<BeautifyEffect.Beautify>();

        var background = Go("Background", world).AddComponent<CanvasBackground>();
        background.backgroundImage = Ui("BackgroundImage", background.transform);
        background.imageBackground = background.backgroundImage.AddComponent<Image>();
        background.backgroundImageMaterial = new Material { name = "Background" };
        // The background keeps the four tints unrotated, in their given order.
        background.colors = worldColors.ToList();
        background.dynamicFogManager = fog;

        var upgrade = Go("Decor", world).AddComponent<UpgradeManager>();
        upgrade.PREFAB_DECOR = Go("Parts", upgrade.transform);
        // Each decor part is an empty child of Parts, one per name.
        foreach (var part in new[] { "Trees", "Rocks", "Houses", "Bridge", "Castle" }) Go(part, upgrade.PREFAB_DECOR.transform);
    }

    static void BuildPlayer()
    {
        var root = Keep(Go("Player", null).transform).gameObject;
        var player = root.AddComponent<Player>();
        player.transform = root.transform;
        player.m_SmoothTransformConstraint = root.AddComponent<SmoothTransformConstraint>();
        var sphere = Go("PlayerSphere", root.transform);
        // Host's show reads this sphere's position for its ball line.
        player.playerSphere = sphere.transform;
        var character = Go("Character", sphere.transform).AddComponent<CharacterShopManager>();
        // The default renderer sits on the sphere, not on the Character child that holds the shop
        // manager.
        character.defaultRenderer = sphere.AddComponent<MeshRenderer>();
        player.characterTransform = character.transform;
        player.playerShadow = Go("PlayerShadow", root.transform).transform;
        player.speedUpParticleNORMAL = Go("SpeedUpNormal", root.transform);
        player.speedUpParticleNIGHT = Go("SpeedUpNight", root.transform);
    }

    static void BuildMenu(Transform ui, Debug debug)
    {
        var menuGo = Ui("Menu", ui, typeof(CanvasGroup));
        var menu = menuGo.AddComponent<CanvasMenuManager>();
        menu.myCanvasGroup = menuGo.GetComponent<CanvasGroup>();
        // Texts given NightMode below are black by day and white by night.
        var day = Color.black;
        var night = Color.white;

        var topLeft = Ui("TopLeft", menuGo.transform).GetComponent<RectTransform>();
        var center = Ui("Center", menuGo.transform).GetComponent<RectTransform>();
        // These fields are private, so reflection sets them; if a name no longer matches, GetField
        // returns null and SetValue then throws.
        typeof(CanvasMenuManager).GetField("topLeftButtonParent", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(menu, topLeft);
        typeof(CanvasMenuManager).GetField("centerButtonParent", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(menu, center);

        // Top left: sound, vibration, night mode, no ads.
        var sound = MenuBtn<ButtonFX>("Sound", topLeft, "SOUND", b => b.OnClicked);
        // imageNO is the OFF marker child of the sound button.
        sound.imageNO = Ui("Off", sound.transform, typeof(Image));
        Label("Text", sound.imageNO.transform, "OFF");

        var vibrate = Ui("Vibration", topLeft).AddComponent<ButtonVibrate>();
        vibrate.phone = vibrate.gameObject.AddComponent<Image>();
        vibrate.vibrateLeft = Ui("Left", vibrate.transform).AddComponent<Image>();
        vibrate.vibrateRight = Ui("Right", vibrate.transform).AddComponent<Image>();
        Label("Text", vibrate.vibrateLeft.transform, "VIBRATION ON");
        vibrate.parent = vibrate.transform;
        // The listeners follow MenuBtn's order by hand: press animation, then the script's
        // OnClicked, plus the analytics component.
        var vibrateButton = vibrate.gameObject.AddComponent<Button>();
        vibrateButton.onClick.AddListener(vibrate.gameObject.AddComponent<ButtonAnimation>().OnClicked);
        vibrateButton.onClick.AddListener(vibrate.OnClicked);
        vibrate.gameObject.AddComponent<OnClickedEventListener>();
        menu.buttonVibrate = vibrate;

        var nightMode = Ui("NightMode", topLeft).AddComponent<NightModeIconHandler>();
        nightMode.image = nightMode.gameObject.AddComponent<Image>();
        nightMode.spriteNight = new Sprite { name = "Moon" };
        nightMode.spriteSun = new Sprite { name = "Sun" };
        nightMode.colorNight = new Color(0.1f, 0.1f, 0.2f);
        var nightButton = nightMode.gameObject.AddComponent<Button>();
        // Same hand-built order as the vibration button: animation, then the icon handler's
        // OnClicked.
        nightButton.onClick.AddListener(nightMode.gameObject.AddComponent<ButtonAnimation>().OnClicked);
        nightButton.onClick.AddListener(nightMode.OnClicked);
        nightMode.gameObject.AddComponent<OnClickedEventListener>();
        Label("Text", nightMode.transform, "NIGHT MODE");

        // Plain Btn, so NO ADS and RESTORE get neither press animation nor click analytics, only
        // their own script's OnClicked.
        var noAds = Btn("NoAds", topLeft, "NO ADS");
        noAds.onClick.AddListener(noAds.gameObject.AddComponent<ButtonNoAds>().OnClicked);
        menu.buttonBuyBoAds = noAds.GetComponent<RectTransform>();
        var restore = Btn("RestoreNoAds", topLeft, "RESTORE");
        restore.onClick.AddListener(restore.gameObject.AddComponent<ButtonRestoreNoAds>().OnClicked);
        // ForceTMProUnderline goes on the RESTORE label's text object, not on the button.
        restore.GetComponentInChildren<TextMeshProUGUI>().gameObject.AddComponent<ForceTMProUnderline>();
        menu.buttonRestoreNoAds = restore.GetComponent<RectTransform>();

        var hideDecor = Btn("HideDecor", topLeft, "DECOR").gameObject.AddComponent<ButtonHideDecor>();
        hideDecor.imageNO = Ui("Off", hideDecor.transform);
        hideDecor.GetComponent<Button>().onClick.AddListener(hideDecor.OnClicked);
        menu.buttonHideDecor = hideDecor;

        // Center: shop, challenges, upgrade, mode switch, daily gift.
        var shop = MenuBtn<ButtonShop>("Shop", center, "SHOP", b => b.OnClicked);
        // The shop button's Image is white by day and a dark blue-grey at night.
        NightMode(shop.GetComponent<Image>(), Color.white, new Color(0.3f, 0.3f, 0.4f));
        // The badge stores its own CanvasGroup, and its count uses a legacy Text.
        var badge = Ui("Badge", shop.transform, typeof(CanvasGroup)).AddComponent<BadgeIcon>();
        badge.canvasGroup = badge.GetComponent<CanvasGroup>();
        badge.textNumBadge = Ui("Count", badge.transform).AddComponent<Text>();
        menu.badgeIcon = badge;

        var challenges = MenuBtn<ButtonOpenChallenge>("Challenges", center, "CHALLENGES", b => b.OnClicked);
        // This CanvasGroup and the parent field tie the challenges button to the Center container.
        challenges.canvasGroup = challenges.gameObject.AddComponent<CanvasGroup>();
        challenges.parent = center;

        var upgrade = MenuBtn<ButtonUpgrade>("Upgrade", center, "UPGRADE", b => b.OnClicked);
        upgrade.notifArrow = Ui("Arrow", upgrade.transform).GetComponent<RectTransform>();
        upgrade.notifBadge = Ui("Badge", upgrade.transform).GetComponent<RectTransform>();
        upgrade.price_TM = Label("Price", upgrade.transform, "");
        upgrade.level_TM = Label("Level", upgrade.transform, "");

        MenuBtn<ButtonSwitchMode>("Mode", center, "RACE / ENDLESS", b => b.OnClicked);


        // Scores, texts and the game over menu.
        var diamonds = Ui("Diamonds", menuGo.transform).GetComponent<RectTransform>();
        // Diamonds, best score and in-game score are each a container with one label inside; the
        // containers are set through reflection below.
        menu.diamondText = Label("DiamondText", diamonds, "0");
        var bestScore = Ui("BestScore", menuGo.transform, typeof(CanvasGroup)).GetComponent<RectTransform>();
        menu.bestScoreText = Label("BestScoreText", bestScore, "0");
        NightMode(menu.bestScoreText, day, night);
        menu.tutoAtStart = Ui("Tuto", menuGo.transform).GetComponent<RectTransform>();
        NightMode(Label("Text", menu.tutoAtStart, "TAP TO PLAY"), day, night);
        var scoreInGame = Ui("ScoreInGame", menuGo.transform).GetComponent<RectTransform>();
        // Scale 0.001 is under Host.Visible's 0.01 limit, so show leaves PointText out while this
        // container stays this small.
        scoreInGame.localScale = Vector3.one * 0.001f;
        menu.pointText = Label("PointText", scoreInGame, "0");
        NightMode(menu.pointText, day, night);
        typeof(CanvasMenuManager).GetField("diamonds", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(menu, diamonds);
        typeof(CanvasMenuManager).GetField("bestScore", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(menu, bestScore);
        typeof(CanvasMenuManager).GetField("scoreInGame", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(menu, scoreInGame);
        menu.challengeType = Label("ChallengeType", menuGo.transform, "");
        menu.challengeTarget = Label("ChallengeTarget", menuGo.transform, "");
        // ResetTextWhenSceneLoaded goes on the challenge target label only.
        menu.challengeTarget.gameObject.AddComponent<ResetTextWhenSceneLoaded>();
        // BuildDailyGift looks up Menu/Tuto, so it must run after Tuto is made above.
        BuildDailyGift(menuGo.transform, center);

        var gameOver = Ui("GameOver", menuGo.transform, typeof(CanvasGroup));
        // Host's show reports "game over" while this object is active in the hierarchy.
        menu.gameOverMenu = gameOver.GetComponent<CanvasGroup>();
        Label("Title", gameOver.transform, "GAME OVER");
        // RESTART is a full menu button whose action is the menu manager's OnClickedRestart.
        MenuBtn("Restart", gameOver.transform, "RESTART", menu.OnClickedRestart);

        var race = Label("RaceLevel", menuGo.transform, "");
        race.gameObject.AddComponent<TextMeshProRaceModeLevelCorner>().textMeshProUGUI = race;
        var follow = race.gameObject.AddComponent<ParentButtonPosition>();
        follow.myRect = race.GetComponent<RectTransform>();
        // ParentButtonPosition gets the race label's rect as its own and the best score container
        // as the other rect.
        follow.otherRects = new[] { bestScore };
        var raceBar = Ui("RaceProgress", menuGo.transform);
        // The race bar is 400 by 20, with a PlayerImage child as its marker.
        raceBar.GetComponent<RectTransform>().sizeDelta = new Vector2(400, 20);
        raceBar.AddComponent<ProgressionRace>().playerImage = Ui("PlayerImage", raceBar.transform).GetComponent<RectTransform>();

        // The bonus letters sit under UI, not under Menu, so the menu's CanvasGroup does not reach
        // them.
        var bonus = Ui("Bonus", ui).AddComponent<BonusManager>();
        bonus.gameObject.AddComponent<ForceRectransformPosition>().myPos = new Vector3(0, -100, 0);
        // A string enumerates as chars, so five labels are made, each named and worded by one
        // letter: F, E, V, E, R when FORCE_FEVER is set, as BuildStartup does, giving two labels
        // named E; otherwise B, O, N, U, S.
        foreach (var letter in debug.FORCE_FEVER ? "FEVER" : "BONUS") Label(letter.ToString(), bonus.transform, letter.ToString());

        // The wheel prefab it uses was made in BuildAssets.
        BuildProgression(menuGo.transform, menu);
    }

    static void BuildDailyGift(Transform menu, Transform center)
    {
        var panel = Ui("DailyGiftPanel", menu, typeof(CanvasGroup));
        // The panel's DIsableObjectIfEnable targets the TAP TO PLAY tutorial object.
        panel.AddComponent<DIsableObjectIfEnable>().objectToDisable = menu.Find("Tuto").gameObject;
        var amount = Label("Amount", panel.transform, "");
        amount.gameObject.AddComponent<TranslateTmpro>().term = "DIAMONDS";
        Ui("Gift", panel.transform, typeof(Image)).AddComponent<AnimateGiftPanelImage>();

        // The null label leaves the button without a text child; its timer and icon are added
        // below instead.
        var gift = MenuBtn<ButtonDailyGift>("DailyGift", center, null, b => b.OnClickedOpenPanelReward);
        var giftButton = gift.GetComponent<Button>();
        gift.image = giftButton.GetComponent<Image>();
        gift.txt_timer = Label("Timer", gift.transform, "");
        gift.RewardButton = Ui("Icon", gift.transform, typeof(Image));
        gift.RewardButton.AddComponent<RotateAnimUI>();
        gift.panelDailyRewarded = panel.GetComponent<CanvasGroup>();
        gift.dailyGiftmainText = amount.GetComponent<TranslateTmpro>();
        // CLAIM and CLAIM X2 sit in the panel, not on the gift button, and call the gift script's
        // two claim methods.
        Btn("Claim", panel.transform, "CLAIM", gift.OnClickedGetRewardWithoutRewardedVideo);
        var x2 = Btn("ClaimX2", panel.transform, "CLAIM X2", gift.OnClickedGetRewardWithRewardedVideo);
        x2.gameObject.AddComponent<CanvasGroup>();
        x2.gameObject.AddComponent<CanvasGroupRewardedVideoAvailable>();
    }

    static void BuildProgression(Transform menu, CanvasMenuManager menuManager)
    {
        var go = Ui("Progression", menu, typeof(CanvasGroup));
        var progression = go.AddComponent<Progression>();
        progression.wheelOfFortunePrefab = wheelPrefab;
        progression.fillImagesParent = Ui("Fill", go.transform).GetComponent<RectTransform>();
        // Ten segments placed 40 units apart on x: segment i at i * 40, from 0 to 360.
        for (int i = 0; i < 10; i++)
            Ui("Segment " + i, progression.fillImagesParent, typeof(Image)).transform.localPosition = new Vector3(i * 40, 0, 0);
        progression.avatar = Ui("Avatar", go.transform).GetComponent<RectTransform>();
        progression.normal = Color.white;
        progression.colored = Color.green;
        progression.textLevel = Label("Level", go.transform, "");
        // Both buttons are plain Btn with one listener each, and only their GameObjects are
        // stored.
        progression.buttonWheelOfFortune = Btn("WheelButton", go.transform, "SPIN THE WHEEL", progression.OnClickedOpenWheelOfFortune).gameObject;
        progression.imageRayonFade = Ui("Rays", go.transform, typeof(Image));
        progression.buttonUnlockLevel = Btn("UnlockLevel", go.transform, "UNLOCK NOW", progression.OnClickedUnlockLevel).gameObject;
        menuManager.progression = progression;
    }

    static void BuildContinue(Transform ui)
    {
        var go = Ui("Continue", ui, typeof(CanvasGroup), typeof(GraphicRaycaster));
        var manager = go.AddComponent<ContinueManager>();
        // The raycaster list holds just the Continue root's own GraphicRaycaster.
        manager.raycasters = new[] { go.GetComponent<GraphicRaycaster>() };
        Label("Title", go.transform, "CONTINUE?");
        var video = Btn("WatchVideo", go.transform, "WATCH A VIDEO", manager.OnClickedShowRewardedVideo);
        manager.buttonShowRewardedVideo = video.GetComponent<RectTransform>();
        // Host's show reads the CanvasGroup on the Continue root, not this one on the video
        // button, to tell whether continue is up.
        manager.canvasGroupButtonContinue = video.gameObject.AddComponent<CanvasGroup>();
        manager.imageFill = Ui("Fill", go.transform).AddComponent<Image>();
        // The countdown text starts as "5".
        manager.countDown = Label("Countdown", go.transform, "5");
        Btn("NoThanks", go.transform, "NO THANKS", manager.OnClickedClose);
    }

    static void BuildStore(Transform ui)
    {
        var root = Ui("Store", ui, typeof(CanvasGroup), typeof(GraphicRaycaster));
        var store = root.AddComponent<StoreManager>();
        store.graphicRaycaster = root.GetComponent<GraphicRaycaster>();
        store.m_store = Ui("Shop", root.transform);
        var shop = store.m_store.transform;
        // The Diamonds child is made first so Find("Diamonds") in the same statement can parent
        // its Text; each item's Price text uses the same pattern.
        Ui("Diamonds", shop).AddComponent<DiamondTotalShop>().text = Ui("Text", shop.Find("Diamonds")).AddComponent<Text>();

        var scroll = Ui("Scroll", shop, typeof(Mask)).AddComponent<ScrollRect>();
        scroll.gameObject.AddComponent<ActivateMask>();
        var names = new[] { "Characters", "Platforms", "Cameras" };
        // One PlaceHolder per tab name, each with its own fill bar, in names order so index 0 is
        // Characters.
        store.placeHolders = names.Select(n => BuildPlaceHolder(n, scroll.transform)).ToArray();
        // Only item index 2 uses the target, so the third character unlocks at 20 and the third
        // skin at 50; the single camera item never reads its 0.
        BuildItems(store.placeHolders[0], characters, 20);
        BuildItems(store.placeHolders[1], platformSkins, 50);
        BuildItems(store.placeHolders[2], new[] { "00 - Default" }, 0);
        // The scroll view starts on the Characters content.
        scroll.content = store.placeHolders[0].GetComponent<RectTransform>();

        store.buttonSelectShops = new ButtonSelectShop[names.Length];
        for (int i = 0; i < names.Length; i++)
        {
            // A for loop has one variable for all passes, so each lambda captures its own copy;
            // capturing i would pass 3 to every tab.
            int index = i;
            var button = Btn("Tab " + names[i], shop, names[i].ToUpper());
            var tab = button.gameObject.AddComponent<ButtonSelectShop>();
            tab.storeManager = store;
            tab.scrollRect = scroll;
            tab.placeHolders = store.placeHolders;
            tab.text = button.GetComponentInChildren<TextMeshProUGUI>();
            button.onClick.AddListener(() => tab.OnClicked(index));
            button.gameObject.AddComponent<ForcePositionButtonSelectShop>();
            store.buttonSelectShops[i] = tab;
        }

        var description = Ui("Description", shop, typeof(CanvasGroup)).AddComponent<DescriptionStore>();
        description.canvasGroup = description.GetComponent<CanvasGroup>();
        description.text = Label("Text", description.transform, "");
        description.imageKnife = Ui("Image", description.transform).AddComponent<Image>();
        description.fillImageShop = BuildFill(description.transform);
        description.ui3DObject = Ui("Preview", description.transform).AddComponent<UIObject3D>();
        description.ui3DObject.gameObject.AddComponent<UIObject3DImage>();
        // Both BACK here and CLOSE below are named Close, as are the challenge panel's; "click
        // Close" can match several and is refused unless only one is active.
        Btn("Close", description.transform, "BACK", description.Hide);
        store.descriptionStore = description;
        Btn("Close", shop, "CLOSE", store.CloseShop);
    }

    static FillImageShop BuildFill(Transform parent)
    {
        var fill = Ui("Fill", parent).AddComponent<FillImageShop>();
        fill.ImageToScale = Ui("Bar", fill.transform, typeof(Image)).GetComponent<RectTransform>();
        fill.textRatio = Ui("Ratio", fill.transform).AddComponent<Text>();
        return fill;
    }

    static PlaceHolder BuildPlaceHolder(string name, Transform parent)
    {
        var placeHolder = Ui(name, parent).AddComponent<PlaceHolder>();
        placeHolder.fillImageShop = BuildFill(placeHolder.transform);
        return placeHolder;
    }

    /// <summary>
    /// In each tab the first two items are unlocked from the start, the third unlocks at a best
    /// score (20, then 50, ...) and the fourth stays locked.
    /// </summary>
    static void BuildItems(PlaceHolder placeHolder, string[] names, int bestScoreTarget)
    {
        for (int i = 0; i < names.Length; i++)
        {
            // Every item gets the same fixed child names, whatever its kind.
            var go = Ui(names[i], placeHolder.transform, typeof(Image), typeof(CanvasGroup));
            go.AddComponent<Button>();
            Label("Name", go.transform, names[i]);
            Ui("The knife", go.transform, typeof(Image));
            Label("Selected", Ui("Checked", go.transform, typeof(Image)).transform, "SELECTED");
            Label("Locked", Ui("canvasHideButton", go.transform, typeof(CanvasGroup)).transform, "LOCKED");
            Label("Text New", go.transform, "NEW");
            Ui("Price", go.transform).AddComponent<PriceShop>().textPrice = Ui("Text", go.transform.Find("Price")).AddComponent<Text>();
            var preview = Ui("Preview", go.transform);
            preview.AddComponent<UIObject3D>();
            preview.AddComponent<UIObject3DImage>().sprite = new Sprite { name = names[i] };
            preview.AddComponent<RotateUIObject3D>();
            Unlockable item;
            // Only the best-score and locked branches set a target or information; names beyond
            // index 3 would also become plain Unlockable items.
            if (i < 2)
            {
                item = go.AddComponent<UnlockableAlways>();
            }
            else if (i == 2)
            {
                item = go.AddComponent<UnlockableBestScore>();
                item.target = bestScoreTarget;
                item.information = "Reach a best score of " + bestScoreTarget;
            }
            else
            {
                item = go.AddComponent<Unlockable>();
                item.information = "Coming soon";
            }
        }
    }

    static void BuildChallenges(Transform ui)
    {
        var root = Ui("Challenges", ui, typeof(CanvasGroup));
        var challenge = root.AddComponent<Challenge>();
        challenge.canvasGroup = root.GetComponent<CanvasGroup>();
        challenge.container = Ui("Panel", root.transform);
        var panel = challenge.container.transform;

        // One tab per CHALLENGE_CAMERA value, named and worded by its enum name.
        foreach (CHALLENGE_CAMERA camera in Enum.GetValues(typeof(CHALLENGE_CAMERA)))
        {
            var tab = Btn("Tab " + camera, panel, null);
            // The tab text is a TextMeshProUGUI on the tab object itself, since Btn got no label.
            var type = tab.gameObject.AddComponent<TextMeshProUGUI>();
            type.text = camera.ToString();
            var button = tab.gameObject.AddComponent<ButtonChallengeType>();
            button.challengeCamera = camera;
            tab.onClick.AddListener(button.OnClicked);
        }

        var grid = Ui("Grid", panel).AddComponent<CreateChallengeGrid>();
        // 80 level buttons named Level 1 to Level 80; their labels are left empty here.
        for (int i = 0; i < 80; i++)
        {
            var level = Ui("Level " + (i + 1), grid.transform, typeof(Image));
            var button = level.AddComponent<ButtonChallenge>();
            // The Unity Button is added after ButtonChallenge and calls its OnClicked.
            level.AddComponent<Button>().onClick.AddListener(button.OnClicked);
            Label("Number", Ui("Header", level.transform).transform, "");
            button.textTarget = Label("Target", level.transform, "");
            // Four game-type markers and five challenge-type markers, all empty UI objects.
            button.Game_Type_Classic = Ui("Classic", level.transform);
            button.Game_Type_CrazyPlatform = Ui("CrazyPlatform", level.transform);
            button.Game_Type_CrazyFast = Ui("Fast", level.transform);
            button.Game_Type_CrazySlow = Ui("Slow", level.transform);
            button.Challenge_Type_GetXPoint = Ui("GetXPoint", level.transform);
            button.Challenge_Type_DontMissDiamond = Ui("DontMissDiamond", level.transform);
            button.Challenge_Type_DontTouchDiamond = Ui("DontTouchDiamond", level.transform);
            button.Challenge_Type_DontMissPerfect = Ui("DontMissPerfect", level.transform);
            button.Challenge_Type_DontTouchPerfect = Ui("DontTouchPerfect", level.transform);
        }

        var description = Ui("Description", panel, typeof(CanvasGroup)).AddComponent<DescriptionChallenge>();
        description.canvasGroup = description.GetComponent<CanvasGroup>();
        description.textTitle = Label("Title", description.transform, "");
        description.textDescription = Label("Text", description.transform, "");
        // Launch and both close buttons add their script first, then hook its OnClicked to the
        // Button that Btn made.
        var launch = Btn("Launch", description.transform, "PLAY").gameObject.AddComponent<ButtonLaunchChallenge>();
        launch.GetComponent<Button>().onClick.AddListener(launch.OnClicked);
        var closeDescription = Btn("Close", description.transform, "BACK").gameObject.AddComponent<ButtonCloseDescriptionChallenge>();
        closeDescription.GetComponent<Button>().onClick.AddListener(closeDescription.OnClicked);
        challenge.descriptionChallenge = description;

        var close = Btn("Close", panel, "CLOSE").gameObject.AddComponent<ButtonCloseChallenge>();
        close.GetComponent<Button>().onClick.AddListener(close.OnClicked);
    }
}
