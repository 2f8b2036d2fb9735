/*
 * Builds the HUD-element stop event with the entry's first int value as the key of the element to
 * destroy.
 */
namespace SolvaVo.FreeBlades
{
	public class CTE_HudStopStaticHudElement_Factory : CutsceneTimeline.CutsceneTimelineEventFactory
	{
		public const int ID = 2170;

		public override CutsceneTimelineEvent Create(CutsceneTimeline cutsceneTimeline, CutsceneTimeline.TimelineEvent timelineEvent)
		{
			return new CTE_HudStopStaticHudElement(timelineEvent.intValues[0]);
		}
	}
}
