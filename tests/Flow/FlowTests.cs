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
        FlowScene.FreshStatics();
        UnityEngine.SceneManagement.SceneManager.sceneLoaded += FlowScene.CoreScene;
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
        UnityEngine.SceneManagement.SceneManager.sceneLoaded -= FlowScene.CoreScene;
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

    protected static string[] LoadedScenes()
    {
        return Enumerable.Range(0, UnityEngine.SceneManagement.SceneManager.sceneCount).Select(i => UnityEngine.SceneManagement.SceneManager.GetSceneAt(i).name).ToArray();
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
            { "gameHudMenuAsset_", FlowScene.Prefab<GameHudMenu>("GameHudMenu") },
            { "loadingMenuAsset_", FlowScene.Prefab<LoadingMenu>("LoadingMenu") },
            { "summaryMenuAsset_", FlowScene.Prefab<ScoreMenu>("ScoreMenu") },
            { "challengeSummaryMenuAsset_", FlowScene.Prefab<StoryExtraSummaryMenu>("ChallengeSummaryMenu") },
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

    static bool Playing()
    {
        return GameFlowFsm.Instance != null && GameFlowFsm.Instance.Fsm.ActiveStateName == "Play" && MainMenuCanvas.ActiveMenu is GameHudMenu && MainMenuCanvas.AllowMenuInput;
    }

    // From the map into the first story level, as the briefing of a level played straight away does.
    protected void PlayFirstLevel(UnityEngine.InputSystem.Gamepad pad)
    {
        MenuScene();
        FlowScene.Network();
        MatchMenu map = Map(pad);
        GameConfig.SetActiveGameMode(GameMode.Story);
        StoryData.SetStoryLevel("Chapter0Level1");
        map.StartMatchLevel();
        Assert.True(EngineLoop.RunUntil(Playing, 600));
    }

    [Fact]
    public void StartingAStoryLevelLoadsTheCoreGameplaySceneAndTheLevelScenesOnTop()
    {
        PlayFirstLevel(Pad());

        Assert.Equal(new[] { FlowScene.Core, "Chapter0Level1_Area", "Chapter0Level1_Gameplay" }, LoadedScenes());
        Assert.Equal(FlowScene.Core, UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
        Assert.Same(GameConfigManager.GetLevelFlowConfig("Chapter0Level1"), LevelFlowConfig.current);
        Assert.IsType<GameHudMenu>(MainMenuCanvas.ActiveMenu);
        Assert.True(MainMenuCanvas.IsGameInput());
        Assert.Null(MatchMenu.Instance);
        Assert.True(StoryData.IsLevelEntered("Chapter0Level1"));
        Assert.Empty(Exceptions);
    }

    [Fact]
    public void RestartRunsTheGameFlowAgainAndExitGoesBackToTheMapWithoutTheLevelsGameplayScene()
    {
        PlayFirstLevel(Pad());
        List<bool> loads = new List<bool>();
        System.Action<bool> onLoad = loads.Add;
        GameFlowFsm.RegisterActionLoadGame(onLoad);
        int gameplayScene = UnityEngine.SceneManagement.SceneManager.GetSceneByName("Chapter0Level1_Gameplay").handle;
        try
        {
            MainMenuCanvas.StartLoadingMenuRestartLevelFromGameplay(MainMenuCanvas.ActiveMenu);
            Assert.True(EngineLoop.RunUntil(() => loads.Count > 0 && Playing(), 600));
            Assert.Equal(new[] { true }, loads);
            Assert.Equal(new[] { FlowScene.Core, "Chapter0Level1_Area", "Chapter0Level1_Gameplay" }, LoadedScenes());
            // The level's gameplay scene comes back fresh; its art scene stays.
            Assert.NotEqual(gameplayScene, UnityEngine.SceneManagement.SceneManager.GetSceneByName("Chapter0Level1_Gameplay").handle);

            MainMenuCanvas.StartLoadingMenuExitFromGameplayToMenu(MainMenuCanvas.ActiveMenu);
            Assert.True(EngineLoop.RunUntil(() => MainMenuCanvas.ActiveMenu is MatchMenu && MainMenuCanvas.AllowMenuInput, 600));
        }
        finally
        {
            GameFlowFsm.UnregisterActionLoadGame(onLoad);
        }
        Assert.Equal(new[] { FlowScene.Core, "Chapter0Level1_Area" }, LoadedScenes());
        Assert.Equal(GameFlowFsm.FSM_STATE_MENU, GameFlowFsm.Instance.Fsm.ActiveStateName);
        Assert.False(MainMenuCanvas.IsGameInput());
        Assert.Empty(Exceptions);
    }

    [Fact]
    public void FinishingAStoryLevelRecordsItOnItsDifficultyAndNextLevelUnlocksAndLoadsTheFollowingOne()
    {
        UnityEngine.InputSystem.Gamepad pad = Pad();
        PlayFirstLevel(pad);
        StoryData.SetStoryLevelDiffculty(StoryData.LevelDifficultyHard);

        GameHudMenu.StartGameSummaryMenu();
        Assert.True(EngineLoop.RunUntil(() => MainMenuCanvas.ActiveMenu is ScoreMenu && MainMenuCanvas.AllowMenuInput, 120));
        StoryData.LevelDataSave save = StoryData.GetLevelDataSave("Chapter0Level1");
        Assert.True(save.difficultySave[StoryData.LevelDifficultyHard].completed);
        Assert.False(save.difficultySave[StoryData.LevelDifficultyNormal].completed);
        Assert.False(StoryData.IsLevelUnlocked("Chapter1Level1"));

        ((ScoreMenu)MainMenuCanvas.ActiveMenu).NextLevel();
        Assert.True(EngineLoop.RunUntil(() => Playing() && LoadedScenes().Contains("Chapter1Level1_Gameplay"), 600));

        Assert.True(StoryData.IsLevelUnlocked("Chapter1Level1"));
        Assert.Equal("Chapter1Level1", StoryData.GetStoryLevel());
        Assert.Equal(new[] { FlowScene.Core, "Chapter1Level1_Area", "Chapter1Level1_Gameplay" }, LoadedScenes());
        Assert.Equal(StoryData.LevelDifficultyHard, StoryData.GetLevelDiffculty());
        Assert.Empty(Exceptions);
    }

    [Fact]
    public void AChallengeEndsWhenItsArenaTimerRunsOutAndItsSummaryMastersIt()
    {
        UnityEngine.InputSystem.Gamepad pad = Pad();
        MenuScene();
        FlowScene.Network();
        MatchMenu map = Map(pad);
        GameConfig.SetActiveGameMode(GameMode.Challenge);
        StoryData.SetStoryExtraLevel("Challenge1", true);

        map.StartMatchLevel();
        Assert.True(EngineLoop.RunUntil(() => ObjectiveManager.GetObjectiveWithId(FlowScene.Arena) != null, 600));
        ObjectiveFloatCounter timer = (ObjectiveFloatCounter)ObjectiveManager.GetObjectiveWithId(FlowScene.Arena);
        Assert.True(EngineLoop.RunUntil(() => timer.IsRunning(), 600));
        EngineLoop.Run(60);
        Assert.InRange(timer.GetCounter(), 0.9f, 1.1f);
        Assert.False(StoryData.GetChallengeDataSave("Challenge1").mastered);

        Assert.True(EngineLoop.RunUntil(() => MainMenuCanvas.ActiveMenu is StoryExtraSummaryMenu, 600));
        Assert.Equal(ObjectiveBase.State.SUCCESS, timer.GetState());
        Assert.Equal(3f, timer.GetCounter());
        Assert.Equal(new[] { FlowScene.Core, "Challenge1_Area", "Challenge1_Gameplay" }, LoadedScenes());
        Assert.Equal(LevelFlowConfig.ConfigType.Challenge, LevelFlowConfig.GetConfigType());
        StoryData.ChallengeDataSave save = StoryData.GetChallengeDataSave("Challenge1");
        Assert.True(save.completed && save.mastered && save.IsUnlocked());
        Assert.Equal(1, StoryData.GetMasteredCountCurrent());
        Assert.Empty(Exceptions);
    }
}
