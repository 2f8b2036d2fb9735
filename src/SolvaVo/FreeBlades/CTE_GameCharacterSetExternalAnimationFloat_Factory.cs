/*
 * Builds the external float event from a timeline entry; intValues[0] is the blend type and
 * intValues[1] the external number, an order unlike the constructor's; ID is 750.
 */
using BrinoVel.Utils;

namespace SolvaVo.FreeBlades {
	public class CTE_GameCharacterSetExternalAnimationFloat_Factory : CutsceneTimeline.CutsceneTimelineEventFactory {
		public const int ID = 750;

		public override CutsceneTimelineEvent Create(CutsceneTimeline cutsceneTimeline, CutsceneTimeline.TimelineEvent timelineEvent) {
			return new CTE_GameCharacterSetExternalAnimationFloat(
				timelineEvent.intValues[1],
				timelineEvent.stringValues[0],
				timelineEvent.floatValues[0],
				(MassBlendType)timelineEvent.intValues[0]
			);
		}
	}
}
