/*
 * Two timeline event factories build the same global talk-mode event with a fixed priority: Banter
 * for ID 2120 and Cutscene for ID 2130. Neither reads the timeline event's data.
 */
using UnityEngine;

namespace SolvaVo.FreeBlades
{
	public class CTE_SetGlobalTalkModeBanter_Factory : CutsceneTimeline.CutsceneTimelineEventFactory
	{
		public const int ID = 2120;
		public override CutsceneTimelineEvent Create(CutsceneTimeline cutsceneTimeline, CutsceneTimeline.TimelineEvent timelineEvent)
		{
			return new CTE_SetGlobalTalkMode(TalkPriority.Banter);
		}
	}

	public class CTE_SetGlobalTalkCutsceneBanter_Factory : CutsceneTimeline.CutsceneTimelineEventFactory
	{
		public const int ID = 2130;
		public override CutsceneTimelineEvent Create(CutsceneTimeline cutsceneTimeline, CutsceneTimeline.TimelineEvent timelineEvent)
		{
			return new CTE_SetGlobalTalkMode(TalkPriority.Cutscene);
		}
	}
}
