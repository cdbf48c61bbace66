/*
 * Tests of endless play, each starting fresh and moving the ball with Play's touch helpers. They
 * cover scoring, diamond pickup and the miss path, both the continue offer and the final game
 * over. They also cover the scene reload on restart and the platform pool that outlives it, the
 * edge of a landing, the perfect circle and scale pickups, fever mode, and the flag that ends a
 * level. Analytics.Events and Engine.Errors are checked along the way.
 */
using System.Linq;
using TalroDor.Boing;
using TalroDor.Menu;
using UnityEngine;
using UnityEngine.Analytics;
using Xunit;

public class EndlessTests
{
    [Fact]
    public void TapStartsARunAndEachLandingScores()
    {
        Play.Start();
        Play.Tap();
        Assert.True(Play.Game.isPlaying);
        // The first tap of a fresh start is play number 1 and logs OnGameStart.
        Assert.Equal(1, FormulaHelper.numberOfPlay);
        Assert.Contains(Analytics.Events, e => e.Key == "OnGameStart");

        Play.SteerUntil(() => Play.Game.score >= 5);
        // Plain landings add one row and one point each, so a score of 5 lands on row 5.
        Assert.Equal(5, Play.Game.row);
        Assert.Equal("5", CanvasMenuManager.instance.pointText.text);
        Assert.True(GlobalVariable.platformCount > 5, "platforms are kept spawned ahead");
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void ADiamondUnderTheBallIsCollected()
    {
        Play.Start();
        Play.Tap();
        Play.SteerUntil(() => Play.Game.row == 2);
        var next = Play.NextPlatform();
        // The diamond is turned on under the row ahead. Steering to row 3 lands on it, which hides
        // it, saves 1 diamond and shows "1".
        next.diamond.gameObject.SetActive(true);

        Play.SteerUntil(() => Play.Game.row == 3);
        Assert.False(next.diamond.gameObject.activeSelf);
        Assert.Equal(1, Util.GetDiamond());
        Assert.Equal("1", CanvasMenuManager.instance.diamondText.text);
    }

    [Fact]
    public void AMissOffersAContinueAndThenEndsTheRunWithTheBestScoreSaved()
    {
        Play.Start();
        Play.Tap();
        Play.SteerUntil(() => Play.Game.score >= 3);
        int score = Play.Game.score;
        // MissNext holds the touch on the far edge until the ball falls. The continue offer then
        // shows.
        Play.MissNext();
        Play.WaitUntil(() => Host.Show().Contains("continue"));

        // No input is given for up to 10 s, so the offer lapses into game over. With fresh prefs,
        // both best and cumulated score equal this run's score, and OnGameOver records continue as
        // false.
        Play.WaitUntil(() => Play.Game.isGameOver, 10);
        Assert.Contains("game over", Host.Show());
        Assert.Equal(score, Util.GetBestScore());
        Assert.Equal(score, Util.GetCumulatedScore());
        var gameOver = Analytics.Events.Last(e => e.Key == "OnGameOver").Value;
        Assert.Equal(score, gameOver["score"]);
        Assert.Equal(false, gameOver["continue"]);
    }

    [Fact]
    public void AWatchedVideoContinuesTheRunOnce()
    {
        Play.Start();
        Play.Tap();
        Play.SteerUntil(() => Play.Game.score >= 2);
        Play.MissNext();
        // The video click is retried until accepted. It resumes the same run with usedContinue
        // set.
        Play.WaitUntil(() => Host.Click("WatchVideo").StartsWith("clicked"), 3);
        Assert.True(Play.Game.isPlaying);
        Assert.True(Play.Game.usedContinue);

        int score = Play.Game.score;
        Play.SteerUntil(() => Play.Game.score > score);
        Play.MissNext();
        // After a continue, a second miss reaches game over within 2 s, with no second offer.
        Play.WaitUntil(() => Play.Game.isGameOver, 2);
    }

    [Fact]
    public void RestartLoadsTheSceneAgainAndTheMenuShowsTheNewBest()
    {
        Play.Start();
        Play.Tap();
        var pool = PoolManager.instance;
        // countPlatformSpawn modulo the pool size picks the slot used next. Making that slot busy
        // forces the pool to make a new platform, which the count check at the next assert
        // expects.
        pool.platforms[pool.countPlatformSpawn % pool.platforms.Count].gameObject.SetActive(true);
        Play.SteerUntil(() => Play.Game.score >= 2);
        Assert.True(pool.platforms.Count > 100, "a busy slot makes a new platform");
        var first = Play.Game;
        Play.MissNext();
        Play.WaitUntil(() => Host.Click("UI/Menu/GameOver/Restart").StartsWith("clicked"), 10);

        // The fade is fetched before the reload. When the new GameManager appears, its image is
        // fully opaque (alpha 1 to two decimals).
        var fade = Object.FindObjectOfType<DoHideWhenLoadDone>();
        Play.WaitUntil(() => Play.Game != first, 5);
        Assert.Equal(1f, fade.image.color.a, 2);
        Play.WaitUntil(() => Host.Show().Contains("TAP TO PLAY"), 5);
        // After the reload the pool holds no destroyed platforms.
        Assert.DoesNotContain(pool.platforms, p => p == null);
        Assert.Equal(first.score.ToString(), CanvasMenuManager.instance.bestScoreText.text);
        // The tap waits until the fade canvas is hidden. The two OnGameStart events then carry
        // counts 1 and 2.
        Play.WaitUntil(() => Host.Show().Contains("screen: menu") && !Object.FindObjectOfType<DoHideWhenLoadDone>().canvas.activeSelf, 5);
        Play.Tap();
        Assert.True(Play.Game.isPlaying);
        Assert.Equal(new object[] { 1, 2 }, Analytics.Events.Where(e => e.Key == "OnGameStart").Select(e => e.Value["count"]));
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void WithoutTheGameOverMenuTheFadeLoadsTheNextRun()
    {
        Play.Start();
        // With the forced game-over menu off and no rewarded video available, a miss shows no
        // continue offer, and the fade itself loads the next run within 3 s.
        Debug.instance.FORCE_ACTIVATE_GAME_OVER_MENU = false;
        VoodooSauce.RewardedVideoAvailable = false;
        var first = Play.Game;
        Play.Tap();
        Play.MissNext();
        Play.WaitUntil(() => first.isGameOver, 1);
        Assert.DoesNotContain("continue", Host.Show());
        Play.WaitUntil(() => Play.Game != first, 3);
        Assert.False(Play.Game.isGameOver);
    }

    [Fact]
    public void TheBallLandsUpToThePlatformsEdgeAndMissesPastIt()
    {
        Play.Start();
        Play.Tap();
        // The offset is half the platform's current scale plus beyond. At -0.01 the ball lands
        // just inside the edge and scores 1; at +0.01 it falls.
        Play.LandNextBeyondEdge(-0.01f);
        Assert.True(Play.Game.isPlaying);
        Assert.Equal(1, Play.Game.score);
        Play.LandNextBeyondEdge(0.01f);
        Assert.True(Play.Game.isFalling);
    }

    [Fact]
    public void ThePerfectCircleAndTheScalePickupAreTakenWhereTheBallLands()
    {
        Play.Start();
        Play.Tap();
        Play.SteerUntil(() => Play.Game.row == 3);
        Engine.Run(0.1f);
        Play.NextPlatform().spritePerfect.gameObject.SetActive(true);
        // A centre landing on the perfect circle scores 2 more, so the score goes from 3 to 5.
        Play.LandNextAt(0);
        Assert.Equal(3 + 2, Play.Game.score);

        float shrunk = GlobalVariable.currentScalePlatform;
        // After the perfect landing, the platform scale is below 3.8.
        Assert.True(shrunk < 3.8f);
        var next = Play.NextPlatform();
        next.particleEffectScaleToPick.SetActive(true);
        GlobalVariable.listPlatform.Last().gameObject.SetActive(false);
        // Landing on the scale pickup hides it, and the scale grows back past 3.8 within 3 s.
        Play.LandNextAt(0);
        Assert.False(next.particleEffectScaleToPick.activeSelf);
        Play.SteerUntil(() => GlobalVariable.currentScalePlatform > 3.8f, 3);
    }

    [Fact]
    public void TheFifthLetterStartsFeverMode()
    {
        Play.Start();
        Play.Tap();
        Assert.Equal("FEVER", string.Concat(TalroDor.Boing.Bonus.BonusManager.instance.GetComponentsInChildren<TMPro.TextMeshProUGUI>().Select(t => t.text)));
        // The five bonus labels spell FEVER. With the count at 4, the next letter is the fifth and
        // starts fever mode. Fever ends within 10 s, the run keeps going, and the bonus bar's
        // scale is back to one.
        PlayerPrefs.SetInt("BONUS COUNT", 4);
        var next = Play.NextPlatform();
        next.bonus.gameObject.SetActive(true);
        Play.LandNextAt(0);
        Assert.True(GlobalVariable.isFeverMode);
        Play.SteerUntil(() => !GlobalVariable.isFeverMode, 10);
        Assert.True(Play.Game.isPlaying);
        Assert.Equal(Vector3.one, TalroDor.Boing.Bonus.BonusManager.instance.rect.localScale);
    }

    [Fact]
    public void ReachingTheFlagEndsTheLevelAndTheNextRunHasTheNextColour()
    {
        Play.Start();
        Play.Tap();
        var game = Play.Game;
        // The flag sits at the level's platform count times rowDistance. The run ends 10 rows
        // short of that count.
        Assert.Equal(GameManager.GetNumberOfPlatformEndlessLevel() * GameManager.rowDistance, GlobalVariable.distZEnd);
        Play.SteerUntil(() => game.isGameOver, 60);
        Assert.Equal(GameManager.GetNumberOfPlatformEndlessLevel() - 10, game.row);
        // Fresh prefs start at level 1, so reaching the flag gives level 2, the second world
        // colour and full race progression.
        Assert.Equal(2, GlobalVariable.ENDLESS_LEVEL);
        Assert.Equal(Scenes.worldColors[1], CanvasBackground.instance.currentColor);
        Assert.Equal(1f, Object.FindObjectOfType<TalroDor.Boing.Race.ProgressionRace>().progressionPourcent, 2);
        Play.WaitUntil(() => Play.Game != game, 5);
    }
}
