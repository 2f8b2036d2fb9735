/*
 * Factory for event ID 350. Game object 0 of the timeline event data is the object to be used.
 */
using UnityEngine;

namespace SolvaVo.FreeBlades
{
	public class CTE_UseExternalObject_Factory : CutsceneTimeline.CutsceneTimelineEventFactory
	{
		public const int ID = 350;
		public override CutsceneTimelineEvent Create(CutsceneTimeline cutsceneTimeline, CutsceneTimeline.TimelineEvent timelineEvent)
		{
			return new CTE_UseExternalObject(
				timelineEvent.gameObjectValues[0]
			);
		}
	}
}
