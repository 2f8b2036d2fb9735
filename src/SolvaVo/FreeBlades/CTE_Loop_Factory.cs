/*
 * Builds the loop event with the owning timeline and the entry's first int value as the loop
 * count.
 */
namespace SolvaVo.FreeBlades
{
	public class CTE_Loop_Factory : CutsceneTimeline.CutsceneTimelineEventFactory
	{
		public const int ID = 180;

		public override CutsceneTimelineEvent Create(CutsceneTimeline cutsceneTimeline, CutsceneTimeline.TimelineEvent timelineEvent)
		{
			return new CTE_Loop(cutsceneTimeline, timelineEvent.intValues[0]);
		}
	}
}
