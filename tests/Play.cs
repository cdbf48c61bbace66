// Drives the game through the host's scenes and frames, as a player would.
using System;
using System.Linq;
using UnityEngine;
using TalroDor.Boing;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

static class Play
{
    /// <summary>Starts the game with fresh prefs kept in memory (or in the given file).</summary>
    public static void Start(string prefsFile = null)
    {
        Host.Start(prefsFile);
        Assert.Equal(1, UnityEngine.SceneManagement.SceneManager.GetActiveScene().buildIndex);
    }

    public static GameManager Game { get { return UnityEngine.Object.FindObjectOfType<GameManager>(); } }

    public static float TouchFor(float x) { return x / (2 * GameManager.touchRange) + 0.5f; }

    public static void Touch(float screenX) { Engine.PointerDown(new Vector3(screenX * Screen.width, 0, 0)); }

    /// <summary>A tap on the screen (not on a button).</summary>
    public static void Tap()
    {
        Touch(0.5f);
        Engine.Step();
        Engine.PointerUp();
        Engine.Step();
    }

    /// <summary>The platform on the row ahead; of two race lanes, the one nearer the centre.</summary>
    public static Platform NextPlatform()
    {
        var game = Game;
        return GlobalVariable.listPlatform
            .Where(p => p.gameObject.activeInHierarchy && Mathf.Approximately(p.myPos.z, (game.row + 1) * GameManager.rowDistance))
            .OrderBy(p => Mathf.Abs(p.transform.position.x)).FirstOrDefault();
    }

    /// <summary>Runs frames, holding the touch over the next platform, until the condition holds.</summary>
    public static void SteerUntil(Func<bool> done, float maxSeconds = 30)
    {
        bool reached = false;
        for (int i = 0; i < maxSeconds * 60 && !(reached = done()); i++)
        {
            var next = Game != null && Game.isPlaying ? NextPlatform() : null;
            if (next != null) Touch(TouchFor(next.transform.position.x));
            Engine.Step();
        }
        Engine.PointerUp();
        Assert.True(reached, "condition not reached in " + maxSeconds + " s");
    }

    /// <summary>Lands on the next row at this offset from its platform's centre (or misses it).</summary>
    public static void LandNextAt(float offset) { LandNext(p => offset); }

    /// <summary>Lands this far beyond the right edge of the next platform, which shrinks as the ball hops.</summary>
    public static void LandNextBeyondEdge(float beyond) { LandNext(p => p.GetCurrentScalePlatform() / 2f + beyond); }

    static void LandNext(Func<Platform, float> offset)
    {
        int row = Game.row;
        var next = NextPlatform();
        for (int i = 0; i < 120 && Game.isPlaying && Game.row == row; i++)
        {
            Touch(TouchFor(next.transform.position.x + offset(next)));
            Engine.Step();
        }
        Engine.PointerUp();
    }

    /// <summary>Runs frames, without touching, until the condition holds.</summary>
    public static void WaitUntil(Func<bool> done, float maxSeconds = 30)
    {
        bool reached = false;
        for (int i = 0; i < maxSeconds * 60 && !(reached = done()); i++) Engine.Step();
        Assert.True(reached, "condition not reached in " + maxSeconds + " s");
    }

    /// <summary>Holds the touch at the screen's edge away from the next platform (and its race lane) until the ball falls.</summary>
    public static void MissNext()
    {
        SteerUntil(() => Game.isPlaying && NextPlatform() != null);
        for (int i = 0; i < 600 && Game.isPlaying; i++)
        {
            var next = NextPlatform();
            if (next != null) Touch(next.transform.position.x > 0 ? 0 : 1);
            Engine.Step();
        }
        Engine.PointerUp();
        Assert.False(Game.isPlaying);
    }
}
