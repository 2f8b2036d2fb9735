/*
 * Brings the open scenes in line with the active level's entry in LevelFlowConfig.current. Scenes
 * named in LoadLevels are loaded, and every loaded scene not named in LeaveLevels is unloaded,
 * with one asynchronous operation at a time over many frames. UpdateLevels runs the load step and
 * the leave step in an order set by UnloadLevelsAfterLoad, and each step returns true only when it
 * has nothing left to do. When both are done, one MassPack.UnloadUnusedAssets pass runs if any
 * scene changed. After that pass stops, FinishEvent ends the IngameLoadingMenu loading action and
 * sends FinishedEvent.
 */
using UnityEngine;
using HutongGames.PlayMaker;
using SolvaVo.FreeBlades;
using SolvaVo.AssetsManager;
using UnityEngine.SceneManagement;
using UnityEngine.Rendering.PostProcessing;
using static SolvaVo.FreeBlades.IngameLoadingMenu;

namespace HutongGames.PlayMaker.Actions
{
	[ActionCategory("Quest")]
    [Tooltip("Klasa do ładowania scen z aktywnego levelu")]
    public class FsmLoadLevelScenes : FsmStateAction
	{
        [RequiredField]
        [Tooltip("aktywny level")]
        public FsmInt activeLevel;
        [Tooltip("Levele zbędne będą usuwane po załadowaniu wszystkich potrzebnych leveli")]
        public FsmBool UnloadLevelsAfterLoad;
        [RequiredField]
        [Tooltip("Event:quest został ukończony")]
        public FsmEvent FinishedEvent;

        /// <summary>
        /// Index of the next LoadLevels entry to handle. It advances whether or not that scene
        /// needed loading.
        /// </summary>
        private int loadLevelsCounter = 0;
        /// <summary>
        /// Last started load. IsAsyncActive polls it so that a new operation never starts while
        /// this one runs.
        /// </summary>
        private AsyncOperation asyncOperationLoad;
        private AsyncOperation asyncOperationUnload;
        private LevelFlowConfig LevelFlowConfig;
        /// <summary>
        /// Set by LeaveLevelsAction when the only open scene is not kept. The next load then uses
        /// LoadSceneMode.Single, which replaces that scene instead of unloading it.
        /// </summary>
        private bool loadFirstSceneNotAdditive = false;
        /// <summary>
        /// True after a Single-mode load. It is passed to GameFlowFsm.ActionLoadingFinished.
        /// </summary>
        private bool BaseSceneReloaded = false;
        /// <summary>
        /// True after any additive load. Together with BaseSceneReloaded, it decides whether
        /// ActionLoadingFinished is called.
        /// </summary>
        private bool AdditionalSceneLoaded = false;
        /// <summary>
        /// Makes GameFlowFsm.ActionLoadingStarted fire once per entry, just before the first scene
        /// load.
        /// </summary>
        private bool firstSceneAdding = false;
        private LoadingAction LoadingAction;
        /// <summary>
        /// Scenes loaded or unloaded since the last asset sweep. Any nonzero count makes OnUpdate
        /// start MassPack.UnloadUnusedAssets before finishing.
        /// </summary>
        private int loadedLevelsCount;
        private int unloadedLevelsCount;

        public override void Reset()
        {
            loadFirstSceneNotAdditive = false;
            BaseSceneReloaded = false;
            AdditionalSceneLoaded = false;
            firstSceneAdding = false;
            loadLevelsCounter = 0;
            LevelFlowConfig = null;
        }

        private void FinishEvent()
        {
            // GameFlowFsm is told loading finished only when this run loaded at least one scene. A
            // run that only unloaded skips it.
            if (BaseSceneReloaded || AdditionalSceneLoaded)
            {
                GameFlowFsm.ActionLoadingFinished(BaseSceneReloaded);
            }
            IngameLoadingMenu.FinishLoading(LoadingAction);
            MainMenuCanvas.StartLoading();
            PostProcessManagerRefresh.Refresh();
            Fsm.Event(FinishedEvent);
            Finish();
        }

        // Code that runs on entering the state.
        public override void OnEnter()
		{
            // All progress state is cleared on entry, so nothing from an earlier run of the state
            // carries over.
            loadFirstSceneNotAdditive = false;
            BaseSceneReloaded = false;
            AdditionalSceneLoaded = false;
            firstSceneAdding = false;
            LevelFlowConfig = LevelFlowConfig.current;
            loadLevelsCounter = 0;
            LoadingAction = new LoadingAction(0f);
            IngameLoadingMenu.BeginLoading(LoadingAction);
            loadedLevelsCount = 0;
            unloadedLevelsCount = 0;
            // True on entry only when the level lists no scene to load and the leave step starts
            // no unload. The state then finishes with no asset sweep.
            if (UpdateLevels())
            {
                FinishEvent();
            }
        }

        // Code that runs every frame.
        public override void OnUpdate()
        {
            if(UpdateLevels())
            {
                // The first completed frame starts one asset sweep and clears the counters. Later
                // frames finish only once MassPack reports the sweep inactive.
                if (unloadedLevelsCount > 0 || loadedLevelsCount > 0)
                {
                    unloadedLevelsCount = 0;
                    loadedLevelsCount = 0;
                    MassPack.UnloadUnusedAssets();
                }
                else if(!MassPack.IsUnloadUnusedAssetsActive())
                {
                    FinishEvent();
                }
            }
        }

        /// <summary>
        /// The &amp;&amp; short-circuit runs the second step only after the first reports done.
        /// With UnloadLevelsAfterLoad set, new scenes arrive before stale ones go. Without it,
        /// stale scenes leave first, and a lone stale scene is replaced by a Single load.
        /// </summary>
        private bool UpdateLevels()
        {
            if (UnloadLevelsAfterLoad.Value)
            {
                return LoadLevelsAction() && LeaveLevelsAction();
            }
            return LeaveLevelsAction() && LoadLevelsAction();
        }


        /// <summary>
        /// Reports whether the last load or unload is still running, with the load checked first.
        /// It also copies the running operation's progress into LoadingAction for the loading menu.
        /// </summary>
        private bool IsAsyncActive()
        {
            if (!AssetManager.IsLoadSceneDone(asyncOperationLoad))
            {
                LoadingAction.Progress = AssetManager.GetLoadSceneProgress(asyncOperationLoad);
                return true;
            }
            if (!AssetManager.IsUnloadSceneDone(asyncOperationUnload))
            {
                LoadingAction.Progress = AssetManager.GetUnloadSceneProgress(asyncOperationUnload);
                return true;
            }
            return false;
        }

        /// <summary>
        /// GetSceneByName gives a scene without a name when nothing matches. The name check rejects
        /// that case before isLoaded is read.
        /// </summary>
        private bool IsSceneLoaded(string sceneName)
        {
            Scene tmpScene = SceneManager.GetSceneByName(sceneName);

            return !string.IsNullOrEmpty(tmpScene.name) && tmpScene.isLoaded;
        }

        /// <summary>
        /// Handles one LoadLevels entry per idle call and returns true only after the counter
        /// passes the end with no operation running. Example: a list of three scenes needs three
        /// idle calls that each handle one entry, then one more idle call that returns true.
        /// </summary>
        private bool LoadLevelsAction()
        {
            // activeLevel is used directly as an index into levelConfig, so it must be a valid
            // level index.
            if (loadLevelsCounter >= LevelFlowConfig.levelConfig[activeLevel.Value].LoadLevels.Length && !IsAsyncActive())
            {
                return true;
            }

            if (!IsAsyncActive())
            {
                if (!IsSceneLoaded(LevelFlowConfig.levelConfig[activeLevel.Value].LoadLevels[loadLevelsCounter]))
                {
                    if (!firstSceneAdding)
                    {
                        firstSceneAdding = true;
                        GameFlowFsm.ActionLoadingStarted();
                    }

                    // A Single load replaces every open scene. Each one is therefore counted as
                    // unloaded and given SceneStartUnload before the load starts.
                    if (loadFirstSceneNotAdditive)
                    {
                        BaseSceneReloaded = true;
                        loadFirstSceneNotAdditive = false;

                        for (int i = 0, cnt = SceneManager.sceneCount; i < cnt; i++)
                        {
                            unloadedLevelsCount++;
                            SceneManager.GetSceneAt(i).SceneStartUnload();
                        }
                        loadedLevelsCount++;
                        LevelFlowConfig.levelConfig[activeLevel.Value].LoadLevels[loadLevelsCounter].SceneStartLoad(LoadSceneMode.Single);
                        asyncOperationLoad = AssetManager.LoadSceneAsync(LevelFlowConfig.levelConfig[activeLevel.Value].LoadLevels[loadLevelsCounter], LoadSceneMode.Single);
                    }
                    else
                    {
                        AdditionalSceneLoaded = true;
                        loadedLevelsCount++;
                        LevelFlowConfig.levelConfig[activeLevel.Value].LoadLevels[loadLevelsCounter].SceneStartLoad(LoadSceneMode.Additive);
                        asyncOperationLoad = AssetManager.LoadSceneAsync(LevelFlowConfig.levelConfig[activeLevel.Value].LoadLevels[loadLevelsCounter], LoadSceneMode.Additive);
                    }
                }
                loadLevelsCounter++;
            }

            return false;
        }

        /// <summary>
        /// Unloads at most one scene per call: the first loaded scene whose name is not in
        /// LeaveLevels. It returns true when no such scene remains, or when the stale scene is the
        /// only one open, which is left for a Single load to replace.
        /// </summary>
        private bool LeaveLevelsAction()
        {
            if (IsAsyncActive())
            {
                return false;
            }

            for (int i = 0; i < SceneManager.sceneCount; i++)
            {
                Scene tmpScene = SceneManager.GetSceneAt(i);
                if (tmpScene.isLoaded)
                {
                    bool needRemoveScene = true;
                    for (int j = 0; j < LevelFlowConfig.levelConfig[activeLevel.Value].LeaveLevels.Length; j++)
                    {
                        if (LevelFlowConfig.levelConfig[activeLevel.Value].LeaveLevels[j].Equals(tmpScene.name))
                        {
                            needRemoveScene = false;
                            break;
                        }
                    }
                    if (needRemoveScene)
                    {
                        if (SceneManager.sceneCount == 1)
                        {
                            // Bezpośrednie przejście z poprzedniej sceny do nowej
                            loadFirstSceneNotAdditive = true;
                            return true;
                        }
                        
                        // Returns false, so the caller waits for this unload to complete before
                        // scanning the scene list again.
                        unloadedLevelsCount++;
                        tmpScene.SceneStartUnload();
                        asyncOperationUnload = AssetManager.UnloadSceneAsync(tmpScene);
                        return false;
                    }
                }
            }

            return true;
        }
    }
}
