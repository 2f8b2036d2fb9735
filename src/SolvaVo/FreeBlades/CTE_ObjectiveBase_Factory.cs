using SolvaVo.Collections;
using UnityEngine;

namespace SolvaVo.FreeBlades
{
    /// <summary>
    /// Adds no members; factories for objective-id events derive from it.
    /// </summary>
    public abstract class CTE_ObjectiveBase_Factory : CutsceneTimeline.CutsceneTimelineEventFactory
    {
    }
}
