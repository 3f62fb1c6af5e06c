using System;
using System.IO;
using UnityEngine;

/// <summary>
/// The start: plays Unity's part on a phone. Loads the saved PlayerPrefs, registers the scene
/// builders, loads the splash scene, then runs the commands read from standard input, one a line,
/// until input ends; the prefs are saved back at exit. The PlayFab stand-in's accounts are kept
/// in a file beside the prefs, loaded at start and saved at exit, as a server outlives the app.
/// </summary>
public static class Program
{
    public static int Main(string[] args)
    {
        string prefsPath = args.Length > 1 && args[0] == "--prefs" ? args[1]
            : Environment.GetEnvironmentVariable("MARBLES_PREFS") ?? "marbles.prefs.json";
        string serverPath = ServerFile(prefsPath);
        ResetServices();
        PlayerPrefs.LoadFromFile(prefsPath);
        PlayFab.PlayFabServer.LoadFromFile(serverPath);
        string seed = Environment.GetEnvironmentVariable("MARBLES_SEED");
        if (seed != null) UnityEngine.Random.InitState(int.Parse(seed));
        Scenes.Register();
        EngineHost.LoadSceneNow(Scenes.Splash);
        EngineHost.Step();

        var commands = new HostCommands(Console.Out);
        string line;
        while (!Application.QuitRequested && (line = Console.ReadLine()) != null)
        {
            if (line.Trim().Length == 0 || line.TrimStart().StartsWith("#")) continue;
            Console.WriteLine("> " + line.Trim());
            commands.Run(line);
        }
        PlayerPrefs.SaveToFile(prefsPath);
        PlayFab.PlayFabServer.SaveToFile(serverPath);
        return 0;
    }

    /// <summary>The PlayFab stand-in's file beside the prefs: marbles.prefs.json keeps it in marbles.prefs.playfab.json.</summary>
    public static string ServerFile(string prefsPath) => Path.ChangeExtension(prefsPath, ".playfab.json");

    /// <summary>A fresh engine and fresh remote services, as when the app is installed.</summary>
    public static void ResetServices()
    {
        EngineHost.Reset();
        DG.Tweening.DOTween.KillAll();
        PhotonHost.Reset();
        PlayFab.PlayFabServer.Reset();
        Facebook.Unity.FacebookHost.Reset();
        ExitGames.Client.Photon.Chat.ChatHost.Reset();
        GoogleMobileAds.Api.AdsHost.Reset();
        AppStore.Store.Reset();
        Application.OpenedUrls.Clear();
        Application.QuitRequested = false;
    }
}
