/*
 * A cutscene timeline event that pauses the particle system held by its CTE_ParticleSystemAction
 * base, plus the factory that builds it for a timeline entry.
 */
using System;
using UnityEngine;


namespace SolvaVo.FreeBlades
{

    [Serializable]
    public class CTE_ParticleSystemPause : CTE_ParticleSystemAction
    {
        public CTE_ParticleSystemPause()
        {

        }

        public override string Info()
        {
            return "CTE_ParticleSystemPause";
        }

        protected override void ParticleSystemStartEvent()
        {
           particleSystem.Pause();
        }

        /// <summary>
        /// When the event is skipped before it began, the pause is applied here so the result
        /// matches normal playback; if it was running, the start step already paused it.
        /// </summary>
        protected override void ParticleSystemSkipEvent(bool IsRunning)
        {
            if (!IsRunning)
            {   
               particleSystem.Pause();
            }
        }
    }


    public class CTE_ParticleSystemPause_Factory : CutsceneTimeline.CutsceneTimelineEventFactory
    {
        public const int ID = 0x00000208;

        public override CutsceneTimelineEvent Create(CutsceneTimeline cutsceneTimeline, CutsceneTimeline.TimelineEvent timelineEvent)
        {
            return new CTE_ParticleSystemPause();
        }
    }

}
