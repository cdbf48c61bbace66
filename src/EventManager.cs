/*
 * Sends gameplay events to Unity Analytics as custom events with a name and a parameter
 * dictionary. OnGameStart, OnClickedWheelOfFortune, OnClickedDailyReward and OnGameOver attach a
 * snapshot of player state: game count, diamonds, bonus count, selected character and platform,
 * upgrade level and premium status. The click and unlock methods send only the game count beside
 * their argument, and ABTester sends only its label. The snapshot is read from PlayerPrefs and
 * helper calls each time an event is built. Every method wraps its whole body in a try with an
 * empty catch, so a failure while building or sending is dropped and never reaches the caller.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using UnityEngine.Analytics;
using Facebook.Unity;

public class EventManager 
{

    /// <summary>
    /// Read from PlayerPrefs on each access and 0 when the key is absent, so an event reports the
    /// value stored at the moment it is sent.
    /// </summary>
    static int count { get { return PlayerPrefs.GetInt("VoodooSauce_GameCount", 0); } }
    static int diamond { get { return Util.GetDiamond(); } }
    static int BONUS { get { return PlayerPrefs.GetInt("BONUS COUNT", 0); } }
    
    /// <summary>
    /// Both selections fall back to the same default string when nothing has been stored under
    /// their keys.
    /// </summary>
    static string  character_name { get { return PlayerPrefs.GetString("SELECTED ITEM", "00 - Character"); } }
    static string  platform_name { get { return PlayerPrefs.GetString("SELECTED PLATFORM", "00 - Character"); } }
    static int  worldbuilder_number { get { return PlayerPrefs.GetInt("UpgradeManager_level", 0); } }
    /// <summary>
    /// Asked of the SDK on every access rather than cached, so it can change between two events.
    /// </summary>
    static bool  isPremium { get { return VoodooSauce.IsPremium(); } }

    /// <summary>
    /// Sends only the test label under the key "A/B Test", with none of the player-state
    /// parameters.
    /// </summary>
    public static void ABTester(string abTestingString)
    {
        try
        {
            var myEvent = "ABTester";
            var parameters = new Dictionary<string, object>();
            parameters.Add("A/B Test", abTestingString);

            Analytics.CustomEvent(myEvent, parameters);
        }
        catch (Exception)
        {
        }
    }
    /// <summary>
    /// Whether count already includes the game being started depends on when the stored counter is
    /// incremented relative to this call.
    /// </summary>
    public static void OnGameStart()
    {
        try
        {
            var myEvent = "OnGameStart";
            var parameters = new Dictionary<string, object>();
            parameters.Add("count", count);
            parameters.Add("diamond", diamond);
            parameters.Add("bonus", BONUS);
            parameters.Add("character_name", character_name);
            parameters.Add("platform_name", platform_name);
            parameters.Add("worldbuilder_number", worldbuilder_number);
            parameters.Add("is_premium", isPremium);

            // The AnalyticsResult returned by CustomEvent is ignored, so an event the service
            // rejects goes unnoticed.
            Analytics.CustomEvent(myEvent, parameters);
        }
        catch (Exception)
        {
        }
    }

    /// <summary>
    /// Adds the wheel level next to the full player-state snapshot.
    /// </summary>
    public static void OnClickedWheelOfFortune(int level)
    {
        try
        {
            var myEvent = "OnWheelOfFortune";
            var parameters = new Dictionary<string, object>();
            parameters.Add("count", count);
            parameters.Add("level", level);
            parameters.Add("diamond", diamond);
            parameters.Add("bonus", BONUS);
            parameters.Add("character_name", character_name);
            parameters.Add("platform_name", platform_name);
            parameters.Add("worldbuilder_number", worldbuilder_number);
            parameters.Add("is_premium", isPremium);

            Analytics.CustomEvent(myEvent, parameters);
        }
        catch (Exception)
        {
        }
    }

    /// <summary>
    /// Adds the reward day next to the full player-state snapshot.
    /// </summary>
    public static void OnClickedDailyReward(int day)
    {
        try
        {
            var myEvent = "OnDailyReward";
            var parameters = new Dictionary<string, object>();
            parameters.Add("count", count);
            parameters.Add("day", day);
            parameters.Add("diamond", diamond);
            parameters.Add("bonus", BONUS);
            parameters.Add("character_name", character_name);
            parameters.Add("platform_name", platform_name);
            parameters.Add("worldbuilder_number", worldbuilder_number);
            parameters.Add("is_premium", isPremium);

            Analytics.CustomEvent(myEvent, parameters);
        }
        catch (Exception)
        {
        }
    }

    /// <summary>
    /// Adds the final score and whether a continue was used next to the full player-state snapshot.
    /// </summary>
    public static void OnGameOver(int score, bool useAContinue)
    {
        try
        {
            var myEvent = "OnGameOver";
            var parameters = new Dictionary<string, object>();
            parameters.Add("count", count);
            parameters.Add("score", score);
            parameters.Add("diamond", diamond);
            parameters.Add("bonus", BONUS);
            parameters.Add("continue", useAContinue);
            parameters.Add("character_name", character_name);
            parameters.Add("platform_name", platform_name);
            parameters.Add("worldbuilder_number", worldbuilder_number);
            parameters.Add("is_premium", isPremium);

            Analytics.CustomEvent(myEvent, parameters);
        }
        catch (Exception)
        {
        }
    }

    

    /// <summary>
    /// Reports a button by name, with the game count as the only context.
    /// </summary>
    public static void OnClicked(string buttonName)
    {
        try
        {
            var myEvent = "OnUnlockCharacter";
            var parameters = new Dictionary<string, object>();
            parameters.Add("count", count);
            parameters.Add("buttonName", buttonName);
            Analytics.CustomEvent(myEvent, parameters);
        }
        catch (Exception)
        {
        }
    }

    public static void OnUnlockCharacter(string _name)
    {
        try
        {
            var myEvent = "OnUnlockCharacter";
            var parameters = new Dictionary<string, object>();
            parameters.Add("count", count);
            parameters.Add("character_name", _name);
            Analytics.CustomEvent(myEvent, parameters);
        }
        catch (Exception)
        {
        }
    }

    /// <summary>
    /// The parameter named character_name hides the static property of that name, so the argument,
    /// not the stored selection, is what gets sent under platform_name.
    /// </summary>
    public static void OnUnlockPlatform(string character_name)
    {
        try
        {
            var myEvent = "OnUnlockCharacter";
            var parameters = new Dictionary<string, object>();
            parameters.Add("count", count);
            parameters.Add("platform_name", character_name);
            Analytics.CustomEvent(myEvent, parameters);
        }
        catch (Exception)
        {
        }
    }

    /// <summary>
    /// The parameter hides the static worldbuilder_number property, so the passed value is sent
    /// instead of the level stored in PlayerPrefs.
    /// </summary>
    public static void OnUnlockWorldBuilder(int worldbuilder_number)
    {
        try
        {
            var myEvent = "OnUnlockCharacter";
            var parameters = new Dictionary<string, object>();
            parameters.Add("count", count);
            parameters.Add("worldbuilder_number", worldbuilder_number);
            Analytics.CustomEvent(myEvent, parameters);
        }
        catch (Exception)
        {
        }
    }
}
