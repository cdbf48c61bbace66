/*
 * Tests of race mode. The Mode button switches the menu into a race with bots, and Play drives the
 * ball along the race lanes. The tests check the bots' hopping and the paired lanes, winning by a
 * continue onto the last row, losing when a bot arrives first, and the place shown as place over
 * racers. StartRace needs the Mode click before the tap, since the tap starts whichever mode is
 * set.
 */
using System.Linq;
using TalroDor.Boing;
using TalroDor.Boing.Challenges;
using TalroDor.Boing.Race;
using TalroDor.Menu;
using UnityEngine;
using Xunit;

public class RaceTests
{
    static void StartRace()
    {
        Play.Start();
        Assert.StartsWith("clicked", Host.Click("Mode"));
        // A race only starts from the menu, so the test waits for TAP TO PLAY after switching.
        Play.WaitUntil(() => Host.Show().Contains("TAP TO PLAY"), 2);
        Play.Tap();
    }

    [Fact]
    public void TheModeSwitchTogglesTheRaceAndShowsItsLevel()
    {
        Play.Start();
        Host.Click("Mode");
        Assert.True(GlobalVariable.isRaceMode);
        Assert.Contains("UI/Menu/RaceLevel: RACE 1", Host.Show());
        // In race mode the challenge button is dimmed to alpha 0.3.
        Assert.Equal(0.3f, Object.FindObjectOfType<ButtonOpenChallenge>().canvasGroup.alpha);

        // Half a second passes before the second Mode click, which switches back.
        Engine.Run(0.5f);
        Host.Click("Mode");
        Assert.False(GlobalVariable.isRaceMode);
    }

    [Fact]
    public void BotsRaceBesideTheBallAndTheRankingFollows()
    {
        StartRace();
        var bots = PoolManager.instance.bots.Where(b => b.gameObject.activeSelf).ToList();
        // The race starts exactly numOfBotsToSpawn active bots.
        Assert.Equal(RaceManager.instance.numOfBotsToSpawn, bots.Count);
        float z = bots[0].transform.position.z;
        Play.SteerUntil(() => Play.Game.row >= 3);
        Assert.True(bots[0].transform.position.z > z, "bots hop forward");
        // Row 5 has two active lanes. Each is linked back to a platform on row 4 through
        // lastSpawnPlatform.
        var lanes = GlobalVariable.listPlatform.Where(p => p.gameObject.activeSelf && Mathf.Approximately(p.myPos.z, 5 * GameManager.rowDistance)).ToList();
        Assert.Equal(2, lanes.Count);
        Assert.All(lanes, p => Assert.Equal(4 * GameManager.rowDistance, p.lastSpawnPlatform.myPos.z));
    }

    [Fact]
    public void AContinueOntoTheLastRowWhileFirstWinsTheRaceLevel()
    {
        StartRace();
        var game = Play.Game;
        // The ball is steered to the row before the last, and every bot is removed so none can be
        // ahead.
        Play.SteerUntil(() => game.row == GlobalVariable.GetNumberOfPlatformRaceMode() - 1, 60);
        foreach (var bot in PoolManager.instance.bots) bot.gameObject.SetActive(false);
        Play.MissNext();
        // Taking the video continue after the miss ends the race at once. With no bot ahead the
        // place is 1, and RACE_LEVEL goes from 1 to 2.
        Play.WaitUntil(() => Host.Click("WatchVideo").StartsWith("clicked"), 3);
        Assert.True(game.isGameOver);
        Assert.Equal(1, game.ranking);
        Assert.Equal(2, GlobalVariable.RACE_LEVEL);

        Play.WaitUntil(() => Host.Click("Restart").StartsWith("clicked"), 5);
        Play.WaitUntil(() => Play.Game != game, 5);
        Assert.Contains("UI/Menu/RaceLevel: RACE 2", Host.Show());
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void ABotReachingTheLastRowFirstLosesTheRace()
    {
        StartRace();
        var game = Play.Game;
        Play.SteerUntil(() => game.row >= 1);
        Play.MissNext();
        Play.WaitUntil(() => Host.Show().Contains("continue"), 2);
        var bot = PoolManager.instance.bots.First(b => b.gameObject.activeSelf);
        // Setting a bot's count to the last row index makes it arrive while the player waits on
        // the continue offer. The race ends within 3 s.
        bot.count = GlobalVariable.GetNumberOfPlatformRaceMode() - 1;
        Play.WaitUntil(() => game.isGameOver, 3);
        Host.Click("WatchVideo");
        Engine.Run(0.5f);
        // Once the race is lost to a bot, the video click changes nothing: the screen is a race
        // game over with place above 1, the race level stays 1, and GameOverRaceCount becomes 1.
        Assert.StartsWith("screen: game over, race mode", Host.Show());
        Assert.True(game.ranking > 1);
        Assert.Equal(1, GlobalVariable.RACE_LEVEL);
        Assert.Equal(1f, PlayerPrefs.GetFloat("GameOverRaceCount", 0));
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void ThePlaceCountsTheRunningBotsAhead()
    {
        StartRace();
        var bots = PoolManager.instance.bots.Where(b => b.gameObject.activeSelf).ToList();
        // The disabled bot is ignored. Bot 1 at z 100 is ahead and bot 2 at z -5 is behind, so the
        // ball places 2nd of 3 racers.
        bots[0].gameObject.SetActive(false);
        bots[1].transform.position = Vector3.forward * 100;
        bots[2].transform.position = Vector3.forward * -5;
        Play.Game.UpdateRanking();
        Assert.Equal(2, Play.Game.ranking);
        Assert.Equal("2/3", CanvasMenuManager.instance.pointText.text);
    }
}
