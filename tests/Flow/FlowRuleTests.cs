/*
 * Exercises game rules for story progress, skins, menu stacking, scene loading, level start,
 * party, lobby and map menus, each class building the scenes it needs through FlowScene and the
 * FlowTest base. Story tests record completions with a score, damage and time, then read back what
 * StoryData keeps. The other classes drive the game with gamepad presses and frame runs. They wait
 * through RunUntil with a frame cap for menus or FSM states, then check loaded scenes, the active
 * menu and the party.
 */
using System.Collections.Generic;
using System.Linq;
using HutongGames.PlayMaker;
using HutongGames.PlayMaker.Actions;
using SolvaVo.FreeBlades;
using SolvaVo.Networking;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class StoryProgressRuleTests : FlowTest
{
    /// <summary>
    /// The story config of Chapter1Level1, fetched once the level configs are loaded and shared by
    /// every test here.
    /// </summary>
    readonly StoryModeConfig.StoryLevelConfig level;

    public StoryProgressRuleTests()
    {
        FlowScene.Levels();
        level = GameConfigManager.GetStoryLevelConfig("Chapter1Level1");
    }

    /// <summary>
    /// Records one completion of that level with the given score, damage taken and time, on the
    /// difficulty currently stored.
    /// </summary>
    StoryData.LevelCompletedResult Complete(int score, int damage, int time)
    {
        return StoryData.SetStoryLevelCompleted(score, damage, time, level, level.levelScoreboardConfig);
    }

    [Fact]
    public void AScoredLevelIsMasteredOnceScoreDamageAndTimeHaveAllMetTheirThresholdsOnThatDifficulty()
    {
        StoryData.SetStoryLevelDiffculty(StoryData.LevelDifficultyNormal);
        StoryData.LevelCompletedResult first = Complete(900, 50, 500);
        // The first run completes Normal for the first time. A score of 900 misses its threshold
        // while 50 damage and 500 time meet theirs, so the level is not mastered yet.
        Assert.True(first.completed.newMastered);
        Assert.False(first.groupScore.isMastered);
        Assert.True(first.damageTaken.isMastered && first.time.isMastered);
        Assert.False(first.mastered.isMastered);

        // The second run meets the score with 1200 but misses on damage and time. Those were met
        // before, so mastery arrives now, and the best damage stays 50.
        StoryData.LevelCompletedResult second = Complete(1200, 150, 700);
        Assert.True(second.groupScore.newBest && second.groupScore.newMastered);
        Assert.Equal(50, second.damageTaken.bestValue);
        Assert.True(second.mastered.newMastered);

        // A poor run sets no new best and leaves mastery in place.
        StoryData.LevelCompletedResult third = Complete(100, 999, 9999);
        Assert.False(third.groupScore.newBest || third.mastered.newMastered);
        Assert.True(third.mastered.isMastered);

        StoryData.LevelDataSave save = StoryData.GetLevelDataSave("Chapter1Level1");
        StoryData.LevelDataSave.DifficultySave normal = save.difficultySave[StoryData.LevelDifficultyNormal];
        // The save keeps the best of each measure from different runs: the highest score and the
        // lowest damage and time.
        Assert.Equal(new[] { 1200, 50, 500 }, new[] { normal.groupScore, normal.damageTaken, normal.time });
        Assert.False(save.difficultySave[StoryData.LevelDifficultyHard].completed);
        Assert.Equal(1, StoryData.GetMasteredCountCurrent());
    }

    [Fact]
    public void AnUnscoredLevelCountsItsCompletionAsMasteryOnceInTheFirstSlot()
    {
        // With scoring turned off, a completion counts as mastery.
        level.levelScoreboardConfig.disableScore = true;
        StoryData.SetStoryLevelDiffculty(StoryData.LevelDifficultyHard);
        Complete(0, 0, 0);
        Complete(0, 0, 0);

        StoryData.LevelDataSave save = StoryData.GetLevelDataSave("Chapter1Level1");
        // Although Hard was chosen, the completion lands in slot 0 and Hard stays empty; two
        // completions still count as one mastery.
        Assert.True(save.difficultySave[0].completed && save.difficultySave[0].mastered);
        Assert.False(save.difficultySave[StoryData.LevelDifficultyHard].completed);
        Assert.Equal(1, StoryData.GetMasteredCountCurrent());
    }

    [Fact]
    public void ProgressComesBackFromTheSaveAfterAReload()
    {
        StoryData.SetStoryLevelDiffculty(StoryData.LevelDifficultyHard);
        StoryData.UnlockLevel("Chapter1Level1", true);
        Complete(1200, 10, 100);
        StoryData.MasterChallenge("Challenge1");
        Assert.Equal(2, StoryData.GetMasteredCountCurrent());

        // Reload reads everything back from the save, so the checks below hit stored state: the
        // unlock, Hard mastery with 1200, the challenge, the count of two and the chosen
        // difficulty.
        StoryData.ReloadSaveData();

        Assert.True(StoryData.IsLevelUnlocked("Chapter1Level1"));
        StoryData.LevelDataSave.DifficultySave hard = StoryData.GetLevelDataSave("Chapter1Level1").difficultySave[StoryData.LevelDifficultyHard];
        Assert.True(hard.mastered);
        Assert.Equal(1200, hard.groupScore);
        Assert.True(StoryData.GetChallengeDataSave("Challenge1").mastered);
        Assert.Equal(2, StoryData.GetMasteredCountCurrent());
        Assert.Equal(StoryData.LevelDifficultyHard, StoryData.GetStoryLevelDiffculty());
    }

    [Fact]
    public void TheNextLevelUnlocksOnlyFromAnUnlockedLevelAndNotPastTheLast()
    {
        Assert.True(StoryData.IsLevelUnlocked("Chapter0Level1"));
        StoryData.SetStoryLevel("Chapter1Level1");
        // Chapter1Level1 is still locked, so unlocking from it fails and Chapter1Level2 stays
        // locked.
        Assert.False(StoryData.UnlockNextLevel());
        Assert.False(StoryData.IsLevelUnlocked("Chapter1Level2"));

        StoryData.SetStoryLevel("Chapter0Level1");
        Assert.True(StoryData.UnlockNextLevel());
        Assert.True(StoryData.IsLevelUnlocked("Chapter1Level1"));

        StoryData.UnlockLevel("Chapter1Level2", true);
        StoryData.SetStoryLevel("Chapter1Level2");
        // Chapter1Level2 has no next level config, so there is nothing to unlock even though it is
        // unlocked itself.
        Assert.Null(StoryData.GetNextLevelConfig());
        Assert.False(StoryData.UnlockNextLevel());
    }

    [Fact]
    public void OnlyStoryLevelsPlayOnTheChosenDifficultyAndAnOutOfRangeOneBecomesNormal()
    {
        // 7 lies outside the difficulty range and is stored as Normal.
        StoryData.SetStoryLevelDiffculty(7);
        Assert.Equal(StoryData.LevelDifficultyNormal, StoryData.GetStoryLevelDiffculty());

        StoryData.SetStoryLevelDiffculty(StoryData.LevelDifficultyVeryHard);
        // The stored difficulty stays Very Hard, but a challenge flow plays on Normal while a
        // story flow uses the stored value.
        GameConfigManager.LoadLevelFlowConfig("Challenge1");
        Assert.Equal(StoryData.LevelDifficultyNormal, StoryData.GetLevelDiffculty());
        GameConfigManager.LoadLevelFlowConfig("Chapter1Level1");
        Assert.Equal(StoryData.LevelDifficultyVeryHard, StoryData.GetLevelDiffculty());
        // The leaderboard id joins the level key and the difficulty number, which is 3 for Very
        // Hard here.
        Assert.Equal("Chapter1Level1_3", StoryData.GetStoryLeaderboardId(level, StoryData.GetLevelDiffculty()));
    }
}

public class SkinRuleTests : FlowTest
{
    public SkinRuleTests()
    {
        FlowScene.PartyManager();
        FlowScene.Levels();
    }

    /// <summary>
    /// The skin configuration held by the game config manager.
    /// </summary>
    static GameSkinConfig Skins
    {
        get { return GameConfigManager.Instance.gameSkinConfig; }
    }

    [Fact]
    public void ASkinUnlocksWhenEnoughLevelsAreMasteredAndIsAnnouncedOnce()
    {
        // Tutorial skins are turned off first, so only level progress decides the unlock here.
        GameConfig.SetTutorialSkins(false);
        GameSkinConfig.SkinConfig tetsuo = GameConfigManager.GetSkinConfig(GamePlayer.PlayerName.Tetsuo);
        StoryData.MasterChallenge("Challenge1");
        // A mastered challenge alone neither unlocks Tetsuo's skin 1 nor queues anything.
        Assert.False(tetsuo.IsUnlocked(1));
        Assert.Empty(StoryData.GetUnlockElementsQueue());

        StoryModeConfig.StoryLevelConfig level = GameConfigManager.GetStoryLevelConfig("Chapter0Level1");
        // Completing the tutorial level with 5000 unlocks Tetsuo's skin 1 and queues four skin
        // announcements in the order checked below.
        StoryData.SetStoryLevelCompleted(5000, 0, 0, level, level.levelScoreboardConfig);

        Assert.True(tetsuo.IsUnlocked(1));
        Queue<StoryData.UnlockedElement> unlocks = StoryData.GetUnlockElementsQueue();
        Assert.Equal(new[] { StoryData.UnlockedElementType.SkinTetsuo, StoryData.UnlockedElementType.SkinAiko, StoryData.UnlockedElementType.SkinBichiko, StoryData.UnlockedElementType.SkinWilhelm },
            unlocks.Select(u => u.type));
        // The returned queue is the stored one, so clearing it empties what StoryData will
        // announce.
        unlocks.Clear();
        Assert.Empty(StoryData.GetUnlockElementsQueue());
    }

    [Fact]
    public void TutorialLevelsLockTwoHeroesFirstSkinAndAnyOtherLevelEndsTheTutorialSkins()
    {
        StoryData.SetStoryLevel("Chapter0Level1");
        // On the tutorial level, RefreshSkins locks Bichiko's skin 0, keeps Tetsuo's unlocked and
        // puts Wilhelm on skin 1 in the local party.
        Skins.RefreshSkins();
        Assert.False(GameConfigManager.GetSkinConfig(GamePlayer.PlayerName.Bichiko).IsUnlocked(0));
        Assert.True(GameConfigManager.GetSkinConfig(GamePlayer.PlayerName.Tetsuo).IsUnlocked(0));
        Assert.Equal(1, MassPartyManager.GetLocalParty().GetSkinId(GamePlayer.PlayerName.Wilhelm));

        // A non-tutorial level turns tutorial skins off, unlocks Bichiko's skin 0 and moves
        // Wilhelm back to skin 0.
        StoryData.SetStoryLevel("Chapter2Level1");
        Skins.RefreshSkins();
        Assert.False(GameConfig.IsTutorialSkins());
        Assert.True(GameConfigManager.GetSkinConfig(GamePlayer.PlayerName.Bichiko).IsUnlocked(0));
        Assert.Equal(0, MassPartyManager.GetLocalParty().GetSkinId(GamePlayer.PlayerName.Wilhelm));
    }
}

public class MenuShellRuleTests : FlowTest
{
    [Fact]
    public void MenusStackByLayerOrderAndTheHighestLastShownIsOnTop()
    {
        // The canvas gets no named menus; the two prefabs differ only in their order in layer.
        MainMenuCanvas canvas = FlowScene.MenuCanvas(new Dictionary<string, GameObject>());
        GameObject high = FlowScene.Prefab<StandardMenuView>("High", m => m.orderInLayer = 5);
        GameObject low = FlowScene.Prefab<StandardMenuView>("Low", m => m.orderInLayer = 1);
        // Shows the order-5 menu, then the order-1 menu, then the order-5 menu a second time.
        CustomMenu first = MainMenuCanvas.ShowMenu(high);
        CustomMenu below = MainMenuCanvas.ShowMenu(low);
        CustomMenu second = MainMenuCanvas.ShowMenu(high);

        Assert.Same(second, MainMenuCanvas.ActiveMenu);
        // Slots sort by order in layer, and the later of two equal orders goes above the earlier.
        // The slots therefore hold low, first high and second high, and the fourth slot stays
        // inactive.
        Assert.Equal(new[] { below, first, second }, new[] { 0, 1, 2 }.Select(i => canvas.menuCanvas[i].GetComponentInChildren<CustomMenu>()));
        Assert.False(canvas.menuCanvas[3].gameObject.activeSelf);

        // Hiding the top menu makes the earlier order-5 menu active and leaves two menus.
        MainMenuCanvas.HideMenu(second);
        Assert.Same(first, MainMenuCanvas.ActiveMenu);
        Assert.Equal(2, MainMenuCanvas.MenuCount());
    }

    [Fact]
    public void LeavingALevelDropsItsGameplayScenesAndTheMenuSceneButKeepsTheCore()
    {
        foreach (string scene in new[] { FlowScene.Core, "Forest_Gameplay", "Forest_Art", MainMenuCanvas.MAIN_MENU_SCENE_NAME })
        {
            SceneManager.LoadScene(scene, LoadSceneMode.Additive);
        }
        EngineLoop.Frame();
        // Scene 0 is the test's own starting scene and is filtered out. Of the four scenes loaded,
        // the list holds the core and art scenes but neither the gameplay scene nor the main menu
        // scene.
        Assert.Equal(new[] { FlowScene.Core, "Forest_Art" }, MainMenuCanvas.AllGameLevelsExceptGameplay.Where(s => s != SceneManager.GetSceneAt(0).name));
    }

    [Fact]
    public void InArcadeModeLeavingALevelGoesToTheTitleScreenInANewMenuScene()
    {
        // A level is started with one pad, then arcade mode is switched on before leaving.
        PlayFirstLevel(Pad());
        GameConfig.SetArcadeMode(true);

        MainMenuCanvas.StartLoadingMenuExitFromGameplayToMenu(MainMenuCanvas.ActiveMenu);
        // Waits up to 600 frames for the start menu to show and accept input.
        Assert.True(RunUntil(() => MainMenuCanvas.ActiveMenu is StartMenu && MainMenuCanvas.AllowMenuInput, 600));

        // Only the main menu scene stays loaded, the game flow FSM is gone and the local party has
        // no players.
        Assert.Equal(new[] { MainMenuCanvas.MAIN_MENU_SCENE_NAME }, LoadedScenes());
        Assert.Null(GameFlowFsm.Instance);
        Assert.Equal(0, MassPartyManager.GetLocalParty().GetLocalPlayerCount());
    }
}

public class LevelStartRuleTests : FlowTest
{
    /// <summary>
    /// True once a game flow FSM exists and has reached its Play state.
    /// </summary>
    static bool InLevel()
    {
        return GameFlowFsm.Instance != null && GameFlowFsm.Instance.Fsm.ActiveStateName == "Play";
    }

    [Fact]
    public void AStartIsRefusedWhileTheCoreSceneLoadsAndOnceLoadedAStartRunsTheGameFlowAgain()
    {
        MenuScene();
        FlowScene.Network();
        Map(Pad());
        GameConfig.SetActiveGameMode(GameMode.Story);
        StoryData.SetStoryLevel("Chapter0Level1");
        List<bool> loads = new List<bool>();
        System.Action<bool> onLoad = loads.Add;
        int succeeded = 0;
        // The first start is accepted. A second start while the first is still loading is refused
        // and its success callback never runs, so succeeded reaches exactly 1.
        Assert.True(MassNetworkManager.StartOfflineGameLevel(false, () => succeeded++, e => { }));
        Assert.False(MassNetworkManager.StartOfflineGameLevel(false, () => succeeded++, e => { }));
        Assert.True(RunUntil(() => succeeded == 1 && InLevel(), 600));
        // The load callback is registered only around the two restarts and removed in finally, so
        // it cannot outlive this test even when an assertion fails; it records each start's flag,
        // true then false.
        GameFlowFsm.RegisterActionLoadGame(onLoad);
        try
        {
            Assert.True(MassNetworkManager.StartOfflineGameLevel(true, () => succeeded++, e => { }));
            Assert.True(RunUntil(() => succeeded == 2 && InLevel(), 600));
            Assert.True(MassNetworkManager.StartOfflineGameLevel(false, () => succeeded++, e => { }));
            Assert.True(RunUntil(() => succeeded == 3 && InLevel(), 600));
        }
        finally
        {
            GameFlowFsm.UnregisterActionLoadGame(onLoad);
        }
        Assert.Equal(new[] { true, false }, loads);
        // After the restarts, only the core scene and the level's area and gameplay scenes are
        // loaded.
        Assert.Equal(new[] { FlowScene.Core, "Chapter0Level1_Area", "Chapter0Level1_Gameplay" }, LoadedScenes());
    }

    [Fact]
    public void AtGameOverARestartConfirmedInItsPopupPlaysTheLevelAgain()
    {
        UnityEngine.InputSystem.Gamepad pad = Pad();
        PlayFirstLevel(pad);
        GameManager.ActionGameOver();
        // Game over opens its menu within 120 frames, puts the flow FSM in its game-over state and
        // takes input away from gameplay.
        Assert.True(RunUntil(() => MainMenuCanvas.ActiveMenu is GameOverMenu && MainMenuCanvas.AllowMenuInput, 120));
        Assert.Equal(GameFlowFsm.FSM_STATE_GAME_OVER, GameFlowFsm.Instance.Fsm.ActiveStateName);
        Assert.False(MainMenuCanvas.IsGameInput());

        ((GameOverMenu)MainMenuCanvas.ActiveMenu).RestartLevel();
        // RestartLevel asks first: a frame later a popup is the active menu, and pressing south on
        // the pad confirms it.
        EngineLoop.Frame();
        Assert.IsType<PopupMenu>(MainMenuCanvas.ActiveMenu);
        FlowScene.Press(pad, p => p.buttonSouth);

        Assert.True(RunUntil(Playing, 600));
        // Once play resumes, only one menu is left open.
        Assert.Equal(1, MainMenuCanvas.MenuCount());
    }

    [Fact]
    public void ALevelsNextPartLoadsItsScenesAndUnloadsThoseItDoesNotKeep()
    {
        // Builds a two-part story flow, Part1 alone then Part2 with Part2_Gameplay, and makes it
        // the current flow.
        LevelFlowConfig flow = FlowScene.Flow(LevelFlowConfig.ConfigType.Story, "Part1");
        flow.levelConfig = flow.levelConfig.Concat(FlowScene.Flow(LevelFlowConfig.ConfigType.Story, "Part2", "Part2_Gameplay").levelConfig).ToArray();
        LevelFlowConfig.current = flow;
        // The helper's core-scene handler is taken off sceneLoaded, so loading the core scene here
        // runs without it.
        SceneManager.sceneLoaded -= FlowScene.CoreScene;
        SceneManager.LoadScene(FlowScene.Core);
        EngineLoop.Frame();
        FsmInt part = new FsmInt { Value = 0 };
        PlayMakerFSM fsm = FlowScene.Make<PlayMakerFSM>("Flow", f =>
        {
            // The action reads the part number from the shared FsmInt, unloads the scenes that
            // part does not keep and fires LOADED to reach Done.
            f.Fsm.AddState("Load", new FsmLoadLevelScenes { activeLevel = part, UnloadLevelsAfterLoad = true, FinishedEvent = FsmEvent.GetFsmEvent("LOADED") }).AddTransition("LOADED", "Done");
            f.Fsm.AddState("Done");
        });
        Assert.True(RunUntil(() => fsm.ActiveStateName == "Done", 120));
        // Part 0 loads only Part1 alongside the core.
        Assert.Equal(new[] { FlowScene.Core, "Part1" }, LoadedScenes());

        // Moving progress to part 1 and feeding that number back into the FsmInt makes the next
        // load swap Part1 for Part2 and its gameplay scene; the flow then reports Part1_Quest as
        // last finished.
        flow.ResetActiveLevelProgress(1);
        part.Value = flow.GetActiveLevelNumber();
        fsm.SetState("Load");
        Assert.True(RunUntil(() => fsm.ActiveStateName == "Done", 120));
        Assert.Equal(new[] { FlowScene.Core, "Part2", "Part2_Gameplay" }, LoadedScenes());
        Assert.Equal("Part1_Quest", flow.GetLastFinishedQuestName());
    }
}

public class PartyAndLobbyRuleTests : FlowTest
{
    [Fact]
    public void HoldingLeaveForASecondTakesAPlayerOutOfTheParty()
    {
        UnityEngine.InputSystem.Gamepad pad = Pad(), pad2 = Pad();
        // MenuScene returns the local party, and pressing start on the second pad adds a second
        // player.
        Party party = MenuScene();
        Map(pad);
        FlowScene.Press(pad2, p => p.startButton);
        Assert.Equal(2, party.GetLocalPlayerCount());

        // Holding select for 30 frames, then releasing, is not long enough to leave.
        pad2.selectButton.SetValue(1f);
        Run(30);
        pad2.selectButton.SetValue(0f);
        Run(2);
        Assert.Equal(2, party.GetLocalPlayerCount());

        // Holding for 65 frames is, leaving one player, the first pad's local member.
        pad2.selectButton.SetValue(1f);
        Run(65);
        pad2.selectButton.SetValue(0f);
        Assert.Equal(1, party.GetLocalPlayerCount());
        Assert.True(party.members[0].IsControllerTypeLocal());
    }

    [Fact]
    public void EachSubmitTakesASecondOffTheStartCountdownAndAnUnselectStopsIt()
    {
        UnityEngine.InputSystem.Gamepad pad = Pad();
        MenuScene();
        Map(pad);
        MatchLobbyMenu lobby = Lobby(pad);
        // The first submit starts the countdown at 5.
        FlowScene.Press(pad, p => p.buttonSouth);
        Assert.True(lobby.Timer.activeSelf);
        Assert.Equal("5", lobby.TimerText.text);

        // Each further submit takes one second off: 5 − 3 = 2.
        for (int i = 0; i < 3; i++)
        {
            FlowScene.Press(pad, p => p.buttonSouth);
        }
        Assert.Equal("2", lobby.TimerText.text);

        // East unselects the player and hides the timer; the next submit starts it again from 5.
        FlowScene.Press(pad, p => p.buttonEast);
        Run(1);
        Assert.False(lobby.Timer.activeSelf);
        Assert.False(lobby.networkMatchLobbyMenu.IsPartyPlayerSelected(0));
        FlowScene.Press(pad, p => p.buttonSouth);
        Run(1);
        Assert.Equal("5", lobby.TimerText.text);
    }
}

public class MapRuleTests : FlowTest
{
    [Fact]
    public void TheBriefingsDifficultyChoiceIsStoredAndShowsThatDifficultysBestScore()
    {
        UnityEngine.InputSystem.Gamepad pad = Pad();
        MenuScene();
        StoryModeConfig.StoryLevelConfig level = GameConfigManager.GetStoryLevelConfig("Chapter0Level1");
        // A Hard completion with score 1234 is recorded, then the stored difficulty goes back to
        // Normal before the map opens.
        StoryData.SetStoryLevelDiffculty(StoryData.LevelDifficultyHard);
        StoryData.SetStoryLevelCompleted(1234, 0, 0, level, level.levelScoreboardConfig);
        StoryData.SetStoryLevelDiffculty(StoryData.LevelDifficultyNormal);
        Map(pad);
        // South opens the first level's briefing on Normal, which shows no score yet but marks the
        // Hard medallion as collected.
        FlowScene.Press(pad, p => p.buttonSouth);
        Run(2);
        MissionDescription mission = Assert.IsType<MissionDescription>(MainMenuCanvas.ActiveMenu);
        Assert.Equal("0", mission.HighscoreValue.text);
        Assert.True(mission.MedalionsCollected[StoryData.LevelDifficultyHard].activeSelf);

        // The right shoulder moves the briefing to Hard, stores that choice and shows its best
        // score, 1234; the fifth high coin is lit and the fifth medium coin is not.
        FlowScene.Press(pad, p => p.rightShoulder);

        Assert.Equal(StoryData.LevelDifficultyHard, StoryData.GetStoryLevelDiffculty());
        Assert.Equal("1234", mission.HighscoreValue.text);
        Assert.True(mission.CoinsHigh[4].activeSelf);
        Assert.False(mission.CoinsMedium[4].activeSelf);
    }

    [Fact]
    public void AfterAChallengeTheMapOpensOnTheChallengePageWithThatChallengeSelected()
    {
        UnityEngine.InputSystem.Gamepad pad = Pad();
        MenuScene();
        // Story data is loaded, challenge mode chosen, Challenge1 set as the current extra level
        // and its flow loaded, matching the state after playing it.
        GameConfig.GetStoryData();
        GameConfig.SetActiveGameMode(GameMode.Challenge);
        StoryData.SetStoryExtraLevel("Challenge1", true);
        GameConfigManager.LoadLevelFlowConfig("Challenge1");
        MatchMenu map = Map(pad);

        // The map opens on category 1 with the Challenge1 button current and active.
        Assert.Equal(1, map.MapCategoryUi.BtnGrp.CurrentId);
        Assert.Equal("Challenge1", map.Buttons.CurrentButton.GetComponent<MapLevel>().LevelKey);
        Assert.True(map.IsCurrentMapLevelActive());
    }
}
