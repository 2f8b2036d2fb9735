/*
 * Builds the volume event with the entry's first float value as the target music volume.
 */
namespace SolvaVo.FreeBlades
{
	public class CTE_MusicVolume_Factory : CutsceneTimeline.CutsceneTimelineEventFactory
	{
		public const int ID = 107;

		public override CutsceneTimelineEvent Create(CutsceneTimeline cutsceneTimeline, CutsceneTimeline.TimelineEvent timelineEvent)
		{
			return new CTE_MusicVolume(timelineEvent.floatValues[0]);
		}
	}
}
