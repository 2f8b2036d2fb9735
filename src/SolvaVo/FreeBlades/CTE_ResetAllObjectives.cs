/*
 * Timeline event that resets every objective through the ObjectiveManager that
 * CTE_ObjectiveManagerBase supplies. Info gives a fixed debug label.
 */
using SolvaVo.Collections;
using UnityEngine;

namespace SolvaVo.FreeBlades
{
    public class CTE_ResetAllObjectives : CTE_ObjectiveManagerBase
    {
        public CTE_ResetAllObjectives()
        {
        }

        public override string Info()
        {
            return "CTE_ResetAllObjectives";
        }

        /// <summary>
        /// Always applies the reset and returns false, because the base class only calls this when
        /// a manager exists.
        /// </summary>
        protected override bool CustomInit(CutsceneTimeline cutsceneTimeline, CutsceneTimeline.Timeline timeline, ObjectiveManager objectiveManager)
        {
            objectiveManager.ResetAllObjectives();
            return false;
        }
    }
}
