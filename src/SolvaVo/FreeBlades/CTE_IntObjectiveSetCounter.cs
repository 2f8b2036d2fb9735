/*
 * Timeline event that overwrites an integer-counter objective's value with a fixed number.
 * CTE_ObjectiveBase finds the objective by id and calls CustomInit. SetCounter is applied only
 * while the objective is running and is an ObjectiveIntCounter.
 */
using SolvaVo.Collections;
using UnityEngine;

namespace SolvaVo.FreeBlades
{
    public class CTE_IntObjectiveSetCounter : CTE_ObjectiveBase
    {
        /// <summary>
        /// Value handed to SetCounter. For example, 5 sets the counter to 5 no matter what it held
        /// before.
        /// </summary>
        public int counter;

        public CTE_IntObjectiveSetCounter(string objectiveId, int counter) : base(objectiveId)
        {
            this.counter = counter;
        }

        public override string Info()
        {
            return "CTE_IntObjectiveSetCounter objectiveId: " + objectiveId + " counter: " + counter;
        }

        /// <summary>
        /// Returns false after SetCounter is applied. Returns true when nothing is done because the
        /// objective is not running or is not an ObjectiveIntCounter.
        /// </summary>
        protected override bool CustomInit(CutsceneTimeline cutsceneTimeline, CutsceneTimeline.Timeline timeline, ObjectiveBase objective)
        {
            if (objective.IsRunning())
            {
                ObjectiveIntCounter objectiveIntCounter = objective as ObjectiveIntCounter;
                if (objectiveIntCounter != null)
                {
                    objectiveIntCounter.SetCounter(counter);
                    return false;
                }
                else
                {
                    return true;
                }
            }
            else
            {
                return true;
            }
        }
    }
}
