using System;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Starts the game as the program does (Menu, build index 0) on fresh prefs and drives it with the
/// program's own commands. The engine stand-in is one static world, so tests run one at a time.
/// </summary>
public static class Play
{
    static Play()
    {
        Environment.SetEnvironmentVariable("PLAYERPREFS", Path.Combine(Path.GetTempPath(), "runner-tests-prefs-" + Environment.ProcessId + ".txt"));
        Debug.quiet = true;
    }

    /// <summary>A fresh start: empty world and prefs, the game's statics as at launch, a seeded Random.</summary>
    public static void Start(bool tutorialDone = true, int seed = 1)
    {
        Host.Reset();
        PlayerPrefs.DeleteAll();
        if (tutorialDone)
        {
            PlayerPrefs.SetInt(GameEnums.helpShowed, 1);
        }
        GameManager._mode = GameMode.challenge;
        GameManager.isPause = false;
        GameManager.HelpActive = false;
        GameManager.trainsMovable = true;
        UIHandler.StartPageIndex = 0;
        UIHandler.totalFails = 0;
        ChallengesHandler.currentChallenge = 0;
        ChallengesHandler.unlockedChallenges = 0;
        UpgradeHandler.selectedBike = 0;
        SoundManager.ismutesound = false;
        UnityEngine.Random.InitState(seed);
        Program.Start();
        Wait(0.1f);
    }

    /// <summary>Starts and goes to the run as a player does: mode, bike page, Go, through the countdown.</summary>
    public static void Run(GameMode mode, int challenge = 0, int seed = 1)
    {
        Start(true, seed);
        if (mode == GameMode.challenge)
        {
            Click("Challenges");
            Click("Challenge" + (challenge + 1));
        }
        else if (mode == GameMode.multiplay)
        {
            PlayerPrefs.SetString(GameEnums.ProfileName, "Rider");
            Click("Multiplayer");
        }
        else
        {
            Click("Endless");
        }
        Click("Go");
        Wait(mode == GameMode.multiplay ? 10f : 4f);
    }

    public static void Wait(float seconds)
    {
        Program.Wait(seconds);
    }

    public static void Click(string name)
    {
        Assert.True(Program.Click(name), "no active button " + name);
        Wait(0.1f);
    }

    public static void Do(string command)
    {
        Program.Run(command, TextWriter.Null);
    }

    public static string Show()
    {
        return Program.Show();
    }

    /// <summary>The "pages:" line of show: the active pages.</summary>
    public static string Pages()
    {
        return Show().Split('\n').First(line => line.StartsWith("pages:")).Trim();
    }

    /// <summary>A field's value, private ones too, as the inspector holds it.</summary>
    public static T Field<T>(object target, string name)
    {
        return (T)target.GetType().GetField(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).GetValue(target);
    }

    public static T Find<T>(string name) where T : Component
    {
        return Program.Find<T>(name);
    }

    public static BikeControl Bike
    {
        get { return Program.Find<BikeControl>("Bike_Main"); }
    }
}
