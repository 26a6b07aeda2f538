using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Starts a run of the game at Title with PlayerPrefs in a file of its own; the host's commands
/// drive it as a user would.
/// </summary>
public abstract class GameTest : IDisposable
{
    readonly string prefs = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".prefs");
    readonly TextWriter console = Console.Out;
    protected readonly StringWriter output = new StringWriter();

    // (1,3) to (3,2) over the coin at (2,2); the link from (3,2) leads on to the station at (3,1).
    protected static readonly string Route = "drag " + Tile(1, 3) + " " + Tile(2, 3) + " " + Tile(2, 2) + " " + Tile(3, 2);

    protected GameTest()
    {
        Environment.SetEnvironmentVariable("PLAYERPREFS_PATH", prefs);
        Console.SetOut(output);
        Host.Start();
    }

    public void Dispose()
    {
        Console.SetOut(console);
        File.Delete(prefs);
    }

    protected static void Run(params string[] commands)
    {
        foreach (var command in commands) Host.Execute(command);
    }

    /// <summary>
    /// Ends this run, which saves PlayerPrefs, and starts the next one.
    /// </summary>
    protected static void Restart()
    {
        Host.Run(new StringReader(""));
        Host.Start();
    }

    /// <summary>
    /// Records the coins of finished levels, then starts a new run that has them.
    /// </summary>
    protected static void Finished(params (int world, int level, int coins)[] levels)
    {
        foreach (var (world, level, coins) in levels) PlayerData.instance.OnLevelEnd(world, level, coins);
        Restart();
    }

    protected static void OpenLevel(int world, int level) =>
        Run("click PlayButton", "wait 1", "click Button" + world + "-" + level, "click PlayButton", "wait 0.1");

    // The screen pixel of a route level's tile (x,y).
    protected static string Tile(int x, int y) => (100 + 100 * x) + " " + (150 + 100 * y);

    protected static string Scene => SceneManager.GetActiveScene().name;

    protected static GameObject Find(string name) => GameObject.Find(name);

    protected static T Find<T>(string name) => GameObject.Find(name).GetComponent<T>();

    protected static object Field(object target, string name) =>
        target.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(target);

    protected static void Frames(int count, float x = 0, float y = 0, bool button = false)
    {
        for (int i = 0; i < count; i++)
        {
            Input.SetFrame(new Vector3(x, y, 0), button);
            EngineLoop.RunFrame();
        }
    }

    protected static List<Vector2> Exits(params Vector2[] exits) => exits.ToList();

    /// <summary>
    /// Runs the action in a new, empty project folder, where the coin planner writes its file.
    /// </summary>
    protected static void InNewProjectFolder(Action action)
    {
        var folder = Directory.CreateTempSubdirectory().FullName;
        var before = Directory.GetCurrentDirectory();
        Directory.SetCurrentDirectory(folder);
        try
        {
            action();
        }
        finally
        {
            Directory.SetCurrentDirectory(before);
            Directory.Delete(folder, true);
        }
    }
}
