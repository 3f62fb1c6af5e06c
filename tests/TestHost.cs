using System;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;

/// <summary>
/// Starts the game as the example does, in a fresh process: every stand-in reset, the game's
/// static state back to its initial values, the scenes from the example's builders.
/// </summary>
public static class TestHost
{
    /// <summary>A fresh install: nothing saved, nothing running, every static as at start.</summary>
    public static void Fresh()
    {
        Program.ResetServices();
        ResetGameStatics();
        UnityEngine.Random.InitState(1);
        Debug.Enabled = false;
        Scenes.Register();
    }

    /// <summary>The splash with the persistent managers, then one frame (their Start).</summary>
    public static void Launch()
    {
        EngineHost.LoadSceneNow(Scenes.Splash);
        EngineHost.Step();
    }

    /// <summary>A fresh install launched and waited on until the main menu is up.</summary>
    public static void ToMenu()
    {
        Fresh();
        Launch();
        EngineHost.Run(2.5f);
    }

    /// <summary>Runs host commands, one a line, and returns what they printed.</summary>
    public static string Run(params string[] commands)
    {
        var output = new StringWriter();
        var host = new HostCommands(output);
        foreach (string c in commands) host.Run(c);
        return output.ToString();
    }

    public static GameObject Find(string path) => HostCommands.Find(path);

    public static T Find<T>(string path) => HostCommands.Find(path).GetComponent<T>();

    /// <summary>Every static field of the game's own types back to its initial value: cleared,
    /// then the few with an initial value other than the default set again.</summary>
    static void ResetGameStatics()
    {
        foreach (Type type in typeof(PlayFabManager).Assembly.GetTypes().Where(t => !t.ContainsGenericParameters))
            foreach (FieldInfo f in type.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
                if (!f.IsLiteral && !f.IsInitOnly) f.SetValue(null, f.FieldType.IsValueType ? Activator.CreateInstance(f.FieldType) : null);
        PlayFabManager.Stats = new GameDataParameters();
        GameContants.selectedGround = "DrySoil";
        GameContants.selectedStrikerKancha = "selectedStriker";
        GameStateManager.state = GameStateManager.States.Pause;
        Singleton.isMusicOn = Singleton.isSoundOn = true;
        Singleton.Instance.Type = Singleton.GameType.SinglePlayer;
    }
}
