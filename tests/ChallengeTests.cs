/*
 * Tests of the challenge panel, driven through Play and Host like a player would. Opening the
 * panel lists 80 levels and describes the picked one. Launching a level starts a run under that
 * level's rule, and solving or failing it brings the panel back after the scene reloads. The tests
 * also check that the solved mark is kept per camera tab, that speed levels change the pace, and
 * that closing the panel or switching to race mode drops the challenge. Every test begins with
 * Play.Start, so none depends on another's prefs.
 */
using System;
using System.Linq;
using TalroDor.Boing;
using TalroDor.Boing.Challenges;
using TalroDor.Menu;
using TMPro;
using UnityEngine;
using Xunit;

public class ChallengeTests
{
    /// <summary>Opens the panel, picks the level (1 to 80) and launches it.</summary>
    static void Launch(int level)
    {
        // The clicks must come in this order: panel, grid cell, then Launch. Each StartsWith
        // assert stops the launch at the first button Host did not report as clicked.
        Assert.StartsWith("clicked", Host.Click("Challenges"));
        Engine.Run(0.2f);
        Assert.StartsWith("clicked", Host.Click("Grid/Level " + level));
        Engine.Run(0.2f);
        Assert.StartsWith("clicked", Host.Click("Description/Launch"));
        // WaitUntil polls for up to 2 s, which is 120 frames at Play's 60 frames per second. Once
        // TAP TO PLAY shows, callers can Tap straight away.
        Play.WaitUntil(() => Host.Show().Contains("TAP TO PLAY"), 2);
    }

    static Color NumberColor(int level)
    {
        // Green means solved and white means unsolved. Find takes the full hierarchy path, so
        // renaming any node on it makes Find return null and GetComponent throw.
        return GameObject.Find("UI/Challenges/Panel/Grid/Level " + level + "/Header/Number").GetComponent<TextMeshProUGUI>().color;
    }

    [Fact]
    public void ThePanelListsTheLevelsAndDescribesThePickedOne()
    {
        Play.Start();
        Host.Click("Challenges");
        Engine.Run(0.2f);
        Assert.True(Challenge.instance.IsOpen);
        // Exactly 80 levels, and the last cell shows number 80 with target 200.
        Assert.Equal(80, Challenge.instance.levels.Count);
        string screen = Host.Show();
        Assert.Contains("Grid/Level 80/Header/Number: 80", screen);
        Assert.Contains("Grid/Level 80/Target: 200", screen);

        Host.Click("Grid/Level 9");
        Engine.Run(0.2f);
        screen = Host.Show();
        Assert.Contains("Description/Title: CHALLENGE 9", screen);
        Assert.Contains("Description/Text: Don't touch any diamond", screen);
    }

    [Fact]
    public void ReachingTheTargetSolvesTheLevelAndThePanelReopens()
    {
        Play.Start();
        // Race mode is turned on before launching, so the assert after Launch proves that
        // launching a challenge turns it off.
        GlobalVariable.isRaceMode = true;
        Launch(1);
        Assert.False(GlobalVariable.isRaceMode);
        Assert.Equal("Get 50 points", CanvasMenuManager.instance.challengeType.text);
        Play.Tap();
        var game = Play.Game;
        Play.SteerUntil(() => game.score >= 5);
        // During a challenge run, challengeTarget shows the live score rather than the goal.
        Assert.Equal(game.score.ToString(), CanvasMenuManager.instance.challengeTarget.text);

        // Steering lands every hop, so the run ends by reaching the 50-point goal, not by a miss.
        // Level 1 is levels[0].
        Play.SteerUntil(() => game.isGameOver, 60);
        Assert.True(Challenge.instance.levels[0].IsSolved());
        Assert.Equal(game.score, Util.GetBestScore());
        Assert.Equal(game.score, Util.GetCumulatedScore());
        // A different GameManager instance means the scene has reloaded. The panel must also be
        // open again.
        Play.WaitUntil(() => Play.Game != game && Challenge.instance.IsOpen, 5);
        Engine.Run(0.5f);
        Assert.Equal(Color.green, NumberColor(1));
        Assert.Equal(Color.white, NumberColor(2));
    }

    [Fact]
    public void TakingADiamondFailsMissAllDiamondsAndThePanelReopensAfterTheRestart()
    {
        Play.Start();
        Launch(9);
        Play.Tap();
        var game = Play.Game;
        // The diamond is forced on under the next row and the ball lands on its centre. Level 9
        // forbids diamonds, so the run ends on that landing and the level stays unsolved.
        Play.NextPlatform().diamond.gameObject.SetActive(true);
        Play.LandNextAt(0);
        Assert.True(game.isGameOver);
        Assert.False(Challenge.instance.levels[8].IsSolved());

        // Host.Click is retried every frame for up to 3 s (180 frames) until the Restart button
        // accepts it.
        Play.WaitUntil(() => Host.Click("Restart").StartsWith("clicked"), 3);
        Play.WaitUntil(() => Play.Game != game && Challenge.instance.IsOpen, 5);
        Engine.Run(0.5f);
        // The reopened panel still describes level 9, the level that was failed.
        Assert.Contains("Description/Title: CHALLENGE 9", Host.Show());
    }

    /// <summary>Level index: 4 game types for each challenge type, in the enums' order.</summary>
    [Theory]
    [InlineData(5, "diamond", 1.5f)]
    [InlineData(13, "circle", 0f)]
    [InlineData(17, "circle", 1.5f)]
    public void EachRuleFailsOnWhatItForbids(int level, string put, float landOffset)
    {
        Play.Start();
        Launch(level);
        Play.Tap();
        var game = Play.Game;
        // One safe landing comes first, then the forbidden item is placed on the platform ahead.
        Play.SteerUntil(() => game.row >= 1);
        var next = Play.NextPlatform();
        // Any value other than "diamond" turns on the perfect circle sprite.
        if (put == "diamond") next.diamond.gameObject.SetActive(true);
        else next.spritePerfect.gameObject.SetActive(true);
        // An offset of 0 lands on the centre and 1.5 lands off it. Whether that breaks the rule
        // depends on the level.
        Play.LandNextAt(landOffset);
        Play.SteerUntil(() => game.isGameOver, 2);
        // Ending by row 3 shows the rule stopped the run, not a later miss.
        Assert.True(game.row <= 3);
    }

    [Fact]
    public void TheSolvedMarkBelongsToTheCameraItWasWonWith()
    {
        Play.Start();
        Host.Click("Challenges");
        Engine.Run(0.5f);
        // The solve is recorded while the NORMAL tab is shown. The CAMERA_INVERT tab then shows
        // level 1 white, and the level's challengeCamera follows the tab; back on NORMAL it is
        // green again.
        Challenge.instance.levels[0].SetIsSolved();
        Host.Click("Tab CAMERA_INVERT");
        Engine.Run(0.5f);
        Assert.Equal(Color.white, NumberColor(1));
        Assert.Equal(CHALLENGE_CAMERA.CAMERA_INVERT, Challenge.instance.levels[0].challengeCamera);
        Host.Click("Tab NORMAL");
        Engine.Run(0.5f);
        Assert.Equal(Color.green, NumberColor(1));
    }

    [Theory]
    [InlineData(3, 0.75f)]
    [InlineData(4, 1.25f)]
    public void FastAndSlowLevelsChangeThePace(int level, float ratioSpeed)
    {
        Play.Start();
        Launch(level);
        Play.Tap();
        // Level 3 sets ratioSpeed to 0.75 and level 4 to 1.25. The value is read once Tap has
        // started the run.
        Assert.Equal(ratioSpeed, GlobalVariable.ratioSpeed);
    }

    [Fact]
    public void ClosingThePanelGoesBackToEndlessPlay()
    {
        Play.Start();
        Launch(1);
        Play.WaitUntil(() => Host.Click("Challenges").StartsWith("clicked"), 2);
        Engine.Run(0.2f);
        Assert.StartsWith("clicked", Host.Click("Panel/Close"));
        Engine.Run(0.5f);
        Assert.False(Challenge.instance.IsOpen);
        // Closing clears currentChallengeLevel, so the next tap plays an endless run whose score
        // HUD reads 1 after one landing.
        Assert.True(Challenge.instance.currentChallengeLevel.isNull());
        Assert.Contains("screen: menu", Host.Show());
        Play.Tap();
        Play.SteerUntil(() => Play.Game.score >= 1);
        Assert.Contains("UI/Menu/ScoreInGame/PointText: 1", Host.Show());
    }

    [Fact]
    public void TheModeSwitchLeavesALaunchedChallengeForARace()
    {
        Play.Start();
        Launch(1);
        // The Mode click is retried for up to 2 s. It turns on race mode and also drops the
        // launched challenge.
        Play.WaitUntil(() => Host.Click("Mode").StartsWith("clicked"), 2);
        Assert.True(GlobalVariable.isRaceMode);
        Assert.True(Challenge.instance.currentChallengeLevel.isNull());
    }
}
