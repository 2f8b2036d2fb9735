/*
 * Maps timeline event ID 130 to a game-object enable event built with false, which passes false to
 * MassUtils.SetActive.
 */
using UnityEngine;

namespace SolvaVo.FreeBlades
{
	public class CTE_GameObjectDisable_Factory : CutsceneTimeline.CutsceneTimelineEventFactory
	{
		public new const int ID = 130;

		public override CutsceneTimelineEvent Create(CutsceneTimeline cutsceneTimeline, CutsceneTimeline.TimelineEvent timelineEvent)
		{
			return new CTE_GameObjectEnable(false);
		}
	}
}
