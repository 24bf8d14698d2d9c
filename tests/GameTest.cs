using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The engine stand-in keeps global state, as Unity does: tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test starts from a fresh engine and an empty PlayerPrefs file, registers the example's
/// scenes and drives them as the example does.
/// </summary>
public abstract class GameTest : IDisposable
{
    readonly string folder = Path.Combine(Path.GetTempPath(), "prefs-" + Guid.NewGuid().ToString("N"));

    protected GameTest()
    {
        Environment.SetEnvironmentVariable("PERSISTENT_DATA_PATH", folder);
        Host.Reset();
        Scenes.Register();
        GamePlayController.isOver = false;
    }

    public void Dispose()
    {
        Host.Reset();
        if (Directory.Exists(folder))
            Directory.Delete(folder, true);
    }

    protected static void Do(params string[] lines)
    {
        foreach (string line in lines)
            Program.Execute(line);
    }

    protected static void Wait(float seconds) { Host.Run(seconds); }

    protected static GameObject Find(string name) { return GameObject.Find(name); }

    protected static T Get<T>(string name) { return Find(name).GetComponent<T>(); }

    protected static string Text(string name) { return Get<Text>(name).text; }

    protected static float Alpha(string name) { return Get<CanvasGroup>(name).alpha; }

    protected static int Count<T>() { return Host.ActiveObjects().Count(g => g.GetComponent<T>() != null); }

    protected static void StartMain(float seconds = 0.5f)
    {
        Host.LoadScene("Main");
        Wait(seconds);
    }

    /// <summary>Stores what the mission selection would, then loads the mission and runs its first
    /// frames.</summary>
    protected static void StartMission(int level = 1, int targets = 3, string series = "Primary", int levelComp = 0, float time = 400f)
    {
        PlayerPrefs.SetString("GPSeason", "S1");
        PlayerPrefs.SetString("GPSeries", series);
        PlayerPrefs.SetInt("S1" + series + "_Level", level);
        PlayerPrefs.SetInt("S1" + series + "_LevelComp", levelComp == 0 ? level + 1 : levelComp);
        PlayerPrefs.SetString("GPTarget", "Kills");
        PlayerPrefs.SetInt("GPKills", targets);
        PlayerPrefs.SetFloat("GPTime", time);
        Host.LoadScene("Mission");
        Wait(0.1f);
    }
}
