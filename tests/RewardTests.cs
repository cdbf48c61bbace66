/*
 * Tests of rewards. They cover the daily gift timer and its growing payout, and the prize wheel
 * that the cumulated score unlocks at game over. Tests that need state across a restart write a
 * temporary prefs file and pass it to Play.Start, deleting it in finally.
 * GameOverWithCumulatedScore sets the cumulated score, plays one short run, declines the continue
 * and waits on the game over screen where the progression bar lives.
 */
using System;
using System.IO;
using System.Linq;
using TalroDor.DailyGift;
using UnityEngine;
using Xunit;

public class RewardTests
{
    /// <summary>
    /// A date one minute ago makes the gift claimable. It is written with the current culture's
    /// date format.
    /// </summary>
    static string Past() { return Convert.ToString(DateTime.Now.AddMinutes(-1)); }

    static ButtonDailyGift Gift { get { return UnityEngine.Object.FindObjectOfType<ButtonDailyGift>(); } }

    [Fact]
    public void TheGiftCountsDownEightHoursBeforeItCanBeOpened()
    {
        Play.Start();
        Engine.Run(1.5f);
        // After 1.5 s the timer shows eight hours minus the elapsed seconds. The gift cannot be
        // clicked yet and no gift panel opens.
        Assert.Matches(@"^7:59:5\d$", Gift.txt_timer.text);
        Assert.False(Gift.canClick);
        Host.Click("DailyGift");
        Engine.Run(0.5f);
        Assert.DoesNotContain("daily gift", Host.Show());
    }

    [Fact]
    public void ClaimingPaysTheGiftThatGrowsWithEachClaimAndTwiceAfterAVideo()
    {
        string prefs = Path.GetTempFileName();
        try
        {
            // The prefs file is written as a key, a tab, then the value.
            File.WriteAllText(prefs, "SavedDate\t" + Past() + "\n");
            Play.Start(prefs);
            Play.WaitUntil(() => Gift.canClick, 2);
            Assert.Equal("COLLECT REWARD", Gift.txt_timer.text);
            Host.Click("DailyGift");
            Engine.Run(0.5f);
            // The first claim pays 30 diamonds and moves the saved date about eight hours ahead.
            Assert.Contains("DailyGiftPanel/Amount: +30 diamonds", Host.Show());
            Host.Click("DailyGiftPanel/Claim");
            Engine.Run(2);
            Assert.Equal(30, Util.GetDiamond());
            Assert.True(DateTimeExtension.GetSavedDate() > DateTime.Now.AddHours(7.9));
            Assert.Contains("TAP TO PLAY", Host.Show());

            // The date is set back and saved to the file before the second start. The second gift
            // is 50, and ClaimX2 pays it twice: 30 + 100.
            PlayerPrefs.SetString("SavedDate", Past());
            PlayerPrefs.Save();
            Play.Start(prefs);
            Play.WaitUntil(() => Gift.canClick, 2);
            Host.Click("DailyGift");
            Engine.Run(0.5f);
            Assert.Contains("DailyGiftPanel/Amount: +50 diamonds", Host.Show());
            Host.Click("DailyGiftPanel/ClaimX2");
            Engine.Run(2);
            Assert.Equal(30 + 100, Util.GetDiamond());
        }
        finally { File.Delete(prefs); }
    }

    /// <summary>Ends a run (declining the continue) with this score cumulated toward the wheel.</summary>
    static void GameOverWithCumulatedScore(int cumulated)
    {
        Util.ForceCumulatedScore(cumulated);
        Play.Tap();
        Play.MissNext();
        // NoThanks is retried until it is accepted, which declines the continue.
        Play.WaitUntil(() => Host.Click("NoThanks").StartsWith("clicked"), 2);
        Play.WaitUntil(() => Host.Show().Contains("game over"), 2);
        Engine.Run(0.5f);
    }

    [Fact]
    public void TheWheelOpensAtTheTargetAndPaysTheRewardItStopsOn()
    {
        Play.Start();
        PlayerPrefs.SetInt("Progression_Level", 2);
        // At progression level 2 the target is 1000, so a cumulated score of 1100 opens the wheel.
        GameOverWithCumulatedScore(1100);
        Assert.Contains("Progression/WheelButton/Label: SPIN THE WHEEL", Host.Show());
        Host.Click("WheelButton");
        // Opening the wheel resets the cumulated score to 0 and raises the level from 2 to 3.
        Assert.Equal(0, Util.GetCumulatedScore());
        Assert.Equal(3, PlayerPrefs.GetInt("Progression_Level"));
        Assert.Contains("UI/Menu/Progression/Level: 3", Host.Show());

        Host.Click("WheelOfFortune(Clone)/Launch");
        Engine.Run(3.5f);
        string congratulation = Host.Show().Split('\n').Single(l => l.Contains("Congratulation/Text"));
        // The amount is the second-to-last word of the congratulation line, e.g. "... 40 diamonds"
        // gives 40. It must be one of the wheel's six values.
        int amount = int.Parse(congratulation.Split(' ').Reverse().Skip(1).First());
        Assert.Contains(amount, new[] { 20, 30, 40, 50, 60, 100 });

        Host.Click("Congratulation/Claim");
        Engine.Run(0.5f);
        Assert.Equal(amount, Util.GetDiamond());
        Assert.DoesNotContain("prize wheel", Host.Show());
    }

    [Fact]
    public void TheBarsTargetGrowsWithTheLevelAndTheVideoUnlocksItAtOnce()
    {
        Play.Start();
        PlayerPrefs.SetInt("Progression_Level", 2);
        GameOverWithCumulatedScore(700);
        var progression = UnityEngine.Object.FindObjectOfType<Progression>();
        Assert.Equal(1000f, progression.targetPoint);
        // 700 of 1000 is 0.7, so the wheel button stays hidden until the video unlock shows it a
        // frame later.
        Assert.Equal(0.7f, progression.progression, 3);
        Assert.False(progression.buttonWheelOfFortune.activeSelf);

        Assert.StartsWith("clicked", Host.Click("Progression/UnlockLevel"));
        Engine.Step();
        Assert.True(progression.buttonWheelOfFortune.activeSelf);
    }
}
