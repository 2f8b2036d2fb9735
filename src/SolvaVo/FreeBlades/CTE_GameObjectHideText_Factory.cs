/*
 * Maps timeline event ID 421 to a parameterless hide-text event, and none of the timeline event's
 * stored values are read.
 */
using UnityEngine;

namespace SolvaVo.FreeBlades
{
	public class CTE_GameObjectHideText_Factory : CutsceneTimeline.CutsceneTimelineEventFactory
	{
		public new const int ID = 421;

		public override CutsceneTimelineEvent Create(CutsceneTimeline cutsceneTimeline, CutsceneTimeline.TimelineEvent timelineEvent)
		{
			return new CTE_GameObjectHideText();
		}
	}
}
