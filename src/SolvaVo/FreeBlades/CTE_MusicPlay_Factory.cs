/*
 * Reads object value 0 as a MusicSet (null when it is another type), bools 0 and 1 as IgnoreStart
 * and Synchronize, and string 0, or an empty string when absent.
 */
using SFX;

namespace SolvaVo.FreeBlades
{
	public class CTE_MusicPlay_Factory : CutsceneTimeline.CutsceneTimelineEventFactory
	{
		public const int ID = 105;

		public override CutsceneTimelineEvent Create(CutsceneTimeline cutsceneTimeline, CutsceneTimeline.TimelineEvent timelineEvent)
		{
			return new CTE_MusicPlay(timelineEvent.objectValues[0] as MusicSet, timelineEvent.boolValues[0], timelineEvent.boolValues[1], ((timelineEvent.stringValues == null || timelineEvent.stringValues.Length == 0) ? "" : timelineEvent.stringValues[0]));
		}
	}
}
