/*
 * Factory for timeline event ID 2550. It creates a boss HUD add event and reads nothing from the
 * event data.
 */
using UnityEngine;

namespace SolvaVo.FreeBlades
{
	public class CTE_TargetableAddBossMainHud_Factory : CutsceneTimeline.CutsceneTimelineEventFactory
	{
		public const int ID = 2550;
		public override CutsceneTimelineEvent Create(CutsceneTimeline cutsceneTimeline, CutsceneTimeline.TimelineEvent timelineEvent)
		{
			return new CTE_TargetableAddBossMainHud();
		}
	}
}
