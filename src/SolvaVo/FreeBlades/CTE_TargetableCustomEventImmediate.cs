/*
 * Base for one-shot events that act on the ITargetable component of the timeline's game object.
 * StartEvent does the work through Init at once. A missing object or component, or a true result
 * from InitTargetable, ends the event; otherwise the event lasts its length with no per-frame work
 * here. Skipping before the start still runs Init so the effect is applied, while skipping a
 * running event does nothing more.
 */
using UnityEngine;
using SolvaVo.FreeBlades;
using BrinoVel.Utils;

namespace SolvaVo.FreeBlades
{
	public abstract class CTE_TargetableCustomEventImmediate : CutsceneTimelineEvent
	{
		public override bool StartEvent(CutsceneTimeline cutsceneTimeline, CutsceneTimeline.Timeline timeline, float start, float length)
		{
			ResetTimer(start, length);
			if (Init(cutsceneTimeline, timeline))
			{
				return true;
			}

			return length <= 0;
		}

		private bool Init(CutsceneTimeline cutsceneTimeline, CutsceneTimeline.Timeline timeline)
		{
			GameObject gameObject = timeline.GetTimelineGameObject(cutsceneTimeline);
			if (gameObject == null)
			{
				return true;
			}

			ITargetable targetable = gameObject.GetComponent<ITargetable>();
			if (targetable == null)
			{
				return true;
			}
			return InitTargetable(targetable, cutsceneTimeline, timeline);
		}

		public override bool SkipEvent(CutsceneTimeline cutsceneTimeline, CutsceneTimeline.Timeline timeline, bool IsRunning)
		{
			if(!IsRunning) {
				Init(cutsceneTimeline, timeline);
			}
			return true;
		}

		protected abstract bool InitTargetable(ITargetable targetable, CutsceneTimeline cutsceneTimeline, CutsceneTimeline.Timeline timeline);
	}
}
