using System;
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Starts the game through the host with its own PlayerPrefs file, switches and output.</summary>
public abstract class GameTest : IDisposable
{
    readonly TextWriter stdout = Console.Out;
    protected readonly StringWriter output = new StringWriter();

    protected GameTest(string switches = "")
    {
        Environment.SetEnvironmentVariable("PLAYERPREFS_FILE", Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".json"));
        Environment.SetEnvironmentVariable("ANDROID_SWITCHES", switches);
        Environment.SetEnvironmentVariable("LANG", "zh_CN.UTF-8");
        Console.SetOut(output);
        Debug.output = TextWriter.Null;
        UnityPlayerActivity.current = new UnityPlayerActivity();
        Host.Boot();
    }

    public void Dispose() => Console.SetOut(stdout);

    protected static void Do(params string[] lines)
    {
        foreach (var line in lines) Host.Do(line);
    }

    /// <summary>Lets the splash set the game up, then goes straight to the scene.</summary>
    protected static void StartAt(string scene)
    {
        Do("wait 0.1");
        SceneManager.LoadScene(scene);
        Engine.Frame();
        Engine.Frame();
    }

    protected static string Scene => SceneManager.GetActiveScene().name;
    protected static GameObject Find(string name) => GameObject.Find(name);
    protected static T Find<T>(string name) => GameObject.Find(name).GetComponent<T>();
}
