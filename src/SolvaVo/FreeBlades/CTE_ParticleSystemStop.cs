/*
 * A cutscene timeline event that stops the particle system held by its CTE_ParticleSystemAction
 * base, plus the factory that builds it for a timeline entry.
 */
using System;
using UnityEngine;


namespace SolvaVo.FreeBlades
{

    [Serializable]
    public class CTE_ParticleSystemStop : CTE_ParticleSystemAction
    {
        public CTE_ParticleSystemStop()
        {

        }

        public override string Info()
        {
            return "CTE_ParticleSystemStop";
        }

        protected override void ParticleSystemStartEvent()
        {
           particleSystem.Stop();
        }

        /// <summary>
        /// When the event is skipped before it began, the stop is applied here so the result
        /// matches normal playback; if it was running, the start step already stopped it.
        /// </summary>
        protected override void ParticleSystemSkipEvent(bool IsRunning)
        {
            if (!IsRunning)
            {   
                particleSystem.Stop();
            }
        }
    }


    public class CTE_ParticleSystemStop_Factory : CutsceneTimeline.CutsceneTimelineEventFactory
    {
        public const int ID = 0x000001FE;

        public override CutsceneTimelineEvent Create(CutsceneTimeline cutsceneTimeline, CutsceneTimeline.TimelineEvent timelineEvent)
        {
            return new CTE_ParticleSystemStop();
        }
    }

}
