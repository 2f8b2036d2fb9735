/*
 * Builds the scale event from a timeline entry, with vectorValues[0] as the target scale and
 * intValues[0] cast to the blend type; ID is 830.
 */
using BrinoVel.Utils;
using UnityEngine;

namespace SolvaVo.FreeBlades {
	public class CTE_GameCharacterScaleTo_Factory : CutsceneTimeline.CutsceneTimelineEventFactory {
		public const int ID = 830;
		
		public override CutsceneTimelineEvent Create(CutsceneTimeline cutsceneTimeline, CutsceneTimeline.TimelineEvent timelineEvent) {
			return new CTE_GameCharacterScaleTo(
				timelineEvent.vectorValues[0],
				(MassBlendType)timelineEvent.intValues[0]
			);
		}
	}
}
