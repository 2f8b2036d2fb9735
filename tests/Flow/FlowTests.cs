using System;
using System.Collections.Generic;
using System.Linq;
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
        // The pad layer keeps devices in statics until a frame sees them go.
        EngineLoop.RunUntil(() => BrataDor.InputControl.InputManager.ActiveDevice == BrataDor.InputControl.InputDevice.Null, 120);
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

        Assert.IsType<StartMenu>(MainMenuCanvas.ActiveMenu);
        Assert.True(MainMenuCanvas.ActiveMenu.gameObject.activeInHierarchy);
        Assert.IsType<SteamOnlineNetworkManager>(OnlineNetworkManager.Instance);
        Assert.Empty(Exceptions);
    }

    [Fact]
    public void TitleScreenStartPressOnAPadCreatesTheLocalPartyAndGoesToTheMap()
    {
        UnityEngine.InputSystem.Gamepad pad = Pad();
        Party party = MenuScene();
        EngineLoop.Run(5);
        Assert.IsType<StartMenu>(MainMenuCanvas.ActiveMenu);
        Assert.Equal(0, party.GetLocalPlayerCount());

        FlowScene.Press(pad, p => p.buttonSouth);
        Assert.Equal(1, party.GetLocalPlayerCount());
        Assert.True(party.members[0].IsControllerTypeLocal());
        EngineLoop.RunUntil(() => MainMenuCanvas.ActiveMenu is MatchMenu, 200);

        Assert.Equal(1, MainMenuCanvas.MenuCount());
        Assert.Empty(Exceptions);
    }

    // The menu scene with its menu prefabs, the title screen up.
    protected Party MenuScene()
    {
        FlowScene.WithoutSteam();
        FlowScene.Input();
        Party party = FlowScene.PartyManager();
        FlowScene.Sounds();
        FlowScene.Levels();
        FlowScene.MenuCanvas(new Dictionary<string, GameObject>
        {
            { "startMenuAsset_", FlowScene.StartMenuPrefab() },
            { "matchMenuAsset_", FlowScene.MatchMenuPrefab(FlowScene.MissionDescriptionPrefab()) },
            { "matchLobbyMenuAsset_", FlowScene.LobbyPrefab() },
        });
        return party;
    }

    // From the title screen to the map with a start press.
    protected MatchMenu Map(UnityEngine.InputSystem.Gamepad pad)
    {
        EngineLoop.Run(5);
        FlowScene.Press(pad, p => p.buttonSouth);
        EngineLoop.RunUntil(() => MainMenuCanvas.ActiveMenu is MatchMenu && MainMenuCanvas.AllowMenuInput, 200);
        MatchMenu map = MatchMenu.Instance;
        // The level buttons call the map as the prefab's click events do.
        foreach (MapCategory.MapCategoryPage page in map.MapCategoryUi.Pages)
        {
            page.Buttons.OnClick.AddListener(map.SelectMapLocation);
        }
        return map;
    }

    [Fact]
    public void MapShowsUnlockedLevelsAndOpensTheMissionBriefingOfTheSelectedOne()
    {
        UnityEngine.InputSystem.Gamepad pad = Pad();
        MenuScene();
        StoryData.UnlockLevel("Chapter1Level1", true);
        MatchMenu map = Map(pad);

        MapLevel[] story = map.MapCategoryUi.StoryButtons.Buttons.Select(b => b.GetComponent<MapLevel>()).ToArray();
        Assert.Equal(new[] { true, true, false }, story.Take(3).Select(l => l.IsActive));
        Assert.Equal(new[] { true, true, false }, story.Take(3).Select(l => l.gameObject.activeSelf));

        FlowScene.Press(pad, p => p.buttonSouth);
        EngineLoop.Run(2);

        MissionDescription mission = Assert.IsType<MissionDescription>(MainMenuCanvas.ActiveMenu);
        Assert.Equal("Chapter0Level1", map.Buttons.CurrentButton.GetComponent<MapLevel>().LevelKey);
        Assert.True(mission.buttonPlay.activeSelf);
        Assert.False(mission.buttonContinue.activeSelf);
        Assert.True(mission.Difficulty.activeSelf);
        Assert.Empty(Exceptions);
    }

    [Fact]
    public void LobbyTakesASecondPadAndEachPlayerPicksADifferentHero()
    {
        UnityEngine.InputSystem.Gamepad pad = Pad(), pad2 = Pad();
        Party party = MenuScene();
        MatchMenu map = Map(pad);
        FlowScene.Press(pad2, p => p.startButton);
        Assert.Equal(2, party.GetLocalPlayerCount());

        FlowScene.Press(pad, p => p.buttonSouth);
        EngineLoop.Run(2);
        FlowScene.Press(pad, p => p.buttonSouth);
        EngineLoop.RunUntil(() => MainMenuCanvas.ActiveMenu is MatchLobbyMenu && MainMenuCanvas.AllowMenuInput, 200);
        MatchLobbyMenu lobby = MatchLobbyMenu.Instance;
        Assert.Equal(new[] { GamePlayer.PlayerName.Tetsuo, GamePlayer.PlayerName.Aiko }, new[] { party.members[0].playerName, party.members[1].playerName });

        FlowScene.Press(pad, p => p.dpad.left);
        FlowScene.Press(pad, p => p.buttonSouth);
        Assert.Equal(GamePlayer.PlayerName.Wilhelm, party.members[0].playerName);
        Assert.True(lobby.networkMatchLobbyMenu.IsPartyPlayerSelected(0));
        Assert.True(lobby.Fields[(int)GamePlayer.PlayerName.Wilhelm].isSelected);
        Assert.False(lobby.Timer.activeSelf);

        // The second player cannot take the hero already picked.
        FlowScene.Press(pad2, p => p.dpad.right);
        EngineLoop.Run(40);
        FlowScene.Press(pad2, p => p.dpad.right);
        FlowScene.Press(pad2, p => p.buttonSouth);
        Assert.Equal(GamePlayer.PlayerName.Wilhelm, party.members[1].playerName);
        Assert.False(lobby.networkMatchLobbyMenu.IsPartyPlayerSelected(1));

        EngineLoop.Run(40);
        FlowScene.Press(pad2, p => p.dpad.right);
        FlowScene.Press(pad2, p => p.buttonSouth);
        Assert.Equal(GamePlayer.PlayerName.Tetsuo, party.members[1].playerName);
        Assert.True(lobby.networkMatchLobbyMenu.IsPartyPlayerSelected(1));
        EngineLoop.Run(2);
        Assert.True(lobby.Timer.activeSelf);
        Assert.Empty(Exceptions);
    }
}
