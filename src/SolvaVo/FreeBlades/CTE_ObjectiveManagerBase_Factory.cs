using SolvaVo.Collections;
using UnityEngine;

namespace SolvaVo.FreeBlades
{
    /// <summary>
    /// Adds no members; factories for manager-wide events derive from it.
    /// </summary>
    public abstract class CTE_ObjectiveManagerBase_Factory : CutsceneTimeline.CutsceneTimelineEventFactory
    {
    }
}
