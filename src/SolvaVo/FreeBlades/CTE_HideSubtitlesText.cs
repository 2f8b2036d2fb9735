/*
 * Hides the subtitles text when the event starts, and reports completion at once for a zero or
 * negative length.
 */
using UnityEngine;

namespace SolvaVo.FreeBlades
{
	public class CTE_HideSubtitlesText : CutsceneTimelineEvent
	{
		public override string Info()
		{
			return "CTE_HideSubtitlesText";
		}

		public override bool StartEvent(CutsceneTimeline cutsceneTimeline, CutsceneTimeline.Timeline timeline, float start, float length)
		{
			ResetTimer(start, length);
			SubtitlesText.Hide(null);
			return length <= 0f;
		}

		public override bool SkipEvent(CutsceneTimeline cutsceneTimeline, CutsceneTimeline.Timeline timeline, bool IsRunning)
		{
			// A running event already hid the text in StartEvent, so only a skipped, never-started
			// event hides it here.
			if (!IsRunning)
			{
				SubtitlesText.Hide(null);
			}
			return true;
		}
	}
}
