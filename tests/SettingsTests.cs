/*
 * Tests of menu settings and purchases: world upgrades paid in diamonds, the sound, vibration and
 * night mode toggles that persist through a prefs file, the no-ads purchase and the premium flag,
 * button analytics, and Beautify being turned off after a slow frame rate is measured. Diamonds
 * and levels are set straight in PlayerPrefs, so the menu shows them only after a refresh or some
 * frames. Engine.LogHandler is reset in finally, so later tests are not affected.
 */
using System.IO;
using System.Linq;
using MoreMountains.NiceVibrations;
using TalroDor.Boing;
using TalroDor.Boing.Sounds;
using TalroDor.Menu;
using UnityEngine;
using UnityEngine.Analytics;
using Xunit;

public class SettingsTests
{
    [Fact]
    public void AnUpgradeSpendsItsPriceRaisesTheLevelAndShowsTheNextDecorPart()
    {
        Play.Start();
        // The half second lets the menu show 500 diamonds before the click. The first upgrade
        // costs 100, shows decor part 0 but not part 1, sets the next price to 200 and logs
        // worldbuilder_number 1.
        PlayerPrefs.SetInt(Util.DIAMOND_KEY, 500);
        Engine.Run(0.5f);
        Host.Click("Upgrade");
        Engine.Run(1.5f);
        Assert.Equal(400, Util.GetDiamond());
        Assert.Equal(1, UpgradeManager.instance.level);
        Assert.True(UpgradeManager.instance.PREFAB_DECOR.transform.GetChild(0).gameObject.activeSelf);
        Assert.False(UpgradeManager.instance.PREFAB_DECOR.transform.GetChild(1).gameObject.activeSelf);
        string screen = Host.Show();
        Assert.Contains("Upgrade/Price: 200", screen);
        Assert.Contains("Upgrade/Level: 1", screen);
        Assert.Contains(Analytics.Events, e => e.Value.ContainsKey("worldbuilder_number") && Equals(e.Value["worldbuilder_number"], 1));
    }

    [Fact]
    public void NoUpgradeShortOfDiamondsAndNoneAfterTheLastPart()
    {
        Play.Start();
        // 99 diamonds is one short of the 100 price, so nothing is spent and the level stays 0.
        PlayerPrefs.SetInt(Util.DIAMOND_KEY, 99);
        Host.Click("Upgrade");
        Engine.Run(1.5f);
        Assert.Equal(0, UpgradeManager.instance.level);
        Assert.Equal(99, Util.GetDiamond());

        PlayerPrefs.SetInt("UpgradeManager_level", 5);
        PlayerPrefs.SetInt(Util.DIAMOND_KEY, 10000);
        // Invoking the diamond listener refreshes the menu with level 5 and 10000 diamonds. With
        // no decor part left, UPGRADE is gone.
        ListenerManager.onAdd1Diamond.Invoke();
        Assert.DoesNotContain("UPGRADE", Host.Show());
    }

    [Fact]
    public void SoundVibrationAndNightTogglesFlipAndStayFlippedAfterARestart()
    {
        string prefs = Path.GetTempFileName();
        try
        {
            // Each toggle gets 0.3 s of frames. Night mode turns the best score text white and the
            // shop icon some other colour.
            Play.Start(prefs);
            foreach (var button in new[] { "Sound", "Vibration", "NightMode" })
            {
                Assert.StartsWith("clicked", Host.Click(button));
                Engine.Run(0.3f);
            }
            Assert.False(SoundManager.instance.isActivate);
            Assert.False(MMVibrationManager.canVibrate);
            Assert.True(NightModeIconHandler.instance.NightModeEnabled);
            Assert.Equal(Color.white, CanvasMenuManager.instance.bestScoreText.color);
            Assert.NotEqual(Color.white, GameObject.Find("UI/Menu/Center/Shop").GetComponent<UnityEngine.UI.Image>().color);
            // Save writes the toggles to the file. The restart reads them back: sound shows OFF,
            // vibration stays off, and the fog takes the night colour.
            PlayerPrefs.Save();

            Play.Start(prefs);
            string screen = Host.Show();
            Assert.Contains("Sound/Off/Text: OFF", screen);
            Assert.DoesNotContain("VIBRATION ON", screen);
            Assert.Contains("night mode", screen);
            var fog = Object.FindObjectOfType<DynamicFogAndMist.DynamicFogManager>();
            Assert.Equal(NightModeIconHandler.instance.colorNight, fog.appliedColor);
            Assert.False(MMVibrationManager.canVibrate);
        }
        finally { File.Delete(prefs); }
    }

    [Fact]
    public void TheNoAdsPurchaseLeavesThePlayerUnpaidAndPremiumRemovesTheButton()
    {
        Play.Start();
        var log = new System.Collections.Generic.List<string>();
        Engine.LogHandler = log.Add;
        try
        {
            // The purchase attempt is logged as failed, so the NO ADS button stays and the next
            // run's OnGameStart has is_premium false.
            Assert.StartsWith("clicked", Host.Click("NoAds"));
        }
        finally { Engine.LogHandler = null; }
        Assert.Contains(log, l => l.StartsWith("purchase failed: no_ads"));
        Engine.Run(0.5f);
        Assert.Contains("NoAds/Label: NO ADS", Host.Show());
        Play.Tap();
        Assert.Equal(false, Analytics.Events.Last(e => e.Key == "OnGameStart").Value["is_premium"]);

        // Once premium is set, clicking NoAds removes its button from the menu.
        VoodooSauce.SetPremium(true);
        Host.Click("NoAds");
        Engine.Run(0.1f);
        Assert.Null(GameObject.Find("UI/Menu/TopLeft/NoAds"));
    }

    [Fact]
    public void EachMenuClickSendsItsAnalyticsEvent()
    {
        Play.Start();
        // Earlier Shop events are counted first, so the check needs exactly one new event from the
        // click.
        int before = Analytics.Events.Count(e => e.Value.TryGetValue("buttonName", out var b) && Equals(b, "Shop"));
        Host.Click("Shop");
        Assert.Equal(before + 1, Analytics.Events.Count(e => e.Value.TryGetValue("buttonName", out var b) && Equals(b, "Shop")));
    }

    [Fact]
    public void ASlowMeasurementTurnsBeautifyOffWhenTheGameSceneLoadsAgain()
    {
        Play.Start();
        var beautify = Object.FindObjectOfType<BeautifyEffect.Beautify>();
        // Six seconds of frames measure 60 frames per second, and Beautify stays on.
        Engine.Run(6);
        Assert.Equal(60, FPSCounter.instance.FramesPerSec);
        Assert.True(beautify.enabled);

        FPSCounter.instance.FramesPerSec = 20;
        Debug.instance.FORCE_ACTIVATE_GAME_OVER_MENU = false;
        VoodooSauce.RewardedVideoAvailable = false;
        var first = Play.Game;
        Play.Tap();
        Play.MissNext();
        Play.WaitUntil(() => Play.Game != first, 3);
        // The reading is forced to 20. The miss reloads the scene through the fade, and the reload
        // turns off the Beautify component fetched before it.
        Assert.False(beautify.enabled);
    }
}
