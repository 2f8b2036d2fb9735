/*
 * PlayMaker action that finishes an objective by id. It forwards the synchronization mode and the
 * id to FreeBladesNetworkPlayer.FinishObjective, then ends in the same OnEnter.
 */
using SolvaVo.Collections;
using HutongGames.PlayMaker;
using UnityEngine;

namespace SolvaVo.FreeBlades
{
    [ActionCategory("Objective")]
    [Tooltip("Finish objective")]
    public class FsmFinishObjective : FsmStateActionWithComment
    {
        [RequiredField]
        public FsmString objectiveId;

        [Tooltip("Jaki jest typ synchronizacji networkingowej")]
        public SynchronizationType synchronization;

        public override void Reset()
        {
            // Only objectiveId is reset; synchronization keeps its value.
            this.objectiveId = "";
        }

        public override void OnEnter()
        {
            // Run comes before Finish, so the action completes right after issuing the call.
            Run();
            Finish();
        }

        private void Run()
        {
            FreeBladesNetworkPlayer.FinishObjective(synchronization, objectiveId.Value);
        }
    }
}
