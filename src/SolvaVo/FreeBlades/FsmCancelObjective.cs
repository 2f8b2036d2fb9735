/*
 * PlayMaker action that cancels an objective by id. On entering the state it forwards the id and
 * the chosen synchronization mode to FreeBladesNetworkPlayer.CancelObjective, then finishes at
 * once.
 */
using SolvaVo.Collections;
using HutongGames.PlayMaker;
using UnityEngine;

namespace SolvaVo.FreeBlades
{
    [ActionCategory("Objective")]
    [Tooltip("Canceluje objective")]
    public class FsmCancelObjective : FsmStateActionWithComment
    {
        [RequiredField]
        public FsmString objectiveId;

        [Tooltip("Jaki jest typ synchronizacji networkingowej")]
        public SynchronizationType synchronization;

        public override void Reset()
        {
            // Only the id is cleared here; synchronization keeps whatever value it had.
            this.objectiveId = "";
        }

        public override void OnEnter()
        {
            // Run comes before Finish, so the cancel request is issued in the same frame the
            // action ends.
            Run();
            Finish();
        }

        private void Run()
        {
            FreeBladesNetworkPlayer.CancelObjective(synchronization, objectiveId.Value);
        }
    }
}
