// Starts the game as the Unity player would: the data folder, the backend stand-in with the game's
// URLs pointed at it, the scene builders, and the first scene's GameController.
using System;
using System.IO;
using Backend;
using UnityEngine;
using UnityEngine.SceneManagement;

public static class Game
{
    public static BackendServer server;
    /// <summary>The word after the scene's name in `load SCENE WORD`, for a scene built in two forms (`load album new`).</summary>
    public static string variant;

    /// <summary>A fresh player on the given data folder, with GameController alive and nothing loaded.</summary>
    public static void Start(string dataDir)
    {
        Environment.SetEnvironmentVariable("GAME_DATA_DIR", Path.GetFullPath(dataDir));
        PlayerLoop.Reset();
        variant = null;
        Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
        if (server == null) server = BackendServer.Start();
        Constants.rootUrl = server.Url;
        Constants.backendUrl = server.Url + "backend/";
        Constants.storiesUrl = server.Url + "streaming/";
        Constants.bundlesUrl = server.Url + "bundles/";
        Builder.RegisterScenes();
        Builder.Create("GameController", null, typeof(AudioSource), typeof(GameController));
    }

    /// <summary>Loads a scene and runs the frames in which it comes alive and starts.</summary>
    public static void Load(string scene)
    {
        SceneManager.LoadScene(scene);
        PlayerLoop.Frame();
        PlayerLoop.Frame();
    }

    /// <summary>The server goes away, and the device reports no network.</summary>
    public static void Offline()
    {
        server?.Stop();
        server = null;
        Application.internetReachability = NetworkReachability.NotReachable;
    }
}
