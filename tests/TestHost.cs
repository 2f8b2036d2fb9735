using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using BrataDor.InputControl;
using BrataDor.Utils;
using SolvaVo.FreeBlades;
using SolvaVo.Networking.Internal;
using UnityEngine;
using Xunit;
using InputSystem = UnityEngine.InputSystem.InputSystem;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Starts every test on a fresh engine and game, with its own persistent-data folder; a logged fault fails it.
/// </summary>
public abstract class EngineTest : IDisposable
{
    protected readonly string DataPath;
    readonly List<string> faults = new List<string>();

    protected EngineTest()
    {
        Application.logMessageReceived += OnLog;
        DataPath = Path.Combine(Path.GetTempPath(), "freeblades-tests", Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(DataPath);
        Application.persistentDataPath = DataPath;
        EngineLoop.Reset();
        FreshStart();
    }

    // Every static handler of the game's own types, and the instance of each of its singletons: a new process starts
    // with none, and those of destroyed objects stay.
    static readonly FieldInfo[] HandlersAndSingletons = typeof(GameManager).Assembly.GetTypes()
        .Where(t => !t.ContainsGenericParameters && !t.Name.Contains('<'))
        .SelectMany(t => t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
        .Where(f => typeof(Delegate).IsAssignableFrom(f.FieldType))
        .Concat(typeof(GameManager).Assembly.GetTypes()
            .Where(t => !t.ContainsGenericParameters && t.BaseType != null && t.BaseType.IsGenericType && t.BaseType.GetGenericArguments()[0] == t)
            .Select(t => t.BaseType.GetField("instance", BindingFlags.Static | BindingFlags.NonPublic)).Where(f => f != null))
        .ToArray();

    // The game's other statics that outlive the objects which set them, back to null, false, 0 or empty: the menu
    // stack, pools and tables of destroyed objects, the flags of once-a-process set-ups that register handlers.
    static readonly (Type, string)[] Leaks =
    {
        (typeof(MainMenuCanvas), "sortedMenuList"), (typeof(MainMenuCanvas), "sortedTopMenu"), (typeof(MainMenuCanvas), "LoadingAction"),
        (typeof(MainMenuCanvas), "hudMenuShowed"), (typeof(IngameLoadingMenu), "loadingActions"), (typeof(StartMenu), "introPlayed"),
        (typeof(GameManager), "initialized"), (typeof(FXManager), "initialized"), (typeof(GameCharacterConfigs), "initialized"),
        (typeof(InputDeviceManager), "deviceIds"), (typeof(GamePlayerScore), "previousActionSwitchTime"), (typeof(LoreButtonManager), "refresh"),
        (typeof(PoolManager), "pools"), (typeof(PoolManager), "owners"), (typeof(PreloadManager), "prefabDictionary"),
        (typeof(EnemyManager), "EnemysDictionary"), (typeof(SFX.MusicManager), "SourcesToAudiomixer"), (typeof(LevelFlowConfig), "current"),
        (typeof(Settings), "config"), (typeof(MassText), "languageDirectories"), (typeof(MassPack), "randomControllerName"),
        (typeof(LANSALIX.SceneLightingManager), "TaskBuffored"), (typeof(MirrorNetworkManager), "CurrentTransportType"),
        (typeof(BrataDor.SteamPlatform.SteamCloudManager), "enabled_"), (typeof(BrataDor.SteamPlatform.SteamManager), "s_EverInialized"), (typeof(MassPackGameIcloud), "playerPrefsCloudHashtable"),
    };

    // What a new process starts with beyond EngineLoop.Reset: the engine's input devices and the game's statics.
    static void FreshStart()
    {
        foreach (var device in InputSystem.devices)
        {
            InputSystem.RemoveDevice(device);
        }
        foreach (FieldInfo field in HandlersAndSingletons)
        {
            field.SetValue(null, null);
        }
        foreach ((Type type, string field) in Leaks)
        {
            Fresh(type, field);
        }
        foreach (InputDevice device in ((IList)typeof(InputManager).GetField("devices", BindingFlags.Static | BindingFlags.NonPublic).GetValue(null)).Cast<InputDevice>().ToArray())
        {
            InputManager.DetachDevice(device);
        }
        Fresh(typeof(UnityEngine.EventSystems.InputModuleManager), "defaultInputModuleType", InputModuleType.KeyboardAndMouse);
        Fresh(typeof(MassPackGameIcloud), "encryptedInput", "");
        ZalteVio.DeleteAllFromAllTypes();
        File.Delete(SaveFolder.SaveFile);
        TimeScaleManager.Reset();
        GameConfig.EnableGlobalGameInput();
    }

    // A static back to its start: a collection emptied, anything else set to the value (null, false or 0 by default).
    static void Fresh(Type type, string name, object value = null)
    {
        FieldInfo field = type.GetField(name, BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic) ?? throw new ArgumentException(type.Name + " has no static " + name);
        switch (value ?? field.GetValue(null))
        {
            case IList list:
                list.Clear();
                break;
            case IDictionary map:
                map.Clear();
                break;
            default:
                field.SetValue(null, value);
                break;
        }
    }

    // Frames as the host runs them. The game's Steam start-up asks it to quit at the licence check, as shipped;
    // what the tests check runs behind that check, so unlike EngineLoop.RunUntil these go on after a quit request.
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

    // What the frame loop catches from a component, or the game logs as an error, fails the test.
    void OnLog(string condition, string stackTrace, LogType type)
    {
        if (type == LogType.Exception || type == LogType.Error)
        {
            faults.Add(condition + "\n" + stackTrace);
        }
    }

    public virtual void Dispose()
    {
        Application.logMessageReceived -= OnLog;
        EngineLoop.Reset();
        try { Directory.Delete(DataPath, true); } catch (IOException) { }
        Assert.True(faults.Count == 0, string.Join("\n", faults));
    }
}
