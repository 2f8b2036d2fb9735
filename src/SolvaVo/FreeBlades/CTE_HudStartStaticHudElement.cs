/*
 * Creates a static HUD element from a prefab under an integer key when the event starts, or on
 * skip if it never started. Init returns true when the prefab is null or
 * Hud.CreateStaticHudElement returns null, and StartEvent then reports the event finished.
 */
using UnityEngine;

namespace SolvaVo.FreeBlades
{
	public class CTE_HudStartStaticHudElement : CutsceneTimelineEvent
	{
		private GameObject staticHudElementPrefab;

		private int key;

		public CTE_HudStartStaticHudElement(GameObject staticHudElementPrefab, int key)
		{
			this.staticHudElementPrefab = staticHudElementPrefab;
			this.key = key;
		}

		/// <summary>
		/// Left empty because nothing per-run is cached; the prefab and key are fixed at
		/// construction.
		/// </summary>
		public override void ResetEvent(GameObject ownerGameObject)
		{
		}

		public override bool StartEvent(CutsceneTimeline cutsceneTimeline, CutsceneTimeline.Timeline timeline, float start, float length)
		{
			ResetTimer(start, length);
			if (Init(cutsceneTimeline, timeline))
			{
				return true;
			}
			return length <= 0f;
		}

		public override string Info()
		{
			return "CTE_HudStartStaticHudElement key: " + key;
		}

		private bool Init(CutsceneTimeline cutsceneTimeline, CutsceneTimeline.Timeline timeline)
		{
			if (staticHudElementPrefab == null)
			{
				return true;
			}
			if (Hud.CreateStaticHudElement(key, staticHudElementPrefab) == null)
			{
				return true;
			}
			return false;
		}

		public override bool SkipEvent(CutsceneTimeline cutsceneTimeline, CutsceneTimeline.Timeline timeline, bool IsRunning)
		{
			// If the event was running, StartEvent already created the element, so it is not
			// created a second time under the same key.
			if (!IsRunning)
			{
				Init(cutsceneTimeline, timeline);
				return true;
			}
			return true;
		}
	}
}
