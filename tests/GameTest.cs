using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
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

    public virtual void Dispose()
    {
        Engine.Reset();
        PlayerPrefs.FilePath = prefsFile;
        if (File.Exists(prefsFile)) File.Delete(prefsFile);
    }
}
