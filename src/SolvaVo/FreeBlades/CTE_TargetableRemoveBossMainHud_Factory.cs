/*
 * Factory for timeline event ID 2560. It creates a boss HUD remove event and reads nothing from
 * the event data.
 */
using UnityEngine;

namespace SolvaVo.FreeBlades
{
	public class CTE_TargetableRemoveBossMainHud_Factory : CutsceneTimeline.CutsceneTimelineEventFactory
	{
		public const int ID = 2560;
		public override CutsceneTimelineEvent Create(CutsceneTimeline cutsceneTimeline, CutsceneTimeline.TimelineEvent timelineEvent)
		{
			return new CTE_TargetableRemoveBossMainHud();
		}
	}
}
