/*
 * Counts passes through its point in the timeline. When its length elapses, it calls LoopCutscene
 * with its own start time until loopCount passes have been made; a loopCount of zero or less loops
 * every time.
 */
using UnityEngine;

namespace SolvaVo.FreeBlades
{
	public class CTE_Loop : CutsceneTimelineEvent
	{
		private CutsceneTimeline cutsceneTimeline;

		private int loopCount;

		private int activeLoopCount;

		public CTE_Loop(CutsceneTimeline cutsceneTimeline, int loopCount)
		{
			this.cutsceneTimeline = cutsceneTimeline;
			this.loopCount = loopCount;
			activeLoopCount = 0;
		}

		public override void ResetEvent(GameObject ownerGameObject)
		{
			activeLoopCount = 0;
		}

		public override string Info()
		{
			return "CTE_Loop loopCount: " + loopCount + " activeLoopCount: " + activeLoopCount;
		}

		public override bool StartEvent(CutsceneTimeline cutsceneTimeline, CutsceneTimeline.Timeline timeline, float start, float length)
		{
			ResetTimer(start, length);
			// This goes up once per start, and ResetEvent sets it back to zero so that a restarted
			// timeline counts afresh.
			activeLoopCount++;
			return length <= 0f;
		}

		public override bool IsValid()
		{
			return cutsceneTimeline != null;
		}

		public override bool RunEvent(float _timer, float time)
		{
			timer = _timer - start;
			if (timer >= length)
			{
				// With loopCount 3, the passes ending with activeLoopCount 1 and 2 loop again, and
				// the third does not.
				if (loopCount <= 0 || (loopCount > 0 && activeLoopCount < loopCount))
				{
					cutsceneTimeline.LoopCutscene(start);
				}
				return true;
			}
			return false;
		}

		public override bool SkipEvent(CutsceneTimeline cutsceneTimeline, CutsceneTimeline.Timeline timeline, bool IsRunning)
		{
			return true;
		}
	}
}
