/*
 * Builds the animation weight event from a timeline entry, with floatValues[0] as the weight and
 * intValues[0] cast to the blend type; ID is 680.
 */
using BrinoVel.Utils;

namespace SolvaVo.FreeBlades {
	public class CTE_GameCharacterSetAnimationWeight_Factory : CutsceneTimeline.CutsceneTimelineEventFactory {
		public const int ID = 680;
		
		public override CutsceneTimelineEvent Create(CutsceneTimeline cutsceneTimeline, CutsceneTimeline.TimelineEvent timelineEvent) {
			return new CTE_GameCharacterSetAnimationWeight(
				timelineEvent.floatValues[0],
				(MassBlendType)timelineEvent.intValues[0]
			);
		}
	}
}
