/*
 * Base for talk events that splits the timeline's start and skip calls into Init, StartEvent and
 * SkipEvent hooks. Init returning true means the target could not be set up, which ends the event
 * at once without starting it. A skip runs Init first only when the event never started, because a
 * running event has already done it.
 */
using UnityEngine;
using SolvaVo.FreeBlades;
using BrinoVel.Utils;

namespace SolvaVo.FreeBlades
{
	public abstract class CTE_TalkAction : CutsceneTimelineEvent
	{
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

			StartEvent();
			// A length of zero or less reports finished right after the start hook.
			return length <= 0;
		}

		public override bool SkipEvent(CutsceneTimeline cutsceneTimeline, CutsceneTimeline.Timeline timeline, bool IsRunning)
		{
			if(!IsRunning) { // jeżeli event nie był uruchomiony to zainituj event, bo jeżeli nie to init został już wykonany przez uruchomieniem eventu
				if(!Init(cutsceneTimeline, timeline)) {
					SkipEvent(IsRunning);
				}
			}
			else {
				SkipEvent(IsRunning);
			}
			return true;
		}

		protected abstract bool Init(CutsceneTimeline cutsceneTimeline, CutsceneTimeline.Timeline timeline);
		protected abstract void StartEvent();
		protected abstract void SkipEvent(bool IsRunning);
	}
}
