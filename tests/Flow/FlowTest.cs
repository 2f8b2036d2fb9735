using System.Collections.Generic;
using System.Linq;
using BrataDor.Utils;
using SolvaVo.FreeBlades;
using SolvaVo.Networking;
using UnityEngine;
using UnityEngine.InputSystem;
using Xunit;

public abstract class FlowTest : EngineTest
{
    protected FlowTest()
    {
        ZalteVioInstance.Init();
        UnityEngine.SceneManagement.SceneManager.sceneLoaded += FlowScene.CoreScene;
    }

    protected static Gamepad Pad()
    {
        return InputSystem.AddDevice<Gamepad>();
    }

    protected static string[] LoadedScenes()
    {
        return Enumerable.Range(0, UnityEngine.SceneManagement.SceneManager.sceneCount).Select(i => UnityEngine.SceneManagement.SceneManager.GetSceneAt(i).name).ToArray();
    }

    // The menu scene with its menu prefabs, the title screen up.
    protected Party MenuScene()
    {
        FlowScene.Input();
        Party party = FlowScene.PartyManager();
        FlowScene.Sounds();
        FlowScene.Levels();
        Assert.False(EngineLoop.QuitRequested);
        FlowScene.MenuCanvas(new Dictionary<string, GameObject>
        {
            { "startMenuAsset_", FlowScene.StartMenuPrefab() },
            { "matchMenuAsset_", FlowScene.MatchMenuPrefab(FlowScene.MissionDescriptionPrefab()) },
            { "matchLobbyMenuAsset_", FlowScene.LobbyPrefab() },
            { "gameHudMenuAsset_", FlowScene.Prefab<GameHudMenu>("GameHudMenu") },
            { "loadingMenuAsset_", FlowScene.Prefab<LoadingMenu>("LoadingMenu") },
            { "summaryMenuAsset_", FlowScene.Prefab<ScoreMenu>("ScoreMenu") },
            { "challengeSummaryMenuAsset_", FlowScene.Prefab<StoryExtraSummaryMenu>("ChallengeSummaryMenu") },
            { "gameOverMenuAsset_", FlowScene.Prefab<GameOverMenu>("GameOverMenu") },
            { "popupMenuWithTwoButtonsAsset_", FlowScene.PopupPrefab() },
        });
        // The canvas starts MassPack, and with it Steam and its licence check.
        Assert.True(EngineLoop.QuitRequested);
        return party;
    }

    // From the title screen to the map with a start press.
    protected MatchMenu Map(UnityEngine.InputSystem.Gamepad pad)
    {
        Run(5);
        FlowScene.Press(pad, p => p.buttonSouth);
        RunUntil(() => MainMenuCanvas.ActiveMenu is MatchMenu && MainMenuCanvas.AllowMenuInput, 200);
        MatchMenu map = MatchMenu.Instance;
        // The level buttons call the map as the prefab's click events do.
        foreach (MapCategory.MapCategoryPage page in map.MapCategoryUi.Pages)
        {
            page.Buttons.OnClick.AddListener(map.SelectMapLocation);
        }
        return map;
    }

    // From the map through the first story level's briefing to the hero select.
    protected MatchLobbyMenu Lobby(Gamepad pad)
    {
        FlowScene.Press(pad, p => p.buttonSouth);
        Run(2);
        FlowScene.Press(pad, p => p.buttonSouth);
        RunUntil(() => MainMenuCanvas.ActiveMenu is MatchLobbyMenu && MainMenuCanvas.AllowMenuInput, 200);
        return MatchLobbyMenu.Instance;
    }

    protected static bool Playing()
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
        Assert.True(RunUntil(Playing, 600));
    }

    public override void Dispose()
    {
        UnityEngine.SceneManagement.SceneManager.sceneLoaded -= FlowScene.CoreScene;
        base.Dispose();
    }
}
