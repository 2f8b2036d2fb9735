/*
 * Cutscene event that passes the timeline's game object and a fixed enable flag to
 * MassUtils.SetActive once, at start or on a skip before start. The enable and disable factories
 * both create it.
 */
using UnityEngine;

namespace SolvaVo.FreeBlades
{
	public class CTE_GameObjectEnable : CutsceneTimelineEvent
	{
		GameObject gameObject;
		bool enable;

		public CTE_GameObjectEnable(bool enable)
		{
			this.enable = enable;
		}

		public override void ResetEvent(GameObject ownerGameObject)
		{
			gameObject = null;
		}

		public override bool StartEvent(CutsceneTimeline cutsceneTimeline, CutsceneTimeline.Timeline timeline, float start, float length)
		{
			ResetTimer(start, length);
			if (Init(cutsceneTimeline, timeline)) return true;
			return length <= 0f;
		}

		public override string Info()
		{
			return "CTE_GameObjectEnable enable: " + enable;
		}

		bool Init(CutsceneTimeline cutsceneTimeline, CutsceneTimeline.Timeline timeline)
		{
			gameObject = timeline.GetTimelineGameObject(cutsceneTimeline);
			// A missing object makes StartEvent return true without any change.
			if (gameObject == null) return true;
			MassUtils.SetActive(gameObject, enable);
			return false;
		}

		public override bool SkipEvent(CutsceneTimeline cutsceneTimeline, CutsceneTimeline.Timeline timeline, bool IsRunning)
		{
			// A running skip does not reapply the flag, because StartEvent already did.
			if (!IsRunning)
				Init(cutsceneTimeline, timeline);
			return true;
		}
	}
}
