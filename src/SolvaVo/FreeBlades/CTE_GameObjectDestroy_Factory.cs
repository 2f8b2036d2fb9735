/*
 * Maps timeline event ID 780 to a destroy event, taking the immediate flag from boolValues[0].
 */
using UnityEngine;

namespace SolvaVo.FreeBlades
{
	public class CTE_GameObjectDestroy_Factory : CutsceneTimeline.CutsceneTimelineEventFactory
	{
		public new const int ID = 780;

		public override CutsceneTimelineEvent Create(CutsceneTimeline cutsceneTimeline, CutsceneTimeline.TimelineEvent timelineEvent)
		{
			return new CTE_GameObjectDestroy(timelineEvent.boolValues[0]);
		}
	}
}
