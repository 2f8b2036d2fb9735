/*
 * Maps timeline event ID 280 to an enable-rigidbody event built with true, which clears
 * isKinematic on the target rigidbody.
 */
using UnityEngine;

namespace SolvaVo.FreeBlades
{
	public class CTE_GameObjectEnableRigidbody_Factory : CutsceneTimeline.CutsceneTimelineEventFactory
	{
		public new const int ID = 280;

		public override CutsceneTimelineEvent Create(CutsceneTimeline cutsceneTimeline, CutsceneTimeline.TimelineEvent timelineEvent)
		{
			return new CTE_GameObjectEnableRigidbody(true);
		}
	}
}
