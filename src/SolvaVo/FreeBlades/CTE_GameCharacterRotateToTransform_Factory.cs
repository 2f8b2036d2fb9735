/*
 * Builds the rotate event from a timeline entry: gameObjectValues[0] is the target object and
 * intValues[0] is cast to the blend type; ID is 320.
 */
using BrinoVel.Utils;

namespace SolvaVo.FreeBlades {
	public class CTE_GameCharacterRotateToTransform_Factory : CutsceneTimeline.CutsceneTimelineEventFactory {
		public const int ID = 320;
		
		public override CutsceneTimelineEvent Create(CutsceneTimeline cutsceneTimeline, CutsceneTimeline.TimelineEvent timelineEvent) {
			return new CTE_GameCharacterRotateToTransform(
				timelineEvent.gameObjectValues[0],
				(MassBlendType)timelineEvent.intValues[0]
			);
		}
	}
}
