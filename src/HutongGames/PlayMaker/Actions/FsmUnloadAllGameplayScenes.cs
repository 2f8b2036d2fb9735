/*
 * Unloads, one at a time, every loaded scene whose name is not in
 * MainMenuCanvas.AllGameLevelsExceptGameplay, then frees unused assets and sends FinishedEvent.
 * LeaveLevelsAction starts at most one async unload per call. It reports done only when no unload
 * is running and no further scene needs removing, and OnUpdate repeats it each frame. Once levels
 * are done, a nonzero unload count triggers MassPack.UnloadUnusedAssets, and the event is sent
 * only after that pass is no longer active. If nothing needed unloading on entry, the event fires
 * straight from OnEnter without the asset pass.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using BrataDor;
using SolvaVo.FreeBlades;
using SolvaVo.AssetsManager;

namespace HutongGames.PlayMaker.Actions
{
	[ActionCategory("Quest")]
    [Tooltip("Klasa do wyładowania scen gameplayowych tylko; lista pobierana z obecnego story config")]
	public class FsmUnloadAllGameplayScenes : FsmStateAction
	{
        /// <summary>
        /// Names of scenes to keep loaded, refilled from MainMenuCanvas on every entry.
        /// </summary>
        [Tooltip("Nazwa leveli do pozostawienia, wszystkie inne zostaną usunięte")]
        string[] LeaveLevels;

        [RequiredField]
        [Tooltip("Event:quest został ukończony")]
        public FsmEvent FinishedEvent;

        AsyncOperation asyncOperation;
        /// <summary>
        /// Counts unloads started since the last asset pass. It is zeroed when the pass starts, so
        /// the following frames wait for that pass instead of starting another.
        /// </summary>
        int unloadedLevelsCount;

        public override void Reset()
		{

		}

        void FinishEvent()
        {
            Fsm.Event(FinishedEvent);
            Finish();
        }

        public override void OnEnter()
        {
            LeaveLevels = MainMenuCanvas.AllGameLevelsExceptGameplay;
            unloadedLevelsCount = 0;

            if (UpdateLevels())
            {
                FinishEvent();
            }
        }
        public override void OnUpdate()
        {
            if (UpdateLevels())
            {
                if (unloadedLevelsCount > 0)
                {
                    unloadedLevelsCount = 0;
                    MassPack.UnloadUnusedAssets();
                }
                else if (!MassPack.IsUnloadUnusedAssetsActive())
                {
                    FinishEvent();
                }
            }
        }

        bool UpdateLevels()
        {
            return LeaveLevelsAction();
        }

        bool IsAsyncActive()
        {
            // Null means no unload was started yet, and a finished operation no longer blocks.
            if(asyncOperation != null && !asyncOperation.isDone)
            {
                return true;
            }

            return false;
        }

        bool IsSceneLoaded(string sceneName)
        {
            var scene = SceneManager.GetSceneByName(sceneName);

            // GetSceneByName gives an invalid scene with no name when none matches, so the name
            // check filters that case before isLoaded is read.
            return !string.IsNullOrEmpty(scene.name) && scene.isLoaded;
        }

        bool LeaveLevelsAction()
        {
            if (IsAsyncActive())
            {
                return false;
            }

            for (int i = 0; i < SceneManager.sceneCount; i++)
            {
                var scene = SceneManager.GetSceneAt(i);

                //w scene nie ma ani jednego levela do pozostawienia
                if (scene.isLoaded)
                {
                    bool leaveAndUnloadScene = true ;
                    for (int j = 0; j < LeaveLevels.Length; j++)
                    {
                        if (LeaveLevels[j].Equals(scene.name))
                        {
                            leaveAndUnloadScene = false;
                            break;
                        }
                    }
                    if (leaveAndUnloadScene)
                    {
                        // Unity cannot unload the last loaded scene, so a lone remaining scene is
                        // treated as done.
                        if (SceneManager.sceneCount == 1)
                        {
                            return true;
                        }
                        unloadedLevelsCount++;
                        scene.SceneStartUnload();
                        asyncOperation = AssetManager.UnloadSceneAsync(scene);
                        // Stops after starting one unload because unloading changes sceneCount and
                        // scene indices. The next call rescans from index 0 once the operation is
                        // done.
                        return false;
                    }
                }
            }
            return true;
        }
	}
}
