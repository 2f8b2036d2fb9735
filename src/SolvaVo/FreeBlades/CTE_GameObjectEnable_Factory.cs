/*
 * Maps timeline event ID 120 to a game-object enable event built with true, the counterpart of the
 * ID 130 factory.
 */
using UnityEngine;

namespace SolvaVo.FreeBlades
{
	public class CTE_GameObjectEnable_Factory : CutsceneTimeline.CutsceneTimelineEventFactory
	{
		public new const int ID = 120;

		public override CutsceneTimelineEvent Create(CutsceneTimeline cutsceneTimeline, CutsceneTimeline.TimelineEvent timelineEvent)
		{
			return new CTE_GameObjectEnable(true);
		}
	}
}
