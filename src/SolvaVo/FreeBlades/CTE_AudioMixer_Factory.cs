/*
 * Defines a cutscene event that moves an AudioMixer exposed parameter to a target value, and its
 * factory. The change is instant or a linear blend over the event's length. StartEvent reads the
 * current value as the starting point, RunEvent lerps from it each frame, and SkipEvent writes the
 * target directly. The mixer and key come from the timeline event data, not from the timeline's
 * GameObject.
 */
using UnityEngine;
using static CutsceneTimeline;
using UnityEngine.Audio;

namespace SolvaVo.FreeBlades {
    public class CTE_AudioMixer : CutsceneTimelineEvent
    {
        AudioMixer Mixer;
        string Key;
        float TargetValue;
        /// <summary>
        /// Value read from the mixer at start; the start point of the blend.
        /// </summary>
        float BeginValue;

        public CTE_AudioMixer(AudioMixer Mixer, string Key, float TargetValue)
        {
            this.Mixer = Mixer;
            this.Key = Key;
            this.TargetValue = TargetValue;
        }

        public override void ResetEvent(GameObject ownerGameObject)
        {
        }

        public override string Info()
        {
            return "CTE_AudioMixer " + Key + ": " + TargetValue;
        }

        public override bool StartEvent(CutsceneTimeline cutsceneTimeline, Timeline timeline, float start, float length)
        {
            ResetTimer(start, length);

            BeginValue = 0;
            // GetFloat returns false for an unknown key, which ends the event before anything is
            // written.
            if (!Mixer.GetFloat(Key, out BeginValue)) {
                return true;
            }

            if (length <= 0.0f) {
                Mixer.SetFloat(Key, TargetValue);
            }

            return length <= 0.0f;
        }

        public override bool IsValid()
        {
            return Mixer != null && !string.IsNullOrEmpty(Key);
        }

        public override bool RunEvent(float _timer, float time)
        {
            timer += time;
            timer = _timer - start;
            // Mathf.Lerp clamps its fraction to 0..1, so overshooting length on the last frame
            // still writes exactly TargetValue. Example: begin -80, target 0, halfway writes -40.
            Mixer.SetFloat(Key, Mathf.Lerp(BeginValue, TargetValue, timer / length));
            return timer >= length;
        }

        bool Init(CutsceneTimeline cutsceneTimeline, Timeline timeline)
        {
            return false;
        }

        public override bool SkipEvent(CutsceneTimeline cutsceneTimeline, Timeline timeline, bool IsRunning)
        {
            // Writes the target even when the event never started, because this event needs no
            // Init lookup.
            Mixer.SetFloat(Key, TargetValue);
            return true;
        }
    }

    public class CTE_AudioMixer_Factory : CutsceneTimelineEventFactory
    {
        public const int ID = 108;

        public override CutsceneTimelineEvent Create(CutsceneTimeline cutsceneTimeline, TimelineEvent timelineEvent)
        {
            return new CTE_AudioMixer(
                (AudioMixer)timelineEvent.objectValues[0],
                timelineEvent.stringValues[0],
                timelineEvent.floatValues[0]
            );
        }
    }
}
