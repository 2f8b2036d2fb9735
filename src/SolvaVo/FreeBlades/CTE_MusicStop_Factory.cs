/*
 * Reads bool 0 as Synchronize, object value 0 as a MusicSet or null, bool 1 as IgnoreStart, and
 * string 0, or an empty string when none is given.
 */
using SFX;

namespace SolvaVo.FreeBlades
{
	public class CTE_MusicStop_Factory : CutsceneTimeline.CutsceneTimelineEventFactory
	{
		public const int ID = 106;

		public override CutsceneTimelineEvent Create(CutsceneTimeline cutsceneTimeline, CutsceneTimeline.TimelineEvent timelineEvent)
		{
			return new CTE_MusicStop(timelineEvent.boolValues[0], timelineEvent.objectValues[0] as MusicSet, timelineEvent.boolValues[1], ((timelineEvent.stringValues == null || timelineEvent.stringValues.Length == 0) ? "" : timelineEvent.stringValues[0]));
		}
	}
}
