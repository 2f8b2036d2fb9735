/*
 * Cutscene event that removes the dynamic text HUD tied to the timeline game object's transform,
 * once at start or on a skip before start.
 */
using UnityEngine;

namespace SolvaVo.FreeBlades
{
	public class CTE_GameObjectHideText : CutsceneTimelineEvent
	{
		GameObject gameObject;

		public CTE_GameObjectHideText()
		{
		}

		public override void ResetEvent(GameObject ownerGameObject)
		{
			gameObject = null;
		}

		public override bool StartEvent(CutsceneTimeline cutsceneTimeline, CutsceneTimeline.Timeline timeline, float start, float length)
		{
			ResetTimer(start, length);
			if (Init(cutsceneTimeline, timeline)) return true;
			HideText();
			return length <= 0f;
		}

		public override string Info()
		{
			return "CTE_GameObjectHideText";
		}

		bool Init(CutsceneTimeline cutsceneTimeline, CutsceneTimeline.Timeline timeline)
		{
			gameObject = timeline.GetTimelineGameObject(cutsceneTimeline);
			if (gameObject == null) return true;
			return false;
		}

		public override bool SkipEvent(CutsceneTimeline cutsceneTimeline, CutsceneTimeline.Timeline timeline, bool IsRunning)
		{
			if (!IsRunning)
			{
				// A missing object on skip returns true without touching the HUD.
				if (Init(cutsceneTimeline, timeline)) return true;
				HideText();
			}
			return true;
		}

		void HideText()
		{
			// Checks for null because ResetEvent clears the field.
			if (gameObject != null)
				Hud.DestroyDynamicTextHud(gameObject.transform);
		}
	}
}
