/*
 * PlayMaker action that fails an objective by id. It calls FreeBladesNetworkPlayer.FailObjective
 * with the synchronization mode and the id's current value, then finishes immediately.
 */
using SolvaVo.Collections;
using HutongGames.PlayMaker;
using UnityEngine;

namespace SolvaVo.FreeBlades
{
    [ActionCategory("Objective")]
    [Tooltip("Failuje objective")]
    public class FsmFailObjective : FsmStateActionWithComment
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
            // Run is called before Finish, so the fail request goes out in the same frame.
            Run();
            Finish();
        }

        private void Run()
        {
            FreeBladesNetworkPlayer.FailObjective(synchronization, objectiveId.Value);
        }
    }
}
