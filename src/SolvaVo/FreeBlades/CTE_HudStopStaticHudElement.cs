/*
 * Destroys the static HUD element stored under a key, non-immediately on start and immediately on
 * skip. Init returns true when Hud.DestroyStaticHudElement reports failure, which ends the event
 * early.
 */
using UnityEngine;

namespace SolvaVo.FreeBlades
{
	public class CTE_HudStopStaticHudElement : CutsceneTimelineEvent
	{
		private int key;

		public CTE_HudStopStaticHudElement(int key)
		{
			this.key = key;
		}

		public override void ResetEvent(GameObject ownerGameObject)
		{
		}

		public override bool StartEvent(CutsceneTimeline cutsceneTimeline, CutsceneTimeline.Timeline timeline, float start, float length)
		{
			ResetTimer(start, length);
			if (Init(cutsceneTimeline, timeline, immediate: false))
			{
				return true;
			}
			return length <= 0f;
		}

		public override string Info()
		{
			return "CTE_HudStopStaticHudElement key: " + key;
		}

		private bool Init(CutsceneTimeline cutsceneTimeline, CutsceneTimeline.Timeline timeline, bool immediate)
		{
			if (!Hud.DestroyStaticHudElement(key, immediate))
			{
				return true;
			}
			return false;
		}

		public override bool SkipEvent(CutsceneTimeline cutsceneTimeline, CutsceneTimeline.Timeline timeline, bool IsRunning)
		{
			// Runs whether or not the event was running, so a skip always requests immediate
			// destruction, even after StartEvent's non-immediate request.
			Init(cutsceneTimeline, timeline, immediate: true);
			return true;
		}

		public override bool IsWhileRunning(bool IsRunning)
		{
			return false;
		}
	}
}
