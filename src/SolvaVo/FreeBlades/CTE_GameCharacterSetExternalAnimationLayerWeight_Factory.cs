/*
 * Builds the external layer weight event from a timeline entry; intValues[0] is the blend type,
 * intValues[1] the external number, stringValues[0] the layer name and floatValues[0] the weight;
 * ID is 670.
 */
using BrinoVel.Utils;

namespace SolvaVo.FreeBlades {
	public class CTE_GameCharacterSetExternalAnimationLayerWeight_Factory : CutsceneTimeline.CutsceneTimelineEventFactory {
		public const int ID = 670;

		public override CutsceneTimelineEvent Create(CutsceneTimeline cutsceneTimeline, CutsceneTimeline.TimelineEvent timelineEvent) {
			return new CTE_GameCharacterSetExternalAnimationLayerWeight(
				timelineEvent.intValues[1],
				timelineEvent.stringValues[0],
				timelineEvent.floatValues[0],
				(MassBlendType)timelineEvent.intValues[0]
			);
		}
	}
}
