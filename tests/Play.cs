using System;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

// The engine stand-in and the game keep their state in statics: one test at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Starts the game as the host does, from the engine stand-in's reset, and types the host's
/// commands.
/// </summary>
static class Play
{
    public static StringWriter log;

    public static string boot(Action beforeStart = null)
    {
        Engine.reset();
        // The game's own statics, as a new run of the program finds them.
        TutorialGameManagerPooling.inTutorial = false;
        NovaSpinAssets.storeInitialized = false;
        typeof(MainMenuSceneManager).GetField("buttonsActive", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, false);
        log = new StringWriter();
        Console.SetOut(log);
        if (beforeStart != null)
            beforeStart();
        return Program.start();
    }

    public static string type(params string[] commands)
    {
        string screen = null;
        foreach (string command in commands)
            screen = Program.execute(command);
        return screen;
    }

    public static string scene
    {
        get { return Application.loadedLevelName; }
    }

    /// <summary>
    /// The main menu, its buttons live.
    /// </summary>
    public static void menu()
    {
        boot();
        type("wait 7.3");
    }

    public static string levelSelector(string pack, params string[] passed)
    {
        menu();
        foreach (string level in passed)
            PlayerPrefs.SetInt("LevelPassed" + level, 1);
        return type("click StartGameButton", "wait 2", "click Pack" + pack + "Button", "wait 2");
    }

    /// <summary>
    /// MainScene at the start of a level of pack A; the ones before it passed.
    /// </summary>
    public static void level(string name, params string[] passed)
    {
        levelSelector("A", passed);
        type("click " + name, "wait 1.1");
        Assert.Equal("MainScene", scene);
    }

    /// <summary>
    /// Level2, played with no input, is lost at its third arrow, which comes across the beam.
    /// </summary>
    public static string loseLevel2()
    {
        level("2", "Level1");
        string screen = type("wait 6");
        Assert.Equal("RetryScene", scene);
        return screen;
    }

    public static GameObject find(string name)
    {
        return GameObject.Find(name);
    }

    public static GameObject[] arrows()
    {
        return EnemyInitializerPooling.allEnemies.Where(a => a.activeSelf).ToArray();
    }

    public static float playerRotation()
    {
        return GameObject.FindWithTag("Player").GetComponent<Rigidbody2D>().rotation;
    }
}
