/*
 * A timeline event that fades SFXManager's local sound-effect volume from its current value to a
 * target over the event's length. It uses Unity's Mathf.Lerp, whose factor is clamped to 0..1. A
 * zero length or a skip sets the target immediately. The event needs no target object, so IsValid
 * is always true.
 */
using System;
using UnityEngine;
using FX;
using SFX;

namespace SolvaVo.FreeBlades
{
    
    [Serializable]
    public class CTE_SfxVolume : CutsceneTimelineEvent
    {
        private float TargetVolume;
        /// <summary>
        /// Overwritten in StartEvent with the live volume. The initial 1 is used only if RunEvent
        /// were reached without a start.
        /// </summary>
        private float BeginVolume = 1;
        public CTE_SfxVolume(float TargetVolume)
        {
            this.TargetVolume = TargetVolume;
        }

        public override void ResetEvent(GameObject ownerGameObject)
        {
        }

        public override string Info()
        {
            return "CTE_SfxVolume " + this.TargetVolume;
        }

        /// <summary>
        /// The current volume is recorded before a zero-length event overwrites it.
        /// </summary>
        public override bool StartEvent(CutsceneTimeline cutsceneTimeline, CutsceneTimeline.Timeline timeline, float start, float length)
        {
            ResetTimer(start, length);
            BeginVolume = SFXManager.SfxLocalVolume;
            
            if (length <= 0)
            {
                SFXManager.SfxLocalVolume=TargetVolume;
            }

            if (length <= 0)
            {
                return true;
            }
            return false;
        }

        public override bool IsValid()
        {
            return true;
        }

        /// <summary>
        /// Lerp uses the elapsed time since start over length. With begin 1, target 0.2 and length
        /// 4, a timer of 1 gives 0.8. Since Lerp clamps, going past the end holds the target.
        /// </summary>
        public override bool RunEvent(float _timer, float time)
        {
            timer = timer + time;
            timer = _timer - start;
            
            SFXManager.SfxLocalVolume = Mathf.Lerp(BeginVolume, TargetVolume, timer / length);
            return timer >= length;
        }

   
        private bool Init(CutsceneTimeline cutsceneTimeline, CutsceneTimeline.Timeline timeline)
        {
            return false;
        }

      
        /// <summary>
        /// Always forces the final volume, whether or not the event was running.
        /// </summary>
        public override bool SkipEvent(CutsceneTimeline cutsceneTimeline, CutsceneTimeline.Timeline timeline, bool IsRunning)
        {
            SFXManager.SfxLocalVolume = TargetVolume;
            return true;
        }
    }


    public class CTE_SfxVolume_Factory : CutsceneTimeline.CutsceneTimelineEventFactory
    {
        public const int ID = 0x000003EF;
        public override CutsceneTimelineEvent Create(CutsceneTimeline cutsceneTimeline, CutsceneTimeline.TimelineEvent timelineEvent)
        {
            return new CTE_SfxVolume(timelineEvent.floatValues[0]);
        }
    }

}
