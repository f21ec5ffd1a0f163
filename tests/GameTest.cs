// Each test gets a fresh player on its own data folder, started as the host starts it.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public abstract class GameTest : IDisposable
{
    protected readonly string dataDir = Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"));
    protected readonly List<string> log = new List<string>();
    readonly List<string> loaded = new List<string>();

    protected GameTest()
    {
        Application.logMessageReceived += OnLog;
        SceneManager.sceneLoaded += OnLoaded;
        Game.Start(dataDir);
    }

    void OnLoaded(Scene scene, LoadSceneMode mode) => loaded.Add(scene.name);

    /// <summary>Whether the scene was loaded, or asked for without a builder to build it.</summary>
    protected bool Requested(string scene) => loaded.Contains(scene) || log.Any(l => l.Contains("'" + scene + "'"));

    void OnLog(string message, string stack, LogType type) => log.Add(type == LogType.Log ? message : type + ": " + message);

    /// <summary>The same data folder, as a new run of the game.</summary>
    protected void Restart(string scene)
    {
        Game.Start(dataDir);
        Game.Load(scene);
    }

    protected static T Find<T>() where T : UnityEngine.Object => UnityEngine.Object.FindObjectOfType<T>();

    protected static void Wait(float seconds) => PlayerLoop.Run(seconds);

    protected static object Click(string target, string arg = null) => Program.Click(target, arg);

    protected void NoErrors() =>
        Assert.DoesNotContain(log, l => l.StartsWith("Error") || l.StartsWith("Exception"));

    public void Dispose()
    {
        Application.logMessageReceived -= OnLog;
        SceneManager.sceneLoaded -= OnLoaded;
        PlayerLoop.Reset();
        try { Directory.Delete(dataDir, true); } catch (IOException) { }
    }
}
