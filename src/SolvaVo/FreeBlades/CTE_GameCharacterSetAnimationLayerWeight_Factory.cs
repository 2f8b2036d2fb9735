/*
 * Builds the layer weight event from a timeline entry: stringValues[0] is the layer name,
 * floatValues[0] the target weight and intValues[0] the blend type; ID is 660.
 */
using BrinoVel.Utils;

namespace SolvaVo.FreeBlades {
	public class CTE_GameCharacterSetAnimationLayerWeight_Factory : CutsceneTimeline.CutsceneTimelineEventFactory {
		public const int ID = 660;

		public override CutsceneTimelineEvent Create(CutsceneTimeline cutsceneTimeline, CutsceneTimeline.TimelineEvent timelineEvent) {
			return new CTE_GameCharacterSetAnimationLayerWeight(
				timelineEvent.stringValues[0],
				timelineEvent.floatValues[0],
				(MassBlendType)timelineEvent.intValues[0]
			);
		}
	}
}
