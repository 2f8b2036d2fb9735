/*
 * A timeline event that shows the camera's cutscene presentation in a given CameraCutsceneMode,
 * for the event's length. The mode comes from the entry's first int. A skip shows it again with a
 * zero duration.
 */
using UnityEngine;

namespace SolvaVo.FreeBlades
{
    public class CTE_ShowCameraCutscene : CutsceneTimelineEvent
    {
        private CameraCutsceneMode mode;

        public CTE_ShowCameraCutscene(CameraCutsceneMode mode)
        {
            this.mode = mode;
        }

        public override string Info()
        {
            return "CTE_ShowCameraCutscene mode: " + mode;
        }

        /// <summary>
        /// The show call happens before the length check, so a zero-length event still makes it,
        /// with zero duration.
        /// </summary>
        public override bool StartEvent(CutsceneTimeline cutsceneTimeline, CutsceneTimeline.Timeline timeline, float start, float length)
        {
            ResetTimer(start, length);
            CameraCutscene.Show(length, mode);

            if (length <= 0)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Shows with a zero duration in the same mode, whether or not the event was running.
        /// </summary>
        public override bool SkipEvent(CutsceneTimeline cutsceneTimeline, CutsceneTimeline.Timeline timeline, bool IsRunning)
        {
            CameraCutscene.Show(0f, mode);
            return true;
        }
    }


    public class CTE_ShowCameraCutscene_Factory : CutsceneTimeline.CutsceneTimelineEventFactory
    {
        public const int ID = 0x0000001E;

        public override CutsceneTimelineEvent Create(CutsceneTimeline cutsceneTimeline, CutsceneTimeline.TimelineEvent timelineEvent)
        {
            return new CTE_ShowCameraCutscene((CameraCutsceneMode)timelineEvent.intValues[0]);
        }
    }
}
