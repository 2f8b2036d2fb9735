/*
 * Builds the copy event from a timeline entry, reading the external number from intValues[0] and
 * the parameter name from stringValues[0]; ID is 751.
 */
using BrinoVel.Utils;

namespace SolvaVo.FreeBlades {
	public class CTE_GameCharacterCopyToExternalAnimationFloat_Factory : CutsceneTimeline.CutsceneTimelineEventFactory {
		public const int ID = 751;

		public override CutsceneTimelineEvent Create(CutsceneTimeline cutsceneTimeline, CutsceneTimeline.TimelineEvent timelineEvent) {
			return new CTE_GameCharacterCopyToExternalAnimationFloat(
				timelineEvent.intValues[0],
				timelineEvent.stringValues[0]
			);
		}
	}
}
