/*
 * Pauses an audio source as a cutscene timeline event. The base CTE_AudioAction supplies
 * audioSource and calls the two overridden hooks. The factory builds an instance without reading
 * any values from the timeline event.
 */
using UnityEngine;

namespace SolvaVo.FreeBlades
{
    public class CTE_AudioPause : CTE_AudioAction
    {
        public CTE_AudioPause()
        {
        }

        public override string Info() {

            return "CTE_AudioPause";
        }


        protected override void AudioSourceStartEvent()
        {
            audioSource.Pause();
        }

        /// <summary>
        /// The pause is issued here only when IsRunning is false; a running event makes no call.
        /// </summary>
        protected override void AudioSourceSkipEvent(bool IsRunning)
        {
            if (!IsRunning)
            {
                audioSource.Pause();
            }
        }

    }

    public class CTE_AudioPause_Factory : CutsceneTimeline.CutsceneTimelineEventFactory
    {
        public const int ID = 432;

        public override CutsceneTimelineEvent Create(CutsceneTimeline cutsceneTimeline, CutsceneTimeline.TimelineEvent timelineEvent)
        {
            return new CTE_AudioPause();
        }
    }
}
