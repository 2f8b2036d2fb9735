/*
 * Creates a subtitles-hide event; the timeline entry carries no parameters, so none of its values
 * are read.
 */
namespace SolvaVo.FreeBlades
{
	public class CTE_HideSubtitlesText_Factory : CutsceneTimeline.CutsceneTimelineEventFactory
	{
		public const int ID = 60;

		public override CutsceneTimelineEvent Create(CutsceneTimeline cutsceneTimeline, CutsceneTimeline.TimelineEvent timelineEvent)
		{
			return new CTE_HideSubtitlesText();
		}
	}
}
