/*
 * Exercises the in-game shop end to end. Each test starts a fresh game with Play.Start, opens the
 * shop through OpenShop, clicks UI paths, then checks the Host.Show text dump, StoreManager state,
 * PlayerPrefs and recorded analytics events. Checked reads the selection mark from the scene
 * hierarchy instead of from the text dump. The last test hands Play.Start a temporary prefs file
 * so a selection can outlive restarts, and deletes the file afterwards.
 */
using System.IO;
using System.Linq;
using TalroDor.Boing;
using TalroDor.Menu;
using TalroDor.Shop;
using UnityEngine;
using UnityEngine.Analytics;
using Xunit;

public class ShopTests
{
    static void OpenShop()
    {
        // The click must report success, and half a second of engine time then passes before the
        // caller inspects the shop.
        Assert.StartsWith("clicked", Host.Click("Shop"));
        Engine.Run(0.5f);
    }

    /// <summary>
    /// An item counts as selected when a child named Checked exists under its path in the shop
    /// scroll.
    /// </summary>
    static bool Checked(string path) { return GameObject.Find("UI/Store/Shop/Scroll/" + path + "/Checked") != null; }

    [Fact]
    public void TheShopOpensOnItsFirstTabAndTabsSwitchWithTheirFill()
    {
        Play.Start();
        OpenShop();
        Assert.True(StoreManager.instance.IsOpen);
        string screen = Host.Show();
        // Only the active tab's list appears in the dump, so the Platforms entries must be absent
        // until that tab is clicked.
        Assert.Contains("Scroll/Characters/Fill/Ratio: 2 / 4", screen);
        Assert.DoesNotContain("Scroll/Platforms/", screen);

        Host.Click("Tab Platforms");
        screen = Host.Show();
        Assert.Contains("Scroll/Platforms/Fill/Ratio: 2 / 4", screen);
        Assert.DoesNotContain("Scroll/Characters/", screen);

        Host.Click("Store/Shop/Close");
        Engine.Run(0.5f);
        Assert.False(StoreManager.instance.IsOpen);
    }

    [Fact]
    public void SelectingAnUnlockedItemMovesTheCheckAndChangesTheBallAndPlatforms()
    {
        Play.Start();
        OpenShop();
        Assert.True(Checked("Characters/00 - Character"));
        Host.Click("Characters/01 - Cube");
        Assert.False(Checked("Characters/00 - Character"));
        Assert.True(Checked("Characters/01 - Cube"));
        Assert.Equal("01 - Cube", PlayerPrefs.GetString("SELECTED ITEM"));
        // Selecting a character also records an OnUnlockCharacter event that carries the chosen
        // name.
        Assert.Contains(Analytics.Events, e => e.Key == "OnUnlockCharacter" && e.Value.Contains(new System.Collections.Generic.KeyValuePair<string, object>("character_name", "01 - Cube")));
        var character = Object.FindObjectOfType<CharacterShopManager>();
        // The default renderer is hidden and a clone of the chosen prefab becomes the manager's
        // first child.
        Assert.False(character.defaultRenderer.enabled);
        Assert.Equal("01 - Cube(Clone)", character.transform.GetChild(0).name);

        Host.Click("Tab Platforms");
        Host.Click("Platforms/01 - Stone");
        Assert.Equal("01 - Stone", PlayerPrefs.GetString("SELECTED PLATFORM"));
        Host.Click("Store/Shop/Close");
        // The menu text must return before the tap, and the platform spawned by that tap is
        // expected to use the Stone cylinder.
        Play.WaitUntil(() => Host.Show().Contains("TAP TO PLAY"), 2);
        Engine.Run(0.5f);
        Play.Tap();
        Engine.Run(0.1f);
        Assert.Equal("01 - Stone", Play.NextPlatform().platformShopManager.GetRendererCylinder().name);
    }

    [Fact]
    public void ALockedItemShowsItsDescriptionAndStaysUnselected()
    {
        Play.Start();
        OpenShop();
        Host.Click("Characters/02 - Star");
        Engine.Run(0.2f);
        string screen = Host.Show();
        Assert.Contains("Description/Text: Reach a best score of 20", screen);
        Assert.Contains("Description/Fill/Ratio: 0 / 20", screen);
        // Clicking a locked item shows its goal and progress but leaves the current character
        // unchanged.
        Assert.Equal("00 - Character", StoreManager.instance.CurrentCharacter);
    }

    [Fact]
    public void TheBadgeCountsUnlockedItemsNotYetSelected()
    {
        Play.Start();
        // A best score of 25 meets the Star's target of 20, so one item is unlocked but not
        // selected; Refresh is called so the badge reads the new score.
        PlayerPrefs.SetInt(Util.BEST_SCORE_KEY, 25);
        CanvasMenuManager.instance.badgeIcon.Refresh();
        Assert.Equal(1, CanvasMenuManager.instance.badgeIcon.canvasGroup.alpha);
        Assert.Equal("1", CanvasMenuManager.instance.badgeIcon.textNumBadge.text);

        OpenShop();
        Host.Click("Characters/02 - Star");
        Assert.Equal("02 - Star", StoreManager.instance.CurrentCharacter);
        Host.Click("Store/Shop/Close");
        // Once the only unlocked, unselected item is chosen, the badge hides.
        Assert.Equal(0, CanvasMenuManager.instance.badgeIcon.canvasGroup.alpha);
    }

    [Fact]
    public void TheSelectionIsKeptAcrossRestartsAndAnUnknownNameFallsBackToTheFirstItemInTheShop()
    {
        string prefs = Path.GetTempFileName();
        try
        {
            Play.Start(prefs);
            OpenShop();
            Host.Click("Characters/01 - Cube");
            // Saving before the restart writes the selection into the prefs file that the next
            // Play.Start reads.
            PlayerPrefs.Save();
            Play.Start(prefs);
            Assert.Equal("01 - Cube", StoreManager.instance.CurrentCharacter);
            OpenShop();
            Assert.True(Checked("Characters/01 - Cube"));

            // A stored name with no matching shop item makes the store fall back to the first
            // character.
            PlayerPrefs.SetString("SELECTED ITEM", "99 - Gone");
            PlayerPrefs.Save();
            Play.Start(prefs);
            OpenShop();
            Assert.Equal("00 - Character", StoreManager.instance.CurrentCharacter);
            Assert.True(Checked("Characters/00 - Character"));
        }
        finally { File.Delete(prefs); }
    }
}
