/*
 * Maps timeline event ID 290 to an enable-rigidbody event built with false, which sets the target
 * rigidbody's isKinematic to true.
 */
using UnityEngine;

namespace SolvaVo.FreeBlades
{
	public class CTE_GameObjectDisableRigidbody_Factory : CutsceneTimeline.CutsceneTimelineEventFactory
	{
		public new const int ID = 290;

		public override CutsceneTimelineEvent Create(CutsceneTimeline cutsceneTimeline, CutsceneTimeline.TimelineEvent timelineEvent)
		{
			return new CTE_GameObjectEnableRigidbody(false);
		}
	}
}
