using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Starts every test on a fresh engine, with its own persistent-data folder.
/// </summary>
public abstract class EngineTest : IDisposable
{
    protected readonly string DataPath;

    protected EngineTest()
    {
        DataPath = Path.Combine(Path.GetTempPath(), "freeblades-tests", Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(DataPath);
        Application.persistentDataPath = DataPath;
        EngineLoop.Reset();
    }

    // Frames as the host runs them. The game's Steam start-up asks it to quit at the licence check, as shipped;
    // what the tests check runs behind that check, so unlike EngineLoop.Run these go on after a quit request.
    protected static void Run(int frames)
    {
        for (int n = 0; n < frames; n++)
        {
            EngineLoop.Frame();
        }
    }

    protected static bool RunUntil(Func<bool> done, int maxFrames)
    {
        for (int n = 0; n < maxFrames && !done(); n++)
        {
            EngineLoop.Frame();
        }
        return done();
    }

    public virtual void Dispose()
    {
        EngineLoop.Reset();
        try { Directory.Delete(DataPath, true); } catch (IOException) { }
    }
}
