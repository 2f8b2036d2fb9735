/*
 * Factory for event ID 90. Int 0 of the timeline event data is cast to the blend type used for the
 * fade-in.
 */
using UnityEngine;

namespace SolvaVo.FreeBlades
{
	public class CTE_VirtualCameraEnable_Factory : CutsceneTimeline.CutsceneTimelineEventFactory
	{
		public const int ID = 90;
		public override CutsceneTimelineEvent Create(CutsceneTimeline cutsceneTimeline, CutsceneTimeline.TimelineEvent timelineEvent)
		{
			return new CTE_VirtualCameraEnable(
				(BrinoVel.Utils.MassBlendType)timelineEvent.intValues[0]
			);
		}
	}
}
