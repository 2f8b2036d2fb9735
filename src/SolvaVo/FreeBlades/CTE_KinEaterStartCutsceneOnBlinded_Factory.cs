/*
 * Builds the blinded-watch event with the entry's first GameObject value as the object holding the
 * cutscene to start.
 */
namespace SolvaVo.FreeBlades
{
	public class CTE_KinEaterStartCutsceneOnBlinded_Factory : CutsceneTimeline.CutsceneTimelineEventFactory
	{
		public const int ID = 950;

		public override CutsceneTimelineEvent Create(CutsceneTimeline cutsceneTimeline, CutsceneTimeline.TimelineEvent timelineEvent)
		{
			return new CTE_KinEaterStartCutsceneOnBlinded(timelineEvent.gameObjectValues[0]);
		}
	}
}
