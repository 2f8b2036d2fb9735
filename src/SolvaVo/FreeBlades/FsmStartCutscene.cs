/*
 * PlayMaker action that starts the cutscene on the given object under the chosen synchronization
 * and finishes in the same frame, without waiting for the cutscene or sending any event.
 */
using HutongGames.PlayMaker;
using UnityEngine;

namespace SolvaVo.FreeBlades
{
    [ActionCategory("Level Flow")]
    [Tooltip("odpala tylko cutscenkę")]
    public class FsmStartCutscene : FsmStateAction
    {
        [RequiredField]
        [Tooltip("GameObject który ma CutsceneBase")]
        public FsmGameObject CutsceneGameObject;
        [Tooltip("Jaki jest typ synchronizacji networkingowej")]
        public SynchronizationType synchronization;

        private CutsceneBase CutsceneBase;

        public override void Reset()
        {
            CutsceneGameObject = null;
            CutsceneBase = null;
        }

        public override void OnEnter()
        {
            // A missing cutscene object just finishes, since this action has no event to send.
            if (CutsceneGameObject == null || CutsceneGameObject.Value == null)
            {
                Finish();
                return;
            }

            CutsceneBase = CutsceneGameObject.Value.GetComponent<CutsceneBase>();
            // The boolean result is ignored, and the action finishes whether or not the cutscene
            // started.
            FreeBladesNetworkPlayer.StartCutsceneSynchronized(synchronization, CutsceneBase, this.Fsm.GameObject);

            Finish();
        }
    }
}
