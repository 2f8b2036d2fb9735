/*
 * A timeline event that asks the post-processing stack to refresh once when it starts and again on
 * every frame it runs. Timing and completion are left to the base class's RunEvent. Skipping does
 * no work, so a skipped event never refreshes.
 */
using UnityEngine;
using UnityEngine.Rendering;
using UnityEngine.Rendering.PostProcessing;

namespace SolvaVo.FreeBlades
{
    public class CTE_PostProcessRefresh : CutsceneTimelineEvent
    {
        public CTE_PostProcessRefresh()
        {

        }

        public override void ResetEvent(GameObject ownerGameObject)
        {
        }

        public override string Info()
        {
            return "CTE_PostProcessRefresh";
        }

        /// <summary>
        /// The refresh happens before the length check, so a zero-length event still refreshes
        /// once.
        /// </summary>
        public override bool StartEvent(CutsceneTimeline cutsceneTimeline, CutsceneTimeline.Timeline timeline, float start, float length)
        {
            ResetTimer(start, length);
            PostProcessManagerRefresh.Refresh();

            if (length <= 0)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Refreshes every frame, then lets the base decide whether the event's time is over.
        /// </summary>
        public override bool RunEvent(float _timer, float time)
        {
            PostProcessManagerRefresh.Refresh();
            return base.RunEvent(_timer, time);
        }

        public override bool SkipEvent(CutsceneTimeline cutsceneTimeline, CutsceneTimeline.Timeline timeline, bool IsRunning)
        {
            return true;
        }
    }


    public class CTE_PostProcessRefresh_Factory : CutsceneTimeline.CutsceneTimelineEventFactory
    {
        public const int ID = 0x000009BA;

        public override CutsceneTimelineEvent Create(CutsceneTimeline cutsceneTimeline, CutsceneTimeline.TimelineEvent timelineEvent)
        {
            return new CTE_PostProcessRefresh();
        }
    }
}
