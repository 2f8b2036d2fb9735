/*
 * Defines the base for cutscene events. StartEvent begins an event and returns true when it is
 * already finished, RunEvent advances it and returns true when done, and SkipEvent jumps it to its
 * end state. ResetTimer stores start and length for the elapsed-time math in RunEvent.
 */
using UnityEngine;
using static CutsceneTimeline;

namespace SolvaVo.FreeBlades {
    public abstract class CutsceneTimelineEvent {
        protected float timer;
        protected float start;
        protected float length;

        public abstract bool StartEvent(CutsceneTimeline cutsceneTimeline, Timeline timeline, float start, float length);
        public abstract string Info();

        protected void ResetTimer(float start, float length)
        {
            timer = 0.0f;
            this.start = start;
            this.length = length;
        }

        public virtual void ResetEvent(GameObject owner)
        {
        }

        public virtual bool StopEvent()
        {
            return true;
        }

        public virtual bool RunEvent(float _timer, float time)
        {
            // Elapsed time counted from the event's own start. Example: start 1, length 2 and
            // _timer 3.5 give 2.5, so the event reports finished.
            timer = _timer - start;
            return timer >= length;
        }

        public virtual void RunFixedEvent(float time)
        {
        }

        public virtual bool SkipEvent(CutsceneTimeline cutsceneTimeline, Timeline timeline, bool IsRunning)
        {
            // The default does nothing and returns false; the events above override it to return
            // true.
            return false;
        }

        public virtual bool IsWhileRunning(bool IsRunning)
        {
            return IsRunning;
        }

        public virtual bool IsValid()
        {
            return true;
        }
    }
}
