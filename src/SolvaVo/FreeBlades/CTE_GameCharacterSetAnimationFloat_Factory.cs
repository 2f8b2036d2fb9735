/*
 * Builds the float event from a timeline entry: stringValues[0] is the parameter name,
 * floatValues[0] the end value and intValues[0] the blend type; ID is 740.
 */
using BrinoVel.Utils;

namespace SolvaVo.FreeBlades {
	public class CTE_GameCharacterSetAnimationFloat_Factory : CutsceneTimeline.CutsceneTimelineEventFactory {
		public const int ID = 740;

		public override CutsceneTimelineEvent Create(CutsceneTimeline cutsceneTimeline, CutsceneTimeline.TimelineEvent timelineEvent) {
			return new CTE_GameCharacterSetAnimationFloat(
				timelineEvent.stringValues[0],
				timelineEvent.floatValues[0],
				(MassBlendType)timelineEvent.intValues[0]
			);
		}
	}
}
