using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Random helpers and the saved totals: diamonds, best score and the score cumulated toward the
/// prize wheel.
/// </summary>
public static class Util
{
    public const string DIAMOND_KEY = "DIAMOND";
    public const string BEST_SCORE_KEY = "BEST SCORE";
    public const string CUMULATED_SCORE_KEY = "CUMULATED SCORE";

    /// <summary>
    /// Fisher-Yates shuffle in place.
    /// </summary>
    public static void Shuffle<T>(this IList<T> list)
    {
        for (int i = list.Count - 1; i > 0; i--)
        {
            int j = Random.Range(0, i + 1);
            T temp = list[i];
            list[i] = list[j];
            list[j] = temp;
        }
    }

    /// <summary>
    /// Both ends can come out.
    /// </summary>
    public static float GetRandomNumber(float min, float max)
    {
        return Random.Range(min, max);
    }

    public static int GetDiamond()
    {
        return PlayerPrefs.GetInt(DIAMOND_KEY, 0);
    }

    public static int GetBestScore()
    {
        return PlayerPrefs.GetInt(BEST_SCORE_KEY, 0);
    }

    public static int GetCumulatedScore()
    {
        return PlayerPrefs.GetInt(CUMULATED_SCORE_KEY, 0);
    }

    public static void ForceCumulatedScore(int score)
    {
        PlayerPrefs.SetInt(CUMULATED_SCORE_KEY, score);
    }

    public static void ResetCumulatedScore()
    {
        PlayerPrefs.SetInt(CUMULATED_SCORE_KEY, 0);
    }
}
