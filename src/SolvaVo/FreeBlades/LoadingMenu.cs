/*
 * Drives a stepwise scene swap from a per-frame update registered with UiManager. Scenes not
 * listed as ones to keep are unloaded one at a time, the requested scenes are loaded one at a
 * time, and unused assets are purged before the caller's stop action fires. LoadLevel records the
 * request and resets the counters. UpdateLoadLevel then polls UpdateLevels, which runs the leave
 * and load phases in an order chosen by UnloadLevelsAfterLoad and waits for each async scene
 * operation before starting the next. When the only loaded scene would have to be unloaded, the
 * first requested scene is loaded in Single mode instead.
 */
using BrataDor.Utils;
using SolvaVo.FreeBlades.UI;
using ProjectBrataDor.Utils;
using System;
using SolvaVo.AssetsManager;
using UnityEngine;
using UnityEngine.SceneManagement;
using TMPro;
using SolvaVo.FreeBlades;

namespace SolvaVo
{
    namespace FreeBlades
    {
        public class LoadingMenu : StandardMenuView
        {
            /// <summary>
            /// The start action runs at once with this menu, before any loading begins; the stop
            /// action is kept for FinishEvent or LoadMenuLevel.
            /// </summary>
            public void SetLoadingActions(Action<LoadingMenu> startAction, Action<LoadingMenu> stopAction)
            {
                this.startAction = startAction;
                this.stopAction = stopAction;
                if (this.startAction != null)
                {
                    this.startAction(this);
                }
            }

            public override void ShowMenuStart()
            {
                base.ShowMenuStart();
            }

            public override void ShowMenuEnd()
            {
                base.ShowMenuEnd();
            }

            public override void HideMenuStart()
            {
                base.HideMenuStart();
            }

            /// <summary>
            /// Unregisters the update before invoking the stop action, so a stop action that starts
            /// a new LoadLevel gets a fresh registration that is not removed afterwards.
            /// </summary>
            private void FinishEvent()
            {
                UiManager.RemoveUpdate(UpdateLoadLevel);
                if (this.stopAction != null)
                {
                    this.stopAction(this);
                }
            }

            /// <summary>
            /// Invokes the stop action right away, without waiting for or cancelling any scene work
            /// or the update registration.
            /// </summary>
            public void LoadMenuLevel()
            {
                if (this.stopAction != null)
                {
                    this.stopAction(this);
                }
            }

            public void LoadLevel(string[] LoadLevels, string[] LeaveLevels, bool UnloadLevelsAfterLoad = false)
            {
                this.LoadLevels = LoadLevels;
                this.LeaveLevels = LeaveLevels;
                this.UnloadLevelsAfterLoad = UnloadLevelsAfterLoad;

                // All per-request progress is reset, so a new request starts from the first scene
                // even if a previous one was interrupted.
                loadFirstSceneNotAdditive = false;

                loadLevelsCounter = 0;
                loadedLevelsCount = 0;
                unloadedLevelsCount = 0;

                // Removing before adding leaves one registration when LoadLevel is called again
                // while a previous request is still updating.
                UiManager.RemoveUpdate(UpdateLoadLevel);
                UiManager.AddUpdate(UpdateLoadLevel);
            }

            private void UpdateLoadLevel(float time)
            {
                // Once both phases report done, the first pass that finds any scene loaded or
                // unloaded zeroes the counters and starts the unused-asset purge. The next passes
                // find both counts at zero, wait until the purge is no longer active, and then
                // finish.
                if (UpdateLevels())
                {
                    
                    if (unloadedLevelsCount > 0 || loadedLevelsCount > 0)
                    {
                        unloadedLevelsCount = 0;
                        loadedLevelsCount = 0;
                        
                        MassPack.UnloadUnusedAssets();
                    }
                    else
                    {
                        if (MassPack.IsUnloadUnusedAssetsActive() == false)
                        {
                            FinishEvent();
                        }
                    }
                }
            }

            private bool UpdateLevels()
            {
                // The && short-circuits, so the second phase does not start until the first
                // returns true; by default unloading happens before loading.
                if (UnloadLevelsAfterLoad)
                {
                    return LoadLevelsAction() && LeaveLevelsAction();
                }

                return LeaveLevelsAction() && LoadLevelsAction();
            }

            private bool IsAsyncActive()
            {
                // Load and unload operations are both checked, so neither phase starts a new
                // operation while the other's is still running.
                if (AssetManager.IsLoadSceneDone(asyncOperationLoad) == false)
                {
                    return true;
                }

                if (AssetManager.IsUnloadSceneDone(asyncOperationUnload) == false)
                {
                    return true;
                }

                return false;
            }

            private bool IsSceneLoaded(string sceneName)
            {
                Scene scene = SceneManager.GetSceneByName(sceneName);

                // GetSceneByName returns a scene with an empty name when no loaded scene matches,
                // and that counts as not loaded.
                if (string.IsNullOrEmpty(scene.name))
                {
                    return false;
                }

                return scene.isLoaded;
            }

            private bool LoadLevelsAction()
            {
                // Done only when every entry has been visited and the last async operation has
                // finished; a null list means nothing to load.
                if (LoadLevels == null || (loadLevelsCounter >= LoadLevels.Length && IsAsyncActive() == false))
                {
                    return true;
                }

                // At most one load starts per call, and an entry whose scene is already loaded is
                // skipped but still advances the counter. Example: with LoadLevels {"A","B"} and A
                // loaded, the first call skips A, the second starts B, later calls wait for B, and
                // then the phase returns true.
                if (IsAsyncActive() == false)
                {
                    if (IsSceneLoaded(LoadLevels[loadLevelsCounter]) == false)
                    {
                        // Set by LeaveLevelsAction when the last remaining scene had to go. A
                        // Single load replaces every open scene, so each one is counted as
                        // unloaded and notified before the load starts.
                        if(loadFirstSceneNotAdditive)
                        {
                            loadedLevelsCount++;
                            loadFirstSceneNotAdditive = false;

                            for (int i = 0, iEnd = SceneManager.sceneCount;i<iEnd;i++)
                            {
                                unloadedLevelsCount++;
                                SceneManager.GetSceneAt(i).SceneStartUnload();
                            }
                            
                            LoadLevels[loadLevelsCounter].SceneStartLoad(LoadSceneMode.Single);
                            asyncOperationLoad = AssetManager.LoadSceneAsync(LoadLevels[loadLevelsCounter], LoadSceneMode.Single);
                        }
                        else
                        {
                            loadedLevelsCount++;
                            LoadLevels[loadLevelsCounter].SceneStartLoad(LoadSceneMode.Additive);
                            asyncOperationLoad = AssetManager.LoadSceneAsync(LoadLevels[loadLevelsCounter], LoadSceneMode.Additive);
                        }
                    }

                    loadLevelsCounter++;
                }

                return false;
            }

            private bool LeaveLevelsAction()
            {
                if (IsAsyncActive())
                {
                    return false;
                }

                // A null LeaveLevels unloads nothing; otherwise every loaded scene whose name is
                // not listed is a candidate.
                if (LeaveLevels != null)
                {
                    for (int count = 0; count < SceneManager.sceneCount; count++)
                    {
                        Scene scene = SceneManager.GetSceneAt(count);
                        if (scene.isLoaded)
                        {
                            bool unload = true;

                            for (int i = 0; i < LeaveLevels.Length; i++)
                            {
                                if (LeaveLevels[i].Equals(scene.name))
                                {
                                    unload = false;
                                    break;
                                }
                            }

                            // Only the first candidate is handled per call, so scenes are unloaded
                            // one at a time and the next call rescans after this operation
                            // completes.
                            if (unload)
                            {
                                // Unity does not support unloading the only loaded scene. Instead
                                // the phase ends here and the load phase is told to use Single
                                // mode for the first scene.
                                if (SceneManager.sceneCount == 1)
                                {
                                    loadFirstSceneNotAdditive = true;
                                    return true;
                                }

                                unloadedLevelsCount++;
                                scene.SceneStartUnload();
                                asyncOperationUnload = AssetManager.UnloadSceneAsync(scene);
                                return false;
                            }
                        }
                    }
                }

                return true;
            }

            private Action<LoadingMenu> startAction;
            private Action<LoadingMenu> stopAction;
            
            private string[] LoadLevels;
            private string[] LeaveLevels;
            private bool UnloadLevelsAfterLoad;
            
            private int loadLevelsCounter = 0;

            /// <summary>
            /// Counts of scenes loaded and unloaded in this request; any nonzero value triggers the
            /// asset purge in UpdateLoadLevel.
            /// </summary>
            private int loadedLevelsCount = 0;
            private int unloadedLevelsCount = 0;

            private AsyncOperation asyncOperationLoad;
            private AsyncOperation asyncOperationUnload;

            private bool loadFirstSceneNotAdditive = false;
        }
    }
}
