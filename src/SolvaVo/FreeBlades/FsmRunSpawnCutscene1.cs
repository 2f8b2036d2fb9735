/*
 * PlayMaker action that starts a cutscene spawning one character prefab at a position object, then
 * holds the FSM state until the cutscene finishes. OnEnter checks the cutscene object, the spawn
 * position and the prefab lookup in that order, and any failure sends FinishedEvent and finishes
 * at once. Under FromServerOnlySkippable it calls SetAllReadyStateWaiting before starting, resets
 * to none if the start fails, and OnUpdate then also waits for AllReadyStateNone. When done, the
 * cutscene object is deactivated and FinishedEvent is sent.
 */
using HutongGames.PlayMaker;
using UnityEngine;

namespace SolvaVo.FreeBlades
{
    [ActionCategory("Level Flow")]
    [Tooltip("odpala cutscenkę spawnującą 1 przeciwnika jako target 1 i czeka na jej zakończenie")]
    public class FsmRunSpawnCutscene1 : FsmStateAction
    {
        [RequiredField]
        [Tooltip("GameObject który ma CutsceneBase")]
        public FsmGameObject CutsceneGameObject;
        [RequiredField]
        [Tooltip("prefab id dla target 1")]
        public FsmString target1PrefabId;
        [RequiredField]
        [Tooltip("spawn position dla target 1")]
        public FsmGameObject target1Position;
        [RequiredField]
        [Tooltip("odpala się po zakończeniu Cutscene")]
        public FsmEvent FinishedEvent;
        [Tooltip("Jaki jest typ synchronizacji networkingowej")]
        public SynchronizationType synchronization;

        /// <summary>
        /// Cached in OnEnter. It is null if the object has no CutsceneBase, and OnUpdate treats
        /// that as already finished.
        /// </summary>
        private CutsceneBase CutsceneBase;

        public override void Reset()
        {
            CutsceneGameObject = null;
            CutsceneBase = null;
        }

        /// <summary>
        /// Sends the event only when one is assigned, so an unset FinishedEvent still lets Finish
        /// end the action.
        /// </summary>
        private void StartFsm(FsmEvent _event)
        {
            if (_event != null)
            {
                Fsm.Event(_event);
            }
        }

        public override void OnEnter()
        {
            if (CutsceneGameObject == null || CutsceneGameObject.Value == null)
            {
                StartFsm(FinishedEvent);
                Finish();
                return;
            }

            if (this.target1Position == null || this.target1Position.Value == null)
            {
                StartFsm(FinishedEvent);
                Finish();
                return;
            }

            // Resolves the prefab from its id string, and a null result aborts before anything is
            // started.
            GameObject gcPrefab1 = PreloadManager.GetGameCharacterPrefab(target1PrefabId.Value);
            if (gcPrefab1 == null)
            {
                StartFsm(FinishedEvent);
                Finish();
                return;
            }

            // The ready state is set before the start call so that the wait in OnUpdate has a
            // state to clear.
            if (synchronization == SynchronizationType.FromServerOnlySkippable)
            {
                FreeBladesNetworkPlayer.SetAllReadyStateWaiting();
            }

            CutsceneBase = CutsceneGameObject.Value.GetComponent<CutsceneBase>();
            // A false return means the cutscene did not start, so the action ends now instead of
            // polling.
            if (!FreeBladesNetworkPlayer.StartCutsceneSynchronized(synchronization, CutsceneBase, this.Fsm.GameObject,
                                                                          gcPrefab1, target1Position.Value.transform))
            {
                if (synchronization == SynchronizationType.FromServerOnlySkippable)
                {
                    FreeBladesNetworkPlayer.SetAllReadyStateNone();
                }
                StartFsm(FinishedEvent);
                Finish();
                return;
            }
        }

        public override void OnUpdate()
        {
            base.OnUpdate();
            // A null CutsceneBase counts as finished, which makes the action end on its first
            // update.
            if (CutsceneBase == null || CutsceneBase.IsFinished())
            {
                if (synchronization == SynchronizationType.FromServerOnlySkippable)
                {
                    // Keeps the state running until every ready state reads none, and checks again
                    // on the next update.
                    if (!FreeBladesNetworkPlayer.AllReadyStateNone())
                    {
                        return;
                    }
                }
                // Deactivates the cutscene object before the event is sent, so the next state
                // starts with it inactive.
                MassUtils.SetActive(CutsceneGameObject.Value, false);
                StartFsm(FinishedEvent);
                Finish();
            }
        }
    }
}
