/*
 * Hides the cutscene camera in a configured mode by passing the event length to
 * CameraCutscene.Hide, and reports the event finished at once when that length is zero or
 * negative.
 */
using UnityEngine;

namespace SolvaVo.FreeBlades
{
	public class CTE_HideCameraCutscene : CutsceneTimelineEvent
	{
		private CameraCutsceneMode mode;

		public CTE_HideCameraCutscene(CameraCutsceneMode mode)
		{
			this.mode = mode;
		}

		public override string Info()
		{
			return "CTE_HideCameraCutscene mode: " + mode;
		}

		public override bool StartEvent(CutsceneTimeline cutsceneTimeline, CutsceneTimeline.Timeline timeline, float start, float length)
		{
			ResetTimer(start, length);
			CameraCutscene.Hide(length, mode);
			return length <= 0f;
		}

		public override bool SkipEvent(CutsceneTimeline cutsceneTimeline, CutsceneTimeline.Timeline timeline, bool IsRunning)
		{
			// Skipping uses zero duration whether or not the event was running, so the hide
			// completes at once.
			CameraCutscene.Hide(0f, mode);
			return true;
		}
	}
}
