/*
 * Maps timeline event ID 810 to a parameterless stop-move event, and none of the timeline event's
 * stored values are read.
 */
using UnityEngine;

namespace SolvaVo.FreeBlades
{
	public class CTE_GameCharacterStopMove_Factory : CutsceneTimeline.CutsceneTimelineEventFactory
	{
		public new const int ID = 810;

		public override CutsceneTimelineEvent Create(CutsceneTimeline cutsceneTimeline, CutsceneTimeline.TimelineEvent timelineEvent)
		{
			return new CTE_GameCharacterStopMove();
		}
	}
}
