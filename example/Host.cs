// The host's commands: wait, touch, release, click and show (the screen, as text).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using TalroDor.Boing;
using TalroDor.Boing.Challenges;
using TalroDor.Continue;
using TalroDor.Menu;
using TalroDor.Shop;

/// <summary>
/// Start runs once to bring the game up; Run then takes one command line at a time and returns its
/// reply, which is empty only for a blank line, so Program prints nothing for those.
/// </summary>
public static class Host
{
    /// <summary>Boots scene 0 and runs frames until scene 1 is up and the intro fade is over.</summary>
    public static void Start(string prefsFile)
    {
        Scenes.Boot(prefsFile);
        // Gives up after 60 * 30 = 1800 steps and returns quietly even if Ready never held; Show
        // still works then and reports whatever screen is up.
        for (int i = 0; i < 60 * 30 && !Ready(); i++) Engine.Step();
    }

    /// <summary>
    /// Ready needs three things at once: scene build index 1 is active, a DoHideWhenLoadDone
    /// exists, and that component's canvas object is inactive.
    /// </summary>
    static bool Ready()
    {
        var fade = UnityEngine.Object.FindObjectOfType<DoHideWhenLoadDone>();
        return SceneManager.GetActiveScene().buildIndex == 1 && fade != null && !fade.canvas.activeSelf;
    }

    public static string Run(string line)
    {
        // A null separator array splits on whitespace, and the limit of two keeps the rest of the
        // line whole as the argument, so "click UI/Menu/Center/Shop" gives the word "click" and
        // the path in one piece.
        var words = line.Trim().Split((char[])null, 2, StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0) return string.Empty;
        string arg = words.Length > 1 ? words[1].Trim() : string.Empty;
        switch (words[0])
        {
            case "wait":
                // Invariant culture makes "0.5" parse the same under every machine locale;
                // negative times are turned away with the usage text.
                if (!float.TryParse(arg, NumberStyles.Float, CultureInfo.InvariantCulture, out float seconds) || seconds < 0) return "usage: wait SECONDS";
                Engine.Run(seconds);
                return "waited " + seconds.ToString(CultureInfo.InvariantCulture) + " s";
            case "touch":
                // X is a fraction of the screen width and the press is always at mid-height, so
                // 0.25 presses a quarter of the way across; no release is sent here, the release
                // command does that.
                if (!float.TryParse(arg, NumberStyles.Float, CultureInfo.InvariantCulture, out float x) || x < 0 || x > 1) return "usage: touch X (0 to 1 across the screen)";
                Engine.PointerDown(new Vector3(x * Screen.width, Screen.height / 2f, 0));
                return "touching at " + x.ToString(CultureInfo.InvariantCulture);
            case "release":
                Engine.PointerUp();
                return "released";
            case "click":
                return Click(arg);
            case "show":
                return Show();
            default:
                return "unknown command: " + words[0] + " (wait SECONDS, touch X, release, click PATH, show)";
        }
    }

    /// <summary>
    /// First tries an exact full path among all objects under the roots, inactive ones included;
    /// only if none matches does it accept a path ending in "/" + path, and then only for objects
    /// with a Button, so "Shop" finds the menu's Shop button but not the store's plain Shop panel.
    /// </summary>
    static GameObject Find(string path, out string error)
    {
        error = null;
        var live = Engine.Roots().SelectMany(r => r.GetComponentsInChildren<Transform>(true)).Select(t => t.gameObject).ToList();
        var exact = live.Where(g => Engine.PathOf(g) == path).ToList();
        var found = exact.Count > 0 ? exact : live.Where(g => Engine.PathOf(g).EndsWith("/" + path) && g.GetComponent<Button>() != null).ToList();
        // Among several matches, a single one that is active in the hierarchy wins; otherwise
        // every match is listed in the error so the caller can give a longer path.
        if (found.Count > 1 && found.Count(g => g.activeInHierarchy) == 1) found = found.Where(g => g.activeInHierarchy).ToList();
        if (found.Count == 1) return found[0];
        error = found.Count == 0 ? "no object at " + path : "several objects match " + path + ": " + string.Join(", ", found.Select(Engine.PathOf));
        return null;
    }

    /// <summary>A tap reaches a button that is shown and not blocked by a panel or a fade.</summary>
    public static string Click(string path)
    {
        var go = Find(path, out string error);
        if (go == null) return "cannot click: " + error;
        var button = go.GetComponent<Button>();
        if (button == null) return "cannot click: " + path + " is not a button";
        // Visible also refuses buttons whose own or any ancestor's scale is near zero or whose
        // enabled CanvasGroup has faded out.
        if (!go.activeInHierarchy || !button.enabled || !button.interactable || !Visible(go.transform))
            return "cannot click: " + path + " is not shown";
        // Walks from the button up to the root; one enabled CanvasGroup on the way that is not
        // interactable or does not block raycasts is enough to refuse.
        for (Transform t = go.transform; t != null; t = t.parent)
        {
            var group = t.GetComponent<CanvasGroup>();
            if (group != null && group.enabled && (!group.interactable || !group.blocksRaycasts))
                return "cannot click: " + path + " does not take taps now";
        }
        // Listeners are invoked directly, not through the event system; an exception from one goes
        // to Engine.Report and the command still replies "clicked".
        try { button.onClick.Invoke(); }
        catch (Exception e) { Engine.Report(e); }
        return "clicked " + Engine.PathOf(go);
    }

    static bool Visible(Transform transform)
    {
        for (Transform t = transform; t != null; t = t.parent)
        {
            // Near zero means under 0.01 in magnitude on x or y, so the in-game score container at
            // scale 0.001 counts as hidden; active state is not checked here, callers do that.
            if (Mathf.Abs(t.localScale.x) < 0.01f || Mathf.Abs(t.localScale.y) < 0.01f) return false;
            var group = t.GetComponent<CanvasGroup>();
            if (group != null && group.enabled && group.alpha < 0.01f) return false;
        }
        return true;
    }

    static IEnumerable<string> Screens()
    {
        // Several names can come out together, such as "menu, daily gift, night mode"; outside
        // scene 1 only "loading" is given.
        if (SceneManager.GetActiveScene().buildIndex != 1) { yield return "loading"; yield break; }
        var game = UnityEngine.Object.FindObjectOfType<GameManager>();
        var menu = CanvasMenuManager.instance;
        // isPlaying is tested before isFalling, and "menu" covers any other state that is not game
        // over; without a GameManager none of the three is given.
        if (game != null && game.isPlaying) yield return "playing";
        else if (game != null && game.isFalling) yield return "falling";
        else if (game != null && !game.isGameOver) yield return "menu";
        if (ContinueManager.instance != null && ContinueManager.instance.GetComponent<CanvasGroup>().alpha > 0.01f) yield return "continue";
        if (menu.gameOverMenu != null && menu.gameOverMenu.gameObject.activeInHierarchy) yield return "game over";
        if (StoreManager.instance.IsOpen) yield return "shop";
        if (Challenge.instance.IsOpen) yield return "challenges";
        // GameObject.Find returns only active objects, so an inactive panel is absent; the path
        // follows the names BuildDailyGift and BuildMenu give under UI/Menu.
        var gift = GameObject.Find("UI/Menu/DailyGiftPanel");
        if (gift != null && Visible(gift.transform)) yield return "daily gift";
        if (UnityEngine.Object.FindObjectOfType<WheelOfFortuneHelper>() != null) yield return "prize wheel";
        if (GlobalVariable.isRaceMode) yield return "race mode";
        if (NightModeIconHandler.instance.NightModeEnabled) yield return "night mode";
    }

    public static string Show()
    {
        var sb = new StringBuilder();
        sb.AppendLine("screen: " + string.Join(", ", Screens()));
        if (SceneManager.GetActiveScene().buildIndex != 1) return sb.ToString().TrimEnd();
        var game = UnityEngine.Object.FindObjectOfType<GameManager>();
        // Score falls back to 0 when no GameManager exists; best score and diamonds are read from
        // Util in both cases.
        sb.AppendLine(string.Format("score: {0}   best: {1}   diamonds: {2}", game == null ? 0 : game.score, Util.GetBestScore(), Util.GetDiamond()));
        if (game != null && (game.isPlaying || game.isFalling)) sb.AppendLine(Ball(game));
        sb.AppendLine("texts:");
        // GetComponentsInChildren without its true argument skips inactive objects, so only active
        // graphics are listed.
        foreach (var text in Engine.Roots().SelectMany(r => r.GetComponentsInChildren<Graphic>()))
        {
            // Takes text from UI TextMeshPro and legacy Text; world-space TextMeshPro, as on bot
            // names and platform letters, and other graphics such as Image give null and are
            // skipped.
            string value = text is TMP_Text tmp && !(text is TextMeshPro) ? tmp.text : text is Text ui ? ui.text : null;
            if (string.IsNullOrWhiteSpace(value) || !text.enabled || text.color.a < 0.01f || !Visible(text.transform)) continue;
            // Line breaks inside a text become " / " so each text stays on one output line.
            sb.AppendLine("  " + Engine.PathOf(text.gameObject) + ": " + value.Replace("\n", " / "));
        }
        return sb.ToString().TrimEnd();
    }

    /// <summary>Where the ball is and what the next row holds, so a player can steer.</summary>
    static string Ball(GameManager game)
    {
        var ball = Player.instance.playerSphere.position;
        // The touch value solves x = (t - 0.5) * 2 * touchRange for t, so ball x = -touchRange
        // gives 0, x = 0 gives 0.5 and x = +touchRange gives 1, the scale the touch command takes.
        var sb = new StringBuilder(string.Format(CultureInfo.InvariantCulture, "ball: x={0:F2} row {1} (touch {2:F2} puts it there)", ball.x, game.row, ball.x / (2 * GameManager.touchRange) + 0.5f));
        // Mathf.Approximately tolerates float error in myPos.z; a row with several active
        // platforms gives one line for each.
        foreach (var p in GlobalVariable.listPlatform.Where(p => p.gameObject.activeInHierarchy && Mathf.Approximately(p.myPos.z, (game.row + 1) * GameManager.rowDistance)))
        {
            sb.Append(string.Format(CultureInfo.InvariantCulture, "\nnext row {0}: platform x={1:F2} width {2:F2} (touch {3:F2})", game.row + 1, p.transform.position.x, p.GetCurrentScalePlatform(), p.transform.position.x / (2 * GameManager.touchRange) + 0.5f));
            if (p.diamond.gameObject.activeInHierarchy) sb.Append(", diamond");
            if (p.bonus.gameObject.activeInHierarchy) sb.Append(", letter " + p.bonus.text);
            if (p.spritePerfect.gameObject.activeInHierarchy) sb.Append(", perfect circle");
            if (p.particleEffectScaleToPick.activeInHierarchy) sb.Append(", scale pickup");
            if (p.flag.activeInHierarchy) sb.Append(", finish flag");
        }
        return sb.ToString();
    }
}
