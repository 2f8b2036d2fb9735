/*
 * Cutscene event that sets isKinematic on the timeline's Rigidbody to the inverse of the enable
 * flag, once at start or on a skip before start.
 */
using UnityEngine;

namespace SolvaVo.FreeBlades
{
	public class CTE_GameObjectEnableRigidbody : CutsceneTimelineEvent
	{
		GameObject gameObject;
		bool enable;

		public CTE_GameObjectEnableRigidbody(bool enable)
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
			return "CTE_GameObjectEnableRigidbody enable: " + enable;
		}

		bool Init(CutsceneTimeline cutsceneTimeline, CutsceneTimeline.Timeline timeline)
		{
			gameObject = timeline.GetTimelineGameObject(cutsceneTimeline);
			if (gameObject == null) return true;
			var rigidbody = gameObject.GetComponent<Rigidbody>();
			// With no Rigidbody, StartEvent returns true and nothing changes.
			if (rigidbody == null) return true;
			// Enable true gives isKinematic false, so physics moves the body. Enable false gives
			// isKinematic true, so physics no longer drives it.
			rigidbody.isKinematic = !enable;
			return false;
		}

		public override bool SkipEvent(CutsceneTimeline cutsceneTimeline, CutsceneTimeline.Timeline timeline, bool IsRunning)
		{
			// A running skip leaves the setting from StartEvent as it is.
			if (!IsRunning)
				Init(cutsceneTimeline, timeline);
			return true;
		}
	}
}
