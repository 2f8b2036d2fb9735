/*
 * Factory for event ID 450. Int 0 of the timeline event data is the loop count, and the event
 * keeps the owning timeline.
 */
using UnityEngine;

namespace SolvaVo.FreeBlades
{
	public class CTE_While_Factory : CutsceneTimeline.CutsceneTimelineEventFactory
	{
		public const int ID = 450;
		public override CutsceneTimelineEvent Create(CutsceneTimeline cutsceneTimeline, CutsceneTimeline.TimelineEvent timelineEvent)
		{
			return new CTE_While(cutsceneTimeline, timelineEvent.intValues[0]);
		}
	}
}
