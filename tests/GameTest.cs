using System;
using System.IO;
using System.Reflection;
using UnityEngine;
using UnityEngine.Purchasing;
using Xunit;

// The engine stand-in and the game's singletons are shared, so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Starts each test from cleared settings and a fresh scene, built by the host's Scene, and drives
/// it by the host's commands.
/// </summary>
public abstract class GameTest
{
    protected Scene scene;
    protected GameSceneManager game => scene.Game;

    protected GameTest()
    {
        PlayerPrefs.DeleteAll();
        PlayerPrefs.Save();
        Launch();
    }

    /// <summary>Starts the program again as a new launch would: the saved settings are read back from their file.</summary>
    protected string Launch()
    {
        Engine.Reset();
        SetStatic(typeof(PlayerPrefs), "keys", null);
        SetStatic(typeof(GlobalStateManager), "instance", null);
        SetStatic(typeof(IAPManager), "instance", null);
        SetStatic(typeof(IAPManager), "_OnIAPChanged", null);
        UnityPurchasing.SetStorePaysForTest(false);
        return Capture(() =>
        {
            scene = new Scene();
            scene.Activate();
        });
    }

    private static void SetStatic(Type type, string field, object value) =>
        type.GetField(field, BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, value);

    /// <summary>Runs the commands as the program does and returns what it printed.</summary>
    protected string Run(params string[] commands) => Capture(() =>
    {
        foreach (string command in commands)
        {
            Program.Execute(scene, command);
        }
    });

    protected static string Capture(Action action)
    {
        TextWriter console = Console.Out;
        var output = new StringWriter();
        Console.SetOut(output);
        try
        {
            action();
        }
        finally
        {
            Console.SetOut(console);
        }
        return output.ToString();
    }

    /// <summary>What a hit command with that name would touch.</summary>
    protected GameObject Nearest(string name) => Program.Nearest(game.goBall, name).gameObject;

    protected float MazeAngle => Mathf.DeltaAngle(0f, game.goCentre.transform.eulerAngles.z);

    protected static int Count(string text, string part) => text.Split(part).Length - 1;
}
