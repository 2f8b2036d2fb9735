/*
 * Timeline event that adds a fixed amount to an integer-counter objective found by id.
 * CTE_ObjectiveBase looks the objective up and calls CustomInit. The add happens only if that
 * objective is running and is an ObjectiveIntCounter.
 */
using SolvaVo.Collections;
using UnityEngine;

namespace SolvaVo.FreeBlades
{
    public class CTE_IntObjectiveAddCounter : CTE_ObjectiveBase
    {
        /// <summary>
        /// Amount handed to AddCounter. It is passed unchanged, so zero or negative values reach
        /// AddCounter as they are.
        /// </summary>
        public int counter;

        public CTE_IntObjectiveAddCounter(string objectiveId, int counter) : base(objectiveId)
        {
            this.counter = counter;
        }

        public override string Info()
        {
            return "CTE_IntObjectiveAddCounter objectiveId: " + objectiveId + " counter: " + counter;
        }

        /// <summary>
        /// Returns false once the add is applied. Returns true when it is skipped because the
        /// objective is not running or is not an ObjectiveIntCounter. StartEvent in the base class
        /// uses this result.
        /// </summary>
        protected override bool CustomInit(CutsceneTimeline cutsceneTimeline, CutsceneTimeline.Timeline timeline, ObjectiveBase objective)
        {
            if (objective.IsRunning())
            {
                ObjectiveIntCounter objectiveIntCounter = objective as ObjectiveIntCounter;
                if (objectiveIntCounter != null)
                {
                    objectiveIntCounter.AddCounter(counter);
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
