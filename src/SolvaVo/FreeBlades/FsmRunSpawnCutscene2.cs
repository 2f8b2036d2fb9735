/*
 * PlayMaker action that starts a cutscene spawning two character prefabs, each at its own position
 * object, and keeps the FSM state active until the cutscene reports finished. OnEnter validates
 * the cutscene object, then target 1's position and prefab, then target 2's. The first failure
 * sends FinishedEvent and finishes, and a false return from StartCutsceneSynchronized does the
 * same. Each update polls IsFinished, and on completion the cutscene object is deactivated and
 * FinishedEvent is sent. Ready states are not touched for any synchronization type.
 */
using HutongGames.PlayMaker;
using UnityEngine;

namespace SolvaVo.FreeBlades
{
    [ActionCategory("Level Flow")]
    [Tooltip("odpala cutscenkę spawnującą 1 przeciwnika jako target 1 i 2 przeciwnika jako target 2 i czeka na jej zakończenie")]
    public class FsmRunSpawnCutscene2 : FsmStateAction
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
        [Tooltip("odpala się po zakończeniu Cutscene")]
        public FsmEvent FinishedEvent;
        [Tooltip("Jaki jest typ synchronizacji networkingowej")]
        public SynchronizationType synchronization;

        /// <summary>
        /// Set in OnEnter and polled in OnUpdate, where a null value is treated as finished.
        /// </summary>
        private CutsceneBase CutsceneBase;

        public override void Reset()
        {
            CutsceneGameObject = null;
            CutsceneBase = null;
        }

        /// <summary>
        /// Skips the event when none is assigned, and the caller's Finish still ends the action.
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

            // A prefab id that yields no prefab aborts before target 2 is checked.
            GameObject gcPrefab1 = PreloadManager.GetGameCharacterPrefab(target1PrefabId.Value);
            if (gcPrefab1 == null)
            {
                StartFsm(FinishedEvent);
                Finish();
                return;
            }

            // The checks run in target order, so a fault in target 2 is found only after target
            // 1's prefab lookup.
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

            // GetComponent can return null here, and that null is passed on to the synchronized
            // start.
            CutsceneBase = CutsceneGameObject.Value.GetComponent<CutsceneBase>();
            // Prefab and transform pairs go in target order, prefab first, then its spawn
            // transform.
            if (!FreeBladesNetworkPlayer.StartCutsceneSynchronized(synchronization, CutsceneBase, this.Fsm.GameObject,
                                                                          gcPrefab1, target1Position.Value.transform,
                                                                          gcPrefab2, target2Position.Value.transform))
            {
                // The cutscene did not start, so the action ends now rather than waiting in
                // OnUpdate.
                StartFsm(FinishedEvent);
                Finish();
                return;
            }
        }

        public override void OnUpdate()
        {
            base.OnUpdate();
            // Runs every frame while the state is active, and ends the action once IsFinished is
            // true or no CutsceneBase was found.
            if (CutsceneBase == null || CutsceneBase.IsFinished())
            {
                // Hides the cutscene object before the event fires, so the next state starts with
                // it inactive.
                MassUtils.SetActive(CutsceneGameObject.Value, false);
                StartFsm(FinishedEvent);
                Finish();
            }
        }
    }
}
