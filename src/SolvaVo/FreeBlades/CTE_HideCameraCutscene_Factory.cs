/*
 * Builds the camera-hide event, casting the entry's first int value to CameraCutsceneMode;
 * indexing fails if there is none.
 */
namespace SolvaVo.FreeBlades
{
	public class CTE_HideCameraCutscene_Factory : CutsceneTimeline.CutsceneTimelineEventFactory
	{
		public const int ID = 40;

		public override CutsceneTimelineEvent Create(CutsceneTimeline cutsceneTimeline, CutsceneTimeline.TimelineEvent timelineEvent)
		{
			return new CTE_HideCameraCutscene((CameraCutsceneMode)timelineEvent.intValues[0]);
		}
	}
}
