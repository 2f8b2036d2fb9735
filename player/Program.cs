// The start: does Unity's part and no more. It runs the game's [RuntimeInitializeOnLoadMethod] methods,
// creates build scene 0's boot object (InitPreload) and runs the stand-in's frame loop until the boot is over.
using System;
using System.Reflection;
using UnityEngine;

public static class Program
{
    /// <summary>Build scene 0, which holds the boot object.</summary>
    public const string BootScene = "InitPreload";

    /// <summary>The scene that InitPreload loads next: the one PreloadMenu stands in (not written, so it loads empty).</summary>
    public const string PreloadScene = "PreloadMenu";

    public static int Main(string[] args)
    {
        Environment.SetEnvironmentVariable("LOCAL_ADDRESS_PROBE_HOST", Environment.GetEnvironmentVariable("LOCAL_ADDRESS_PROBE_HOST") ?? "127.0.0.1");
        bool booted = Boot(600);
        Console.WriteLine(booted ? "Boot finished: " + BootScene + " -> " + UnityEngine.SceneManagement.SceneManager.GetActiveScene().name : "Boot did not finish.");
        return booted ? 0 : 1;
    }

    /// <summary>Starts the game as Unity would and runs frames until the boot object is gone.</summary>
    public static bool Boot(int maxFrames)
    {
        Assembly game = Assembly.Load("Game");
        EngineLoop.BuildScenes.Clear();
        EngineLoop.BuildScenes.Add(BootScene);
        EngineLoop.BuildScenes.Add(PreloadScene);
        EngineLoop.Reset();
        EngineLoop.RunRuntimeInitializeMethods(game);

        Type bootType = game.GetType("InitPreload");
        if (bootType == null)
        {
            Console.WriteLine("InitPreload is left out of the build (see README).");
            return false;
        }

        GameObject boot = new GameObject(BootScene);
        boot.SetActive(false);
        Component initPreload = boot.AddComponent(bootType);
        bootType.GetField("nextSceneName").SetValue(initPreload, PreloadScene);
        boot.SetActive(true);

        return EngineLoop.RunUntil(() => boot == null, maxFrames);
    }
}
