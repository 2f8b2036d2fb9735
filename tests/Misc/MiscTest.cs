using System.Collections.Generic;
using UnityEngine;
using Xunit;

/// <summary>
/// A test whose run must log no error or exception (the frame loop logs what a component throws);
/// logging is on, though the game's start-up turns it off.
/// </summary>
public abstract class MiscTest : EngineTest
{
    readonly List<string> faults = new List<string>();

    protected MiscTest()
    {
        Application.logMessageReceived += OnLog;
    }

    void OnLog(string condition, string stackTrace, LogType type)
    {
        if (type == LogType.Exception || type == LogType.Error)
        {
            faults.Add(condition);
        }
    }

    public override void Dispose()
    {
        Application.logMessageReceived -= OnLog;
        base.Dispose();
        Assert.Empty(faults);
    }
}
