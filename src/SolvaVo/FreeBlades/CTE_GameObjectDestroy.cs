/*
 * Cutscene event that destroys the timeline's game object through InitializerUtils.Destroy,
 * passing the immediate flag through, at start or on a skip before start.
 */
using UnityEngine;

namespace SolvaVo.FreeBlades
{
	public class CTE_GameObjectDestroy : CutsceneTimelineEvent
	{
		GameObject gameObject;
		bool immediate;

		public CTE_GameObjectDestroy(bool immediate)
		{
			this.immediate = immediate;
		}

		public override void ResetEvent(GameObject ownerGameObject)
		{
			gameObject = null;
		}

		public override bool StartEvent(CutsceneTimeline cutsceneTimeline, CutsceneTimeline.Timeline timeline, float start, float length)
		{
			ResetTimer(start, length);
			if (Init(cutsceneTimeline, timeline)) return true;
			// After destroying, the event returns true only for zero or negative length.
			return length <= 0f;
		}

		public override string Info()
		{
			return "CTE_GameObjectDestroy immediate: " + immediate;
		}

		bool Init(CutsceneTimeline cutsceneTimeline, CutsceneTimeline.Timeline timeline)
		{
			gameObject = timeline.GetTimelineGameObject(cutsceneTimeline);
			if (gameObject == null) return true;
			InitializerUtils.Destroy(gameObject, immediate);
			return false;
		}

		public override bool SkipEvent(CutsceneTimeline cutsceneTimeline, CutsceneTimeline.Timeline timeline, bool IsRunning)
		{
			// A running skip does nothing more, because Init already ran at start.
			if (!IsRunning)
				Init(cutsceneTimeline, timeline);
			return true;
		}
	}
}
