using System;
using System.Collections.Generic;
using BrataDor.Utils;
using SolvaVo.FreeBlades;
using SolvaVo.Networking;
using SolvaVo.Networking.Internal;
using UnityEngine;
using UnityEngine.InputSystem;
using Xunit;

public abstract class FlowTest : EngineTest
{
    protected readonly List<string> Exceptions = new List<string>();
    readonly List<Gamepad> pads = new List<Gamepad>();

    protected FlowTest()
    {
        Application.logMessageReceived += OnLog;
        ZalteVioInstance.Init();
        ZalteVio.DeleteAllFromAllTypes();
    }

    void OnLog(string text, string stack, LogType type)
    {
        if (type == LogType.Exception)
        {
            Exceptions.Add(text);
        }
    }

    protected Gamepad Pad()
    {
        Gamepad pad = FlowScene.PlugPad();
        pads.Add(pad);
        return pad;
    }

    public override void Dispose()
    {
        Application.logMessageReceived -= OnLog;
        foreach (Gamepad pad in pads)
        {
            InputSystem.RemoveDevice(pad);
        }
        base.Dispose();
    }
}

public class FlowTests : FlowTest
{
    [Fact]
    public void MenuShellShowsTheTitleScreenAndSelectsTheSteamOnlineManager()
    {
        FlowScene.WithoutSteam();
        FlowScene.Input();
        FlowScene.PartyManager();
        FlowScene.Sounds();
        FlowScene.Levels();
        GameObject startMenu = FlowScene.StartMenuPrefab();
        MainMenuCanvas canvas = FlowScene.MenuCanvas(new Dictionary<string, GameObject> { { "startMenuAsset_", startMenu } });

        EngineLoop.Run(3);
        System.Console.WriteLine("DBG menus=" + MainMenuCanvas.MenuCount() + " quit=" + EngineLoop.QuitRequested + " inst=" + (MainMenuCanvas.Instance != null) + " start=" + (canvas != null));

        Assert.IsType<StartMenu>(MainMenuCanvas.ActiveMenu);
        Assert.True(MainMenuCanvas.ActiveMenu.gameObject.activeInHierarchy);
        Assert.IsType<SteamOnlineNetworkManager>(OnlineNetworkManager.Instance);
        Assert.Empty(Exceptions);
    }
}
