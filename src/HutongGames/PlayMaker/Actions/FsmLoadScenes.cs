/*
 * Loads the scenes named in the LoadLevels array and unloads every loaded scene not named in
 * LeaveLevels, running one asynchronous operation at a time over several frames. The steps match
 * the level-driven loader, but the scene names come from this action's own FsmString arrays. No
 * loading menu, progress value or GameFlowFsm notice is involved. When loading and unloading are
 * both done, one MassPack.UnloadUnusedAssets pass runs if any scene changed, and FinishedEvent is
 * sent once it stops.
 */
using UnityEngine;
using HutongGames.PlayMaker;
using SolvaVo.FreeBlades;
using SolvaVo.AssetsManager;
using UnityEngine.SceneManagement;

namespace HutongGames.PlayMaker.Actions
{
	[ActionCategory("Quest")]
    [Tooltip("Klasa do ładowania scen")]
    public class FsmLoadScenes : FsmStateAction
	{
        [Tooltip("Nazwa leveli do załadowania; UWAGA: użyj reset, aby dodać levele z sceneSet")]
        public FsmString[] LoadLevels;
        [Tooltip("Nazwa leveli do pozostawienia, wszystkie inne zostaną usunięte")]
        public FsmString[] LeaveLevels;
        [Tooltip("Levele zbędne będą usuwane po załadowaniu wszystkich potrzebnych leveli")]
        public FsmBool UnloadLevelsAfterLoad;
        [RequiredField]
        [Tooltip("Event:quest został ukończony")]
        public FsmEvent FinishedEvent;

        /// <summary>
        /// Index of the next LoadLevels entry. It moves on even when that scene was already open.
        /// </summary>
        private int loadLevelsCounter = 0;
        /// <summary>
        /// Last started load and unload. IsAsyncActive checks them so that operations never
        /// overlap.
        /// </summary>
        private AsyncOperation asyncOperationLoad;
        private AsyncOperation asyncOperationUnload;
        /// <summary>
        /// Set when the only open scene has to go, so the next load replaces it in Single mode.
        /// </summary>
        private bool loadFirstSceneNotAdditive = false;
        /// <summary>
        /// Scene changes since the last asset sweep. A nonzero value triggers UnloadUnusedAssets
        /// before finishing.
        /// </summary>
        private int loadedLevelsCount;
        private int unloadedLevelsCount;

        public override void Reset()
        {
            loadFirstSceneNotAdditive = false;
            loadLevelsCounter = 0;
        }

        private void FinishEvent()
        {
            Fsm.Event(FinishedEvent);
            Finish();
        }

        // Code that runs on entering the state.
        public override void OnEnter()
		{
            // Cleared on every entry so that a second run of the state starts from the first entry
            // again.
            loadFirstSceneNotAdditive = false;
            loadLevelsCounter = 0;
            loadedLevelsCount = 0;
            unloadedLevelsCount = 0;
            // Finishes on entry only when there is nothing to load and no unload was started.
            if (UpdateLevels())
            {
                FinishEvent();
            }
        }

        // Code that runs every frame.
        public override void OnUpdate()
        {
            if (UpdateLevels())
            {
                // Completion first starts one asset sweep and clears the counters. Finishing then
                // waits until MassPack reports the sweep inactive.
                if (unloadedLevelsCount > 0 || loadedLevelsCount > 0)
                {
                    unloadedLevelsCount = 0;
                    loadedLevelsCount = 0;
                    MassPack.UnloadUnusedAssets();
                }
                else if (!MassPack.IsUnloadUnusedAssetsActive())
                {
                    FinishEvent();
                }
            }
        }

        private bool UpdateLevels()
        {
            // Short-circuit order: the second step runs only after the first returns true. The
            // flag chooses load-then-unload or unload-then-load.
            if (UnloadLevelsAfterLoad.Value)
            {
                return LoadLevelsAction() && LeaveLevelsAction();
            }
            return LeaveLevelsAction() && LoadLevelsAction();
        }

        /// <summary>
        /// True while the last load or unload has not completed. Unlike the level loader, it
        /// records no progress.
        /// </summary>
        private bool IsAsyncActive()
        {
            if (!AssetManager.IsLoadSceneDone(asyncOperationLoad))
            {
                return true;
            }
            if (!AssetManager.IsUnloadSceneDone(asyncOperationUnload))
            {
                return true;
            }
            return false;
        }
        /// <summary>
        /// An unmatched name yields a scene with no name, which the empty-name check treats as not
        /// loaded.
        /// </summary>
        private bool IsSceneLoaded(string sceneName)
        {
            Scene tmpScene = SceneManager.GetSceneByName(sceneName);

            return !string.IsNullOrEmpty(tmpScene.name) && tmpScene.isLoaded;
        }

        /// <summary>
        /// Handles one entry per idle call. Example: with {A, B} and A already open, the first call
        /// skips A and sets the counter to 1. The next call starts B and sets it to 2. Once B
        /// completes, the following call returns true.
        /// </summary>
        private bool LoadLevelsAction()
        {
            if (loadLevelsCounter >= LoadLevels.Length && !IsAsyncActive())
            {
                return true;
            }

            if (!IsAsyncActive())
            {
                if (!IsSceneLoaded(LoadLevels[loadLevelsCounter].Value))
                {
                    // A Single load closes all open scenes, so each is counted and marked with
                    // SceneStartUnload first.
                    if (loadFirstSceneNotAdditive)
                    {
                        loadFirstSceneNotAdditive = false;

                        for (int i = 0, cnt = SceneManager.sceneCount; i < cnt; i++)
                        {
                            unloadedLevelsCount++;
                            SceneManager.GetSceneAt(i).SceneStartUnload();
                        }
                        loadedLevelsCount++;
                        LoadLevels[loadLevelsCounter].Value.SceneStartLoad(LoadSceneMode.Single);
                        asyncOperationLoad = AssetManager.LoadSceneAsync(LoadLevels[loadLevelsCounter].Value, LoadSceneMode.Single);
                    }
                    else
                    {
                        loadedLevelsCount++;
                        LoadLevels[loadLevelsCounter].Value.SceneStartLoad(LoadSceneMode.Additive);
                        asyncOperationLoad = AssetManager.LoadSceneAsync(LoadLevels[loadLevelsCounter].Value, LoadSceneMode.Additive);
                    }
                }
                loadLevelsCounter++;
            }

            return false;
        }

        /// <summary>
        /// Unloads one stale loaded scene per call and returns false while that unload is pending.
        /// It returns true when every loaded scene is listed, or when the stale scene is the only
        /// one open.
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
                    // An empty LeaveLevels array makes every loaded scene stale.
                    for (int j = 0; j < LeaveLevels.Length; j++)
                    {
                        // string.Equals compares ordinally and is case-sensitive, so names must
                        // match exactly.
                        if (LeaveLevels[j].Value.Equals(tmpScene.name))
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
