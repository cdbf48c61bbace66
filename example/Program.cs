// Starts the game and reads commands from standard input, one a line; end of input quits.
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.Analytics;

public static class Program
{
    public static void Main(string[] args)
    {
        // The prefs file is the argument after --prefs; if the flag is missing or is the last
        // argument, player.prefs is used.
        int prefs = Array.IndexOf(args, "--prefs");
        string prefsFile = prefs >= 0 && prefs + 1 < args.Length ? args[prefs + 1] : "player.prefs";
        Engine.LogHandler = Console.Error.WriteLine;
        // Analytics events go to standard output as "analytics: name key=value, ..." lines, mixed
        // in with command replies.
        Analytics.OnEvent = (name, data) => Console.WriteLine("analytics: " + name + " " + string.Join(", ", data.Select(p => p.Key + "=" + p.Value)));
        Host.Start(prefsFile);
        Console.WriteLine("started (prefs: " + prefsFile + "). Commands: wait SECONDS, touch X, release, click PATH, show");
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            string result = Host.Run(line);
            if (result.Length > 0) Console.WriteLine(result);
        }
        // Prefs are written once, after standard input ends.
        PlayerPrefs.Save();
    }
}
