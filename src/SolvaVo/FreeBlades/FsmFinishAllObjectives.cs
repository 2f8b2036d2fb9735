/*
 * PlayMaker action that finishes every objective through the ObjectiveManager. It does nothing
 * when no manager instance is available, and it finishes in the same frame either way.
 */
using SolvaVo.Collections;
using HutongGames.PlayMaker;
using UnityEngine;

namespace SolvaVo.FreeBlades
{
    [ActionCategory("Objective")]
    [Tooltip("Finish all objectives")]
    public class FsmFinishAllObjectives : FsmStateActionWithComment
    {
        public override void OnEnter()
        {
            Run();
            Finish();
        }

        private void Run()
        {
            // InstanceOnDisable may be null. In that case the action completes without touching
            // any objective.
            ObjectiveManager objectiveManager = ObjectiveManager.InstanceOnDisable;
            if (objectiveManager != null)
            {
                objectiveManager.FinishAllObjectives();
            }
        }
    }
}
