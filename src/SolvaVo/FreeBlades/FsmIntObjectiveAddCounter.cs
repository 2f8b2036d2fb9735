/*
 * PlayMaker action that adds a value to an integer-counter objective, mirroring
 * CTE_IntObjectiveAddCounter for state machines. Unlike the other objective actions here, it calls
 * the objective directly and takes no synchronization mode. It finishes in the same frame whether
 * or not the add happened.
 */
using SolvaVo.Collections;
using HutongGames.PlayMaker;
using UnityEngine;

namespace SolvaVo.FreeBlades
{
    [ActionCategory("Objective")]
    [Tooltip("Add counter to InObjective")]
    public class FsmIntObjectiveAddCounter : FsmStateActionWithComment
    {
        [RequiredField]
        public FsmString objectiveId;

        [Tooltip("O tyle dodaje się counter")]
        public FsmInt counter;

        public override void Reset()
        {
            this.objectiveId = "";
            // Default amount is zero.
            this.counter = 0;
        }

        public override void OnEnter()
        {
            Run();
            Finish();
        }

        private void Run()
        {
            // The add is applied only if the id resolves, the objective is running, and it is an
            // ObjectiveIntCounter. Any failed check is skipped silently. For example, counter 2 on
            // a running int objective passes 2 to AddCounter.
            ObjectiveBase objective = ObjectiveManager.GetObjectiveWithId(objectiveId.Value);
            if (objective != null)
            {
                if (objective.IsRunning())
                {
                    ObjectiveIntCounter objectiveIntCounter = objective as ObjectiveIntCounter;
                    if (objectiveIntCounter != null)
                    {
                        objectiveIntCounter.AddCounter(counter.Value);
                    }
                }
            }
        }
    }
}
