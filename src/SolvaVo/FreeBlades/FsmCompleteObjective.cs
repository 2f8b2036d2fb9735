/*
 * PlayMaker action that completes an objective by id. It passes the id's current value and the
 * synchronization mode to FreeBladesNetworkPlayer.CompleteObjective and finishes in the same
 * OnEnter.
 */
using SolvaVo.Collections;
using HutongGames.PlayMaker;
using UnityEngine;

namespace SolvaVo.FreeBlades
{
    [ActionCategory("Objective")]
    [Tooltip("Kończy objective")]
    public class FsmCompleteObjective : FsmStateActionWithComment
    {
        [RequiredField]
        public FsmString objectiveId;

        [Tooltip("Jaki jest typ synchronizacji networkingowej")]
        public SynchronizationType synchronization;

        public override void Reset()
        {
            // Only objectiveId is reset; synchronization is left unchanged.
            this.objectiveId = "";
        }

        public override void OnEnter()
        {
            // The request is issued first and the action then finishes immediately, so it never
            // stays active across frames.
            Run();
            Finish();
        }

        private void Run()
        {
            FreeBladesNetworkPlayer.CompleteObjective(synchronization, objectiveId.Value);
        }
    }
}
