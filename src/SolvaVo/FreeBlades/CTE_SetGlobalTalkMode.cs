/*
 * Timeline event that turns on a scene-wide talk mode at a fixed priority when it starts. It turns
 * the mode off when the base run reports finished, or when the event is skipped while running.
 * Init always returns false, so the start hook always runs.
 */
using UnityEngine;
using SolvaVo.FreeBlades;
using BrinoVel.Utils;

namespace SolvaVo.FreeBlades
{
	public class CTE_SetGlobalTalkMode : CTE_TalkAction
	{
		private TalkPriority priority;

		public CTE_SetGlobalTalkMode(TalkPriority priority)
		{
			this.priority = priority;
		}

		public override string Info()
		{
			return "CTE_SetGlobalTalkPriority priority: " + priority;
		}

		public override void ResetEvent(GameObject ownerGameObject)
		{
			base.ResetEvent(ownerGameObject);
		}

		protected override bool Init(CutsceneTimeline cutsceneTimeline, CutsceneTimeline.Timeline timeline)
		{
			return false;
		}

		protected override void StartEvent()
		{
			SceneTalkManager.StartGlobalTalkMode(priority);
		}

		public override bool RunEvent(float _timer, float time)
		{
			bool isFinished = base.RunEvent(_timer, time);
			if(isFinished) {
				SceneTalkManager.StopGlobalTalkMode(priority);
			}
			return isFinished;
		}

		/// <summary>
		/// A skip before the start does nothing here, because the mode was never turned on.
		/// </summary>
		protected override void SkipEvent(bool IsRunning)
		{
			if(IsRunning) {
				SceneTalkManager.StopGlobalTalkMode(priority);
			}
		}
	}
}
