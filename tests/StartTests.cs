/*
 * Checks that a fresh start shows the menu with zeroed scores and a shop button.
 */
using UnityEngine;
using Xunit;

public class StartTests
{
    [Fact]
    public void StartUpLoadsTheGameSceneWithTheMenuUp()
    {
        Play.Start();
        string screen = Host.Show();
        Assert.Contains("screen: menu", screen);
        Assert.Contains("UI/Menu/Tuto/Text: TAP TO PLAY", screen);
        Assert.Contains("UI/Menu/BestScore/BestScoreText: 0", screen);
        Assert.Contains("UI/Menu/Diamonds/DiamondText: 0", screen);
        Assert.Contains("UI/Menu/Center/Shop/Label: SHOP", screen);
        // Start-up must also log no engine errors.
        Assert.Empty(Engine.Errors);
    }
}
