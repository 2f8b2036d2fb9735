/*
 * Starts camera fades in and out through CameraFade, using the event's length as the fade
 * duration. A length of zero or less therefore fades at once and also makes StartEvent return
 * true. Skipping calls the same fade with a duration of 0, whether or not the event was running.
 * CTE_FadeOut takes its color from colorValues[0] of the timeline event.
 */
using UnityEngine;

namespace SolvaVo.FreeBlades
{
    public class CTE_FadeIn : CutsceneTimelineEvent
    {
        public CTE_FadeIn()
        {
        }

        public override string Info()
        {
            return "CTE_FadeIn";
        }

        public override bool StartEvent(CutsceneTimeline cutsceneTimeline, CutsceneTimeline.Timeline timeline, float start, float length)
        {
            ResetTimer(start, length);

            CameraFade.FadeIn(length);

            if (length <= 0) return true;

            return false;
        }

        public override bool SkipEvent(CutsceneTimeline cutsceneTimeline, CutsceneTimeline.Timeline timeline, bool IsRunning)
        {
            // Unlike the target-based events, this runs even when IsRunning is true, so a fade
            // already in progress is followed by a zero-length one.
            CameraFade.FadeIn(0);

            return true;
        }
    }

    public class CTE_FadeIn_Factory : CutsceneTimeline.CutsceneTimelineEventFactory
    {
        public const int ID = 10;

        public override CutsceneTimelineEvent Create(CutsceneTimeline cutsceneTimeline, CutsceneTimeline.TimelineEvent timelineEvent)
        {
            return new CTE_FadeIn();
        }
    }

    public class CTE_FadeOut : CutsceneTimelineEvent
    {
        /// <summary>
        /// The black default is overwritten by the constructor, which the factory always calls with
        /// colorValues[0].
        /// </summary>
        public Color color = Color.black;

        public CTE_FadeOut(Color color)
        {
            this.color = color;
        }

        public override string Info()
        {
            return "CTE_FadeOut color: " + color;
        }

        public override bool StartEvent(CutsceneTimeline cutsceneTimeline, CutsceneTimeline.Timeline timeline, float start, float length)
        {
            ResetTimer(start, length);

            // Both the fade duration and the return value come from length; for example, a length
            // of 0.5 fades over 0.5 and returns false, while a length of 0 fades at once and
            // returns true.
            CameraFade.FadeOut(length, color);

            if (length <= 0) return true;

            return false;
        }

        public override bool SkipEvent(CutsceneTimeline cutsceneTimeline, CutsceneTimeline.Timeline timeline, bool IsRunning)
        {
            // The color is passed again, so the immediate fade on skip uses the same color as the
            // timed one.
            CameraFade.FadeOut(0, color);

            return true;
        }
    }

    public class CTE_FadeOut_Factory : CutsceneTimeline.CutsceneTimelineEventFactory
    {
        public const int ID = 20;

        public override CutsceneTimelineEvent Create(CutsceneTimeline cutsceneTimeline, CutsceneTimeline.TimelineEvent timelineEvent)
        {
            return new CTE_FadeOut(timelineEvent.colorValues[0]);
        }
    }
}
