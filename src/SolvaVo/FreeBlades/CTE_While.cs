/*
 * Timeline event that, once its time runs out, asks the cutscene timeline to loop back to the
 * event's start time. Each start counts one pass. With loopCount 0 or less it loops every time;
 * otherwise it loops only while the pass count is below loopCount. A skip just ends it without
 * looping.
 */
using UnityEngine;
using SolvaVo.VirtualCamera;
using BrinoVel.Utils;

namespace SolvaVo.FreeBlades
{
	public class CTE_While : CutsceneTimelineEvent
	{
		private CutsceneTimeline cutsceneTimeline;
		private int loopCount;
		private int activeLoopCount;

		public CTE_While(CutsceneTimeline cutsceneTimeline, int loopCount)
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
			return "CTE_While loopCount: " + loopCount + " activeLoopCount: " + activeLoopCount;
		}

		public override bool StartEvent(CutsceneTimeline cutsceneTimeline, CutsceneTimeline.Timeline timeline, float start, float length)
		{
			ResetTimer(start, length);
			activeLoopCount++;
			return length <= 0;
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
				// Example: with loopCount 3, an activeLoopCount of 1 or 2 loops back, while 3 does
				// not.
				if(loopCount <= 0 || (loopCount > 0 && activeLoopCount < loopCount)) {
					cutsceneTimeline.WhileCutscene(start);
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
