/*
 * Provides a base cutscene event that acts on the AudioSource of the timeline's GameObject, plus a
 * play action and its factory. The base finds the AudioSource in Init and passes control to two
 * hooks. One runs when the event starts, and one runs when it is skipped, told whether it was
 * already running. CTE_AudioPlay sets loop and volume and plays on start. On skip it pauses a
 * running source; for an event that never started, it applies the settings, plays and pauses at
 * once.
 */
using UnityEngine;
using static CutsceneTimeline;

namespace SolvaVo.FreeBlades {
    public abstract class CTE_AudioAction : CutsceneTimelineEvent
    {
        GameObject gameObject;

        protected AudioSource audioSource;

        /// <summary>
        /// Called only after the AudioSource is found; subclasses act on audioSource.
        /// </summary>
        protected abstract void AudioSourceStartEvent();
        /// <summary>
        /// IsRunning tells the hook whether StartEvent already ran for this event.
        /// </summary>
        protected abstract void AudioSourceSkipEvent(bool IsRunning);

        public CTE_AudioAction() {
        }

        public override void ResetEvent(GameObject ownerGameObject)
        {
            gameObject = null;
            audioSource = null;
        }

        public override bool StartEvent(CutsceneTimeline cutsceneTimeline, Timeline timeline, float start, float length)
        {
            ResetTimer(start, length);
            if (Init(cutsceneTimeline, timeline))
            {
                return true;
            }

            AudioSourceStartEvent();

            return length <= 0.0f;
        }

        /// <summary>
        /// Returns true when the object or its AudioSource is missing; no hook is called then.
        /// </summary>
        bool Init(CutsceneTimeline cutsceneTimeline, Timeline timeline)
        {
            gameObject = timeline.GetTimelineGameObject(cutsceneTimeline);
            if (gameObject == null)
            {
                return true;
            }

            audioSource = gameObject.GetComponent<AudioSource>();
            if (audioSource == null)
            {
                return true;
            }
            return false;
        }

        public override bool SkipEvent(CutsceneTimeline cutsceneTimeline, Timeline timeline, bool IsRunning)
        {
            // An event that has not started must find the AudioSource first; a running one reuses
            // the reference from StartEvent.
            if (!IsRunning) {
                if (Init(cutsceneTimeline, timeline)) {
                    return true;
                }
                AudioSourceSkipEvent(IsRunning);
            } else {
                AudioSourceSkipEvent(IsRunning);
            }

            return true;
        }
    }

    public class CTE_AudioPlay : CTE_AudioAction
    {
        bool loop;
        float volume;

        public CTE_AudioPlay(bool loop, float volume)
        {
            this.loop = loop;
            this.volume = volume;
        }

        protected override void AudioSourceStartEvent()
        {
            audioSource.loop = loop;
            audioSource.volume = volume;
            audioSource.Play();
        }

        public override string Info()
        {
            return "CTE_AudioPlay loop: " + loop.ToString() + " volume: " + volume;
        }

        protected override void AudioSourceSkipEvent(bool IsRunning)
        {
            if (IsRunning) {
                audioSource.Pause();
            } else {
                audioSource.loop = loop;
                audioSource.volume = volume;
                // Play followed by Pause leaves the clip paused rather than stopped, with loop and
                // volume already set.
                audioSource.Play();
                audioSource.Pause();
            }
        }
    }

    public class CTE_AudioPlay_Factory : CutsceneTimelineEventFactory {
        public const int ID = 430;

        public override CutsceneTimelineEvent Create(CutsceneTimeline cutsceneTimeline, TimelineEvent timelineEvent)
        {
            return new CTE_AudioPlay(timelineEvent.boolValues[0], timelineEvent.floatValues[0]);
        }
    }
}
