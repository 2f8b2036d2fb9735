/*
 * PlayMaker action that starts a cutscene spawning three character prefabs, each placed at its own
 * position object, and holds the FSM state until the cutscene finishes. OnEnter validates the
 * cutscene object and then, for targets 1 to 3 in turn, the position object and the prefab looked
 * up from its id. The first failed check sends FinishedEvent and finishes, so no partial start
 * happens. A false return from StartCutsceneSynchronized also ends the action at once. Otherwise
 * OnUpdate polls the cutscene, then deactivates its object and sends FinishedEvent.
 * Synchronization is passed through unchanged, with no ready-state handling.
 */
using HutongGames.PlayMaker;
using UnityEngine;

namespace SolvaVo.FreeBlades
{
    [ActionCategory("Level Flow")]
    [Tooltip("odpala cutscenkę spawnującą 1 przeciwnika jako target 1 i 2 przeciwnika jako target 2 i 3 przeciwnika jako target 3 i czeka na jej zakończenie")]
    public class FsmRunSpawnCutscene3 : FsmStateAction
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
        [Tooltip("prefab id dla target 2")]
        public FsmString target2PrefabId;
        [RequiredField]
        [Tooltip("spawn position dla target 2")]
        public FsmGameObject target2Position;
        [RequiredField]
        [Tooltip("prefab id dla target 3")]
        public FsmString target3PrefabId;
        [RequiredField]
        [Tooltip("spawn position dla target 3")]
        public FsmGameObject target3Position;
        [RequiredField]
        [Tooltip("odpala się po zakończeniu Cutscene")]
        public FsmEvent FinishedEvent;
        [Tooltip("Jaki jest typ synchronizacji networkingowej")]
        public SynchronizationType synchronization;

        /// <summary>
        /// Cached in OnEnter. It stays null if the object lacks a CutsceneBase, and OnUpdate then
        /// finishes on its first tick.
        /// </summary>
        private CutsceneBase CutsceneBase;

        /// <summary>
        /// Clears only the cutscene references. Prefab ids, positions, the event and the
        /// synchronization keep their values.
        /// </summary>
        public override void Reset()
        {
            CutsceneGameObject = null;
            CutsceneBase = null;
        }

        /// <summary>
        /// Only sends an assigned event, so a null FinishedEvent leaves Finish alone to close the
        /// action.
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
            // Without a cutscene object nothing can start, so the action reports finished at once.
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

            // A null prefab means the id did not resolve, and the action stops before the later
            // targets are checked.
            GameObject gcPrefab1 = PreloadManager.GetGameCharacterPrefab(target1PrefabId.Value);
            if (gcPrefab1 == null)
            {
                StartFsm(FinishedEvent);
                Finish();
                return;
            }

            // Validation is strictly in order, so a bad target 3 is reported only after targets 1
            // and 2 pass.
            if (this.target2Position == null || this.target2Position.Value == null)
            {
                StartFsm(FinishedEvent);
                Finish();
                return;
            }

            GameObject gcPrefab2 = PreloadManager.GetGameCharacterPrefab(target2PrefabId.Value);
            if (gcPrefab2 == null)
            {
                StartFsm(FinishedEvent);
                Finish();
                return;
            }

            if (this.target3Position == null || this.target3Position.Value == null)
            {
                StartFsm(FinishedEvent);
                Finish();
                return;
            }

            // This is the last check. Past it, all three prefabs and positions are known to be
            // non-null.
            GameObject gcPrefab3 = PreloadManager.GetGameCharacterPrefab(target3PrefabId.Value);
            if (gcPrefab3 == null)
            {
                StartFsm(FinishedEvent);
                Finish();
                return;
            }

            // GetComponent may return null, and that value still goes to the start call below.
            CutsceneBase = CutsceneGameObject.Value.GetComponent<CutsceneBase>();
            // Arguments pair each prefab with its spawn transform, in target order 1, 2, 3.
            if (!FreeBladesNetworkPlayer.StartCutsceneSynchronized(synchronization, CutsceneBase, this.Fsm.GameObject,
                                                                            gcPrefab1, target1Position.Value.transform,
                                                                            gcPrefab2, target2Position.Value.transform,
                                                                            gcPrefab3, target3Position.Value.transform))
            {
                // The start was refused, so the action ends immediately rather than polling
                // OnUpdate.
                StartFsm(FinishedEvent);
                Finish();
                return;
            }
        }

        public override void OnUpdate()
        {
            base.OnUpdate();
            // A missing CutsceneBase is treated like a finished one, so the action cannot hang.
            if (CutsceneBase == null || CutsceneBase.IsFinished())
            {
                // Deactivated before the event, so the following state sees the cutscene object
                // inactive.
                MassUtils.SetActive(CutsceneGameObject.Value, false);
                StartFsm(FinishedEvent);
                Finish();
            }
        }
    }
}
