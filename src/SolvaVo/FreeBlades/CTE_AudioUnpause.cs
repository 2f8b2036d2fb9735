/*
 * Resumes a paused audio source as a cutscene timeline event. The base CTE_AudioAction supplies
 * audioSource and calls the two overridden hooks. The factory builds an instance without reading
 * any values from the timeline event.
 */
using UnityEngine;

namespace SolvaVo.FreeBlades
{
    public class CTE_AudioUnpause : CTE_AudioAction
    {
        public CTE_AudioUnpause()
        {
        }

        public override string Info() {

            return "CTE_AudioUnpause";
        }


        protected override void AudioSourceStartEvent()
        {
            audioSource.UnPause();
        }

        /// <summary>
        /// UnPause is called here only when IsRunning is false; a running event makes no call.
        /// </summary>
        protected override void AudioSourceSkipEvent(bool IsRunning)
        {
            if (!IsRunning)
            {
                audioSource.UnPause();
            }
        }

    }

    public class CTE_AudioUnpause_Factory : CutsceneTimeline.CutsceneTimelineEventFactory
    {
        public const int ID = 433;

        public override CutsceneTimelineEvent Create(CutsceneTimeline cutsceneTimeline, CutsceneTimeline.TimelineEvent timelineEvent)
        {
            return new CTE_AudioUnpause();
        }
    }
}
