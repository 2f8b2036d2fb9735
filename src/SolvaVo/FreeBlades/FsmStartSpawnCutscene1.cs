/*
 * PlayMaker action that starts a cutscene spawning one character prefab at a position object and
 * finishes in the same frame, without waiting or sending an event. OnEnter checks the cutscene
 * object, the position and the prefab lookup, and finishes quietly on the first failure. On
 * success it passes the prefab and the position's transform to StartCutsceneSynchronized and
 * ignores the result.
 */
using HutongGames.PlayMaker;
using UnityEngine;

namespace SolvaVo.FreeBlades
{
    [ActionCategory("Level Flow")]
    [Tooltip("odpala tylko cutscenkę spawnującą 1 przeciwnika jako target 1")]
    public class FsmStartSpawnCutscene1 : FsmStateAction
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
        [Tooltip("Jaki jest typ synchronizacji networkingowej")]
        public SynchronizationType synchronization;

        /// <summary>
        /// Stored only for the call below, and nothing later reads it.
        /// </summary>
        private CutsceneBase CutsceneBase;

        public override void Reset()
        {
            CutsceneGameObject = null;
            CutsceneBase = null;
        }

        public override void OnEnter()
        {
            // Each failed check only calls Finish. The FSM gets no event and moves on through its
            // own transitions.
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

            // The prefab is looked up by id, and a null result means nothing is started.
            GameObject gcPrefab1 = PreloadManager.GetGameCharacterPrefab(target1PrefabId.Value);
            if (gcPrefab1 == null)
            {
                Finish();
                return;
            }

            CutsceneBase = CutsceneGameObject.Value.GetComponent<CutsceneBase>();
            // The return value is not checked, so a refused start still finishes the action like a
            // successful one.
            FreeBladesNetworkPlayer.StartCutsceneSynchronized(synchronization, CutsceneBase, this.Fsm.GameObject,
                                                                          gcPrefab1, target1Position.Value.transform);

            Finish();
        }
    }
}
