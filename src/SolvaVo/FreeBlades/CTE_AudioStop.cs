/*
 * Stops an audio source as a cutscene timeline event. The base CTE_AudioAction supplies
 * audioSource and calls the two overridden hooks. The factory builds an instance without reading
 * any values from the timeline event.
 */
using UnityEngine;

namespace SolvaVo.FreeBlades
{
    public class CTE_AudioStop : CTE_AudioAction
    {
        public CTE_AudioStop()
        {
        }

        public override string Info() {

            return "CTE_AudioStop";
        }


        protected override void AudioSourceStartEvent()
        {
            audioSource.Stop();
        }

        /// <summary>
        /// Stop is called here only when IsRunning is false; a running event makes no call.
        /// </summary>
        protected override void AudioSourceSkipEvent(bool IsRunning)
        {
            if (!IsRunning)
            {
                audioSource.Stop();
            }
        }

    }

    public class CTE_AudioStop_Factory : CutsceneTimeline.CutsceneTimelineEventFactory
    {
        public const int ID = 431;

        public override CutsceneTimelineEvent Create(CutsceneTimeline cutsceneTimeline, CutsceneTimeline.TimelineEvent timelineEvent)
        {
            return new CTE_AudioStop();
        }
    }
}
