/*
 * A timeline event that moves the global game time scale from its current value to a target over
 * the event's length through TimeScaleManager, using a MassBlendType curve. A flag passed on each
 * call says whether audio pitch should follow the time scale. A zero length or a skip sets the
 * target at once.
 */
using BrinoVel.Utils;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;


namespace SolvaVo.FreeBlades
{
    public class CTE_SetGameTimeScale : CutsceneTimelineEvent
    {
        private MassBlendType blend;

        /// <summary>
        /// Read from TimeScaleManager when the event starts, so the blend begins at whatever scale
        /// is active then.
        /// </summary>
        private float startValue;
        private float targetValue;
        bool changePitch;
     
        public CTE_SetGameTimeScale(MassBlendType blend, float targetValue, bool changePitch)
        {
            this.blend = blend;
            this.targetValue = targetValue;
            this.changePitch = changePitch;
        }

        public override void ResetEvent(GameObject ownerGameObject)
        {
        }

        public override string Info()
        {
            return "CTE_SetGameTimeScale blend: " + blend + " targetValue: " + targetValue;
        }

        public override bool StartEvent(CutsceneTimeline cutsceneTimeline, CutsceneTimeline.Timeline timeline, float start, float length)
        {
            ResetTimer(start, length);

            // For a zero or negative length there is no blending: the target is applied and the
            // event finishes, so RunEvent never divides by zero.
            if (length <= 0)
            {
                TimeScaleManager.SetGameTimeScale(targetValue, changePitch);
                return true;
            }

            startValue = TimeScaleManager.GetGameTimeScale();

            if (length <= 0)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Elapsed time is measured from start on the timeline clock. For example, start 0, length
        /// 2 and timeline time 0.5 give progress 0.25 between startValue and targetValue.
        /// </summary>
        public override bool RunEvent(float _timer, float time)
        {
            timer = _timer - start;

            float progress =  timer / length;

            TimeScaleManager.SetGameTimeScale(MassBlendTypeUtils.Blend(startValue, targetValue, progress, this.blend), changePitch) ;
            bool done = timer >= length;

            return done;
        }

        /// <summary>
        /// Applies the final value whether or not the event was running, so a skipped cutscene
        /// always leaves the target time scale in place.
        /// </summary>
        public override bool SkipEvent(CutsceneTimeline cutsceneTimeline, CutsceneTimeline.Timeline timeline, bool IsRunning)
        {
            TimeScaleManager.SetGameTimeScale(targetValue, changePitch);
            return true;
        }
    }


    public class CTE_SetGameTimeScale_Factory : CutsceneTimeline.CutsceneTimelineEventFactory
    {
        public const int ID = 0x00000366;

        public override CutsceneTimelineEvent Create(CutsceneTimeline cutsceneTimeline, CutsceneTimeline.TimelineEvent timelineEvent)
        {
            return new CTE_SetGameTimeScale((MassBlendType)timelineEvent.intValues[0], timelineEvent.floatValues[0], timelineEvent.boolValues[0]);
        }
    }

}
