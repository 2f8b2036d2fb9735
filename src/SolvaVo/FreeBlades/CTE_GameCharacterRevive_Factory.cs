
/*
 * Builds the revive event from a timeline entry, with floatValues[0] as the health percent; ID is
 * 2040.
 */
namespace SolvaVo.FreeBlades {
	public class CTE_GameCharacterRevive_Factory : CutsceneTimeline.CutsceneTimelineEventFactory {
		public const int ID = 2040;
		
		public override CutsceneTimelineEvent Create(CutsceneTimeline cutsceneTimeline, CutsceneTimeline.TimelineEvent timelineEvent) {
			return new CTE_GameCharacterRevive(
				timelineEvent.floatValues[0]
			);
		}
	}
}
