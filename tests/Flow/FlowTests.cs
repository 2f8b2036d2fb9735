using System.Collections.Generic;
using System.Linq;
using SolvaVo.FreeBlades;
using SolvaVo.Networking;
using SolvaVo.Networking.Internal;
using UnityEngine;
using Xunit;

/// <summary>
/// Each test drives the flow through the FlowTest helpers, and every RunUntil is asserted true, so
/// a condition not met within its count fails the test.
/// </summary>
public class FlowTests : FlowTest
{
    [Fact]
    public void MenuShellShowsTheTitleScreenAndSelectsTheSteamOnlineManager()
    {
        MenuScene();

        Run(3);

        Assert.True(EngineLoop.QuitRequested);
        Assert.IsType<StartMenu>(MainMenuCanvas.ActiveMenu);
        Assert.True(MainMenuCanvas.ActiveMenu.gameObject.activeInHierarchy);
        Assert.IsType<SteamOnlineNetworkManager>(OnlineNetworkManager.Instance);
    }

    [Fact]
    public void TitleScreenStartPressOnAPadCreatesTheLocalPartyAndGoesToTheMap()
    {
        UnityEngine.InputSystem.Gamepad pad = Pad();
        Party party = MenuScene();
        Run(5);
        StartMenu title = Assert.IsType<StartMenu>(MainMenuCanvas.ActiveMenu);
        Assert.Equal("v" + MassPack.BundleVersion(), title.VersionNumber.text);
        // No local player exists on the title screen; the start press itself adds the first member
        // as a local controller.
        Assert.Equal(0, party.GetLocalPlayerCount());

        FlowScene.Press(pad, p => p.buttonSouth);
        Assert.Equal(1, party.GetLocalPlayerCount());
        Assert.True(party.members[0].IsControllerTypeLocal());
        // The map opens some frames after the press, so it is polled with a limit of 200 rather
        // than checked at once.
        Assert.True(RunUntil(() => MainMenuCanvas.ActiveMenu is MatchMenu, 200));

        // Once the map is up, exactly one menu is counted, so the title screen is not kept beneath
        // it.
        Assert.Equal(1, MainMenuCanvas.MenuCount());
    }

    [Fact]
    public void MapShowsUnlockedLevelsAndOpensTheMissionBriefingOfTheSelectedOne()
    {
        UnityEngine.InputSystem.Gamepad pad = Pad();
        MenuScene();
        // Chapter0Level1 is already open; unlocking Chapter1Level1 makes the second story button
        // active, while the third stays inactive and hidden.
        StoryData.UnlockLevel("Chapter1Level1", true);
        MatchMenu map = Map(pad);

        MapLevel[] story = map.MapCategoryUi.StoryButtons.Buttons.Select(b => b.GetComponent<MapLevel>()).ToArray();
        Assert.Equal(new[] { true, true, false }, story.Take(3).Select(l => l.IsActive));
        Assert.Equal(new[] { true, true, false }, story.Take(3).Select(l => l.gameObject.activeSelf));

        // The press confirms the button selected by default, which is Chapter0Level1.
        FlowScene.Press(pad, p => p.buttonSouth);
        Run(2);

        MissionDescription mission = Assert.IsType<MissionDescription>(MainMenuCanvas.ActiveMenu);
        Assert.Equal("Chapter0Level1", map.Buttons.CurrentButton.GetComponent<MapLevel>().LevelKey);
        // A level that was never entered offers Play and a difficulty choice but no Continue.
        Assert.True(mission.buttonPlay.activeSelf);
        Assert.False(mission.buttonContinue.activeSelf);
        Assert.True(mission.Difficulty.activeSelf);
    }

    [Fact]
    public void LobbyTakesASecondPadAndEachPlayerPicksADifferentHero()
    {
        UnityEngine.InputSystem.Gamepad pad = Pad(), pad2 = Pad();
        Party party = MenuScene();
        MatchMenu map = Map(pad);
        // A start press on a second pad while the map is open joins it as the second local player.
        FlowScene.Press(pad2, p => p.startButton);
        Assert.Equal(2, party.GetLocalPlayerCount());

        MatchLobbyMenu lobby = Lobby(pad);
        // Without any input the first member is Tetsuo and the second is Aiko.
        Assert.Equal(new[] { GamePlayer.PlayerName.Tetsuo, GamePlayer.PlayerName.Aiko }, new[] { party.members[0].playerName, party.members[1].playerName });

        FlowScene.Press(pad, p => p.dpad.left);
        FlowScene.Press(pad, p => p.buttonSouth);
        Assert.Equal(GamePlayer.PlayerName.Wilhelm, party.members[0].playerName);
        Assert.True(lobby.networkMatchLobbyMenu.IsPartyPlayerSelected(0));
        Assert.True(lobby.Fields[(int)GamePlayer.PlayerName.Wilhelm].isSelected);
        // The lobby timer stays off while a player has not confirmed a hero.
        Assert.False(lobby.Timer.activeSelf);

        // The second player cannot take the hero already picked.
        FlowScene.Press(pad2, p => p.dpad.right);
        // Moves on the second pad are spaced 40 frames apart; this second right press lands on
        // Wilhelm, which is taken.
        Run(40);
        FlowScene.Press(pad2, p => p.dpad.right);
        FlowScene.Press(pad2, p => p.buttonSouth);
        Assert.Equal(GamePlayer.PlayerName.Wilhelm, party.members[1].playerName);
        // Confirming a hero another player holds leaves the player unselected.
        Assert.False(lobby.networkMatchLobbyMenu.IsPartyPlayerSelected(1));

        Run(40);
        FlowScene.Press(pad2, p => p.dpad.right);
        FlowScene.Press(pad2, p => p.buttonSouth);
        Assert.Equal(GamePlayer.PlayerName.Tetsuo, party.members[1].playerName);
        Assert.True(lobby.networkMatchLobbyMenu.IsPartyPlayerSelected(1));
        // The timer appears two frames after both players have confirmed.
        Run(2);
        Assert.True(lobby.Timer.activeSelf);
    }

    [Fact]
    public void StartingAStoryLevelLoadsTheCoreGameplaySceneAndTheLevelScenesOnTop()
    {
        PlayFirstLevel(Pad());

        // Core loads first and stays the active scene; the level's Area and Gameplay scenes are
        // added on top in that order.
        Assert.Equal(new[] { FlowScene.Core, "Chapter0Level1_Area", "Chapter0Level1_Gameplay" }, LoadedScenes());
        Assert.Equal(FlowScene.Core, UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
        Assert.Same(GameConfigManager.GetLevelFlowConfig("Chapter0Level1"), LevelFlowConfig.current);
        Assert.IsType<GameHudMenu>(MainMenuCanvas.ActiveMenu);
        Assert.True(MainMenuCanvas.IsGameInput());
        Assert.Null(MatchMenu.Instance);
        // Starting the level marks it as entered in the story data.
        Assert.True(StoryData.IsLevelEntered("Chapter0Level1"));
    }

    [Fact]
    public void RestartRunsTheGameFlowAgainAndExitGoesBackToTheMapWithoutTheLevelsGameplayScene()
    {
        PlayFirstLevel(Pad());
        List<bool> loads = new List<bool>();
        System.Action<bool> onLoad = loads.Add;
        // The load callback lives only for this test and is removed in finally, so a failed assert
        // cannot leave it registered for later tests.
        GameFlowFsm.RegisterActionLoadGame(onLoad);
        // The handle is taken now to prove that the restart reloads the gameplay scene instead of
        // keeping it.
        int gameplayScene = UnityEngine.SceneManagement.SceneManager.GetSceneByName("Chapter0Level1_Gameplay").handle;
        try
        {
            MainMenuCanvas.StartLoadingMenuRestartLevelFromGameplay(MainMenuCanvas.ActiveMenu);
            Assert.True(RunUntil(() => loads.Count > 0 && Playing(), 600));
            // A restart fires the load action exactly once, with true.
            Assert.Equal(new[] { true }, loads);
            Assert.Equal(new[] { FlowScene.Core, "Chapter0Level1_Area", "Chapter0Level1_Gameplay" }, LoadedScenes());
            // The level's gameplay scene comes back fresh; its art scene stays.
            Assert.NotEqual(gameplayScene, UnityEngine.SceneManagement.SceneManager.GetSceneByName("Chapter0Level1_Gameplay").handle);

            MainMenuCanvas.StartLoadingMenuExitFromGameplayToMenu(MainMenuCanvas.ActiveMenu);
            Assert.True(RunUntil(() => MainMenuCanvas.ActiveMenu is MatchMenu && MainMenuCanvas.AllowMenuInput, 600));
        }
        finally
        {
            GameFlowFsm.UnregisterActionLoadGame(onLoad);
        }
        // Exit unloads only the Gameplay scene; Core and the level's Area scene stay loaded.
        Assert.Equal(new[] { FlowScene.Core, "Chapter0Level1_Area" }, LoadedScenes());
        Assert.Equal(GameFlowFsm.FSM_STATE_MENU, GameFlowFsm.Instance.Fsm.ActiveStateName);
        Assert.False(MainMenuCanvas.IsGameInput());
    }

    [Fact]
    public void FinishingAStoryLevelRecordsItOnItsDifficultyAndNextLevelUnlocksAndLoadsTheFollowingOne()
    {
        UnityEngine.InputSystem.Gamepad pad = Pad();
        PlayFirstLevel(pad);
        // The difficulty is set before the summary, so completion is recorded under Hard and not
        // under Normal.
        StoryData.SetStoryLevelDiffculty(StoryData.LevelDifficultyHard);

        GameHudMenu.StartGameSummaryMenu();
        Assert.True(RunUntil(() => MainMenuCanvas.ActiveMenu is ScoreMenu && MainMenuCanvas.AllowMenuInput, 120));
        StoryData.LevelDataSave save = StoryData.GetLevelDataSave("Chapter0Level1");
        Assert.True(save.difficultySave[StoryData.LevelDifficultyHard].completed);
        Assert.False(save.difficultySave[StoryData.LevelDifficultyNormal].completed);
        // Reaching the summary does not unlock the next level; NextLevel does.
        Assert.False(StoryData.IsLevelUnlocked("Chapter1Level1"));

        ((ScoreMenu)MainMenuCanvas.ActiveMenu).NextLevel();
        Assert.True(RunUntil(() => Playing() && LoadedScenes().Contains("Chapter1Level1_Gameplay"), 600));

        Assert.True(StoryData.IsLevelUnlocked("Chapter1Level1"));
        Assert.Equal("Chapter1Level1", StoryData.GetStoryLevel());
        Assert.Equal(new[] { FlowScene.Core, "Chapter1Level1_Area", "Chapter1Level1_Gameplay" }, LoadedScenes());
        // The chosen difficulty carries over to the next level.
        Assert.Equal(StoryData.LevelDifficultyHard, StoryData.GetLevelDiffculty());
    }

    [Fact]
    public void AChallengeEndsWhenItsArenaTimerRunsOutAndItsSummaryMastersIt()
    {
        UnityEngine.InputSystem.Gamepad pad = Pad();
        MenuScene();
        FlowScene.Network();
        MatchMenu map = Map(pad);
        // The mode and the extra level are set before StartMatchLevel, which then loads Challenge1
        // and not a story level.
        GameConfig.SetActiveGameMode(GameMode.Challenge);
        StoryData.SetStoryExtraLevel("Challenge1", true);

        map.StartMatchLevel();
        // The arena objective exists only once the level is loaded, so it is polled for before the
        // cast.
        Assert.True(RunUntil(() => ObjectiveManager.GetObjectiveWithId(FlowScene.Arena) != null, 600));
        ObjectiveFloatCounter timer = (ObjectiveFloatCounter)ObjectiveManager.GetObjectiveWithId(FlowScene.Arena);
        Assert.True(RunUntil(() => timer.IsRunning(), 600));
        Run(60);
        // After 60 frames of running, the counter is near 1, and the challenge is not mastered
        // mid-run.
        Assert.InRange(timer.GetCounter(), 0.9f, 1.1f);
        Assert.False(StoryData.GetChallengeDataSave("Challenge1").mastered);

        Assert.True(RunUntil(() => MainMenuCanvas.ActiveMenu is StoryExtraSummaryMenu, 600));
        // The run ends with the counter at 3 and the objective in SUCCESS; only then is the
        // challenge completed, mastered and counted.
        Assert.Equal(ObjectiveBase.State.SUCCESS, timer.GetState());
        Assert.Equal(3f, timer.GetCounter());
        Assert.Equal(new[] { FlowScene.Core, "Challenge1_Area", "Challenge1_Gameplay" }, LoadedScenes());
        Assert.Equal(LevelFlowConfig.ConfigType.Challenge, LevelFlowConfig.GetConfigType());
        StoryData.ChallengeDataSave save = StoryData.GetChallengeDataSave("Challenge1");
        Assert.True(save.completed && save.mastered && save.IsUnlocked());
        Assert.Equal(1, StoryData.GetMasteredCountCurrent());
    }
}
