using System.Collections.Generic;
using UnityEngine;
using TalroDor.Boing;

/// <summary>
/// State shared by the game loop, the platforms and the menus. The run counters are reset by the
/// game loop at every scene load; the race and endless levels are saved in PlayerPrefs.
/// </summary>
public static class GlobalVariable
{
    public static bool isRaceMode;
    public static bool isFeverMode;

    public static int RACE_LEVEL
    {
        get { return PlayerPrefs.GetInt("RACE_LEVEL", 1); }
        set { PlayerPrefs.SetInt("RACE_LEVEL", value); }
    }

    public static int ENDLESS_LEVEL
    {
        get { return PlayerPrefs.GetInt("ENDLESS_LEVEL", 1); }
        set { PlayerPrefs.SetInt("ENDLESS_LEVEL", value); }
    }

    /// <summary>
    /// z of the last row of the run: rows are 5 units apart, so row 40 ends at 200.
    /// </summary>
    public static float distZEnd = float.MaxValue;

    /// <summary>
    /// Index of a race's last row: 40 rows plus 10 for each race level, e.g. 50 at level 1.
    /// </summary>
    public static int GetNumberOfPlatformRaceMode()
    {
        return 40 + 10 * RACE_LEVEL;
    }

    /// <summary>
    /// Multiplies the game's durations: below 1 the game runs faster, above 1 slower.
    /// </summary>
    public static float ratioSpeed = 1f;

    /// <summary>
    /// Half a hop in seconds: 0.255 is the slowest pace; the speed tweens move it toward the
    /// maximum speed, which is the shortest half hop.
    /// </summary>
    public static float currentSpeedBounceInSeconds = 0.255f;
    public static float maxSpeedBounceInSeconds = 0.19f;
    public static float bounceSpeedDecreaseTime = 120f;

    public static float currentScalePlatform = 3.840428f;

    /// <summary>
    /// Platforms spawned in this run that are still in play, oldest first.
    /// </summary>
    public static Queue<Platform> listPlatform = new Queue<Platform>();

    public static int platformCount;
    public static int spritePerfectCount;
    public static int diamondCount;
    public static int scaleParticleCount;
    public static int notMovingPlatformCount;
    public static int spikeCount;
    public static int lastNumberPlatformMoving;
}
