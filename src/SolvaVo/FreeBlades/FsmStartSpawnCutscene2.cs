/*
 * PlayMaker action that starts a cutscene spawning two character prefabs, each at its own position
 * object, and finishes in the same frame without waiting for the cutscene or sending an event.
 * OnEnter validates the cutscene object, then target 1's position and prefab, then target 2's, and
 * finishes quietly on the first failure. Once every check passes, it calls
 * StartCutsceneSynchronized with both prefab and transform pairs and finishes regardless of the
 * result.
 */
using HutongGames.PlayMaker;
using UnityEngine;

namespace SolvaVo.FreeBlades
{
    [ActionCategory("Level Flow")]
    [Tooltip("odpala tylko cutscenkę spawnującą 1 przeciwnika jako target 1 i 2 przeciwnika jako target 2")]
    public class FsmStartSpawnCutscene2 : FsmStateAction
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
        [Tooltip("Jaki jest typ synchronizacji networkingowej")]
        public SynchronizationType synchronization;

        /// <summary>
        /// Holds the component only for the start call, and nothing later reads it.
        /// </summary>
        private CutsceneBase CutsceneBase;

        /// <summary>
        /// Clears only the cutscene references. Prefab ids, positions and the synchronization keep
        /// their values.
        /// </summary>
        public override void Reset()
        {
            CutsceneGameObject = null;
            CutsceneBase = null;
        }

        public override void OnEnter()
        {
            // There is no finished event here, so each failed check simply ends the action.
            if (CutsceneGameObject == null || CutsceneGameObject.Value == null)
            {
                Finish();
                return;
            }

            if (this.target1Position == null || this.target1Position.Value == null)
            {
                Finish();
                return;
            }

            // An unresolved prefab id stops the action before target 2 is examined.
            GameObject gcPrefab1 = PreloadManager.GetGameCharacterPrefab(target1PrefabId.Value);
            if (gcPrefab1 == null)
            {
                Finish();
                return;
            }

            // Checks run in target order, so target 2's setup is validated only after target 1's
            // prefab is found.
            if (this.target2Position == null || this.target2Position.Value == null)
            {
                Finish();
                return;
            }

            GameObject gcPrefab2 = PreloadManager.GetGameCharacterPrefab(target2PrefabId.Value);
            if (gcPrefab2 == null)
            {
                Finish();
                return;
            }

            // GetComponent may return null, and that value is still passed to the start call.
            CutsceneBase = CutsceneGameObject.Value.GetComponent<CutsceneBase>();
            // Pairs are passed in target order, and the boolean result is ignored.
            FreeBladesNetworkPlayer.StartCutsceneSynchronized(synchronization, CutsceneBase, this.Fsm.GameObject,
                                                                          gcPrefab1, target1Position.Value.transform,
                                                                          gcPrefab2, target2Position.Value.transform);

            // Finishes in the same frame whether or not the cutscene started.
            Finish();
        }
    }
}
