/*
 * Factory for event ID 100. Int 0 of the timeline event data is cast to the blend type used for
 * the fade-out.
 */
using UnityEngine;

namespace SolvaVo.FreeBlades
{
	public class CTE_VirtualCameraDisable_Factory : CutsceneTimeline.CutsceneTimelineEventFactory
	{
		public const int ID = 100;
		public override CutsceneTimelineEvent Create(CutsceneTimeline cutsceneTimeline, CutsceneTimeline.TimelineEvent timelineEvent)
		{
			return new CTE_VirtualCameraDisable(
				(BrinoVel.Utils.MassBlendType)timelineEvent.intValues[0]
			);
		}
	}
}
