using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Base of the tests that run the game: a clean engine, PlayerPrefs in a file of the test's
/// own, and the log captured.</summary>
public abstract class GameTest : IDisposable
{
    protected readonly List<string> Log = new List<string>();
    private readonly string prefsFile = Path.Combine(Path.GetTempPath(), "prefs-" + Guid.NewGuid() + ".json");

    protected GameTest()
    {
        Engine.Reset();
        Engine.Output = Log.Add;
        PlayerPrefs.FilePath = prefsFile;
        UnityEngine.Random.InitState(1234);
    }

    protected static string Scene => SceneManager.GetActiveScene().name;

    /// <summary>Starts the game at Intro as the player does and runs until the scene is reached.</summary>
    protected void BootTo(string scene, float seconds = 20f)
    {
        Engine.Boot("Intro");
        Assert.True(Engine.RunUntil(() => Scene == scene, seconds), "still in " + Scene);
    }

    /// <summary>A tap on an active object, inside a frame, as the player's `click`.</summary>
    protected static void Click(string path)
    {
        var go = GameObject.Find(path);
        Assert.NotNull(go);
        Engine.Post(() => Assert.True(EventSystem.Click(go)));
        Engine.Step();
    }

    public virtual void Dispose()
    {
        Engine.Reset();
        PlayerPrefs.FilePath = prefsFile;
        if (File.Exists(prefsFile)) File.Delete(prefsFile);
    }
}
