/*
 * An abstract base for sound timeline events. StartEvent resolves the active target object from a
 * fixed object or a target type through Init, then hands off to the subclass's
 * AudioSourceStartEvent. Subclasses fill targetGameObject and targetGameObjectType, and SkipEvent
 * calls the subclass skip hook before re-running the start hook.
 */
using UnityEngine;

namespace SolvaVo.FreeBlades
{
    public abstract class CTE_SfxAction : CutsceneTimelineEvent
    {
        protected CutsceneTimeline.TimelineGameObjectType targetGameObjectType;
        /// <summary>
        /// The object given when the event is built. It may be null when the target comes from
        /// targetGameObjectType instead.
        /// </summary>
        protected GameObject targetGameObject;
        /// <summary>
        /// Set by Init on each start or skip.
        /// </summary>
        protected GameObject activeTargetGameObject;

        protected abstract void AudioSourceStartEvent(CutsceneTimeline cutsceneTimeline, CutsceneTimeline.Timeline timeline);

        protected abstract void AudioSourceSkipEvent(bool IsRunning);

        public CTE_SfxAction()
        {

        }

        public override void ResetEvent(GameObject ownerGameObject)
        {
        }

        /// <summary>
        /// If no target object can be resolved, the event ends at once and the subclass start hook
        /// is not called.
        /// </summary>
        public override bool StartEvent(CutsceneTimeline cutsceneTimeline, CutsceneTimeline.Timeline timeline, float start, float length)
        {
            ResetTimer(start, length);
            if (Init(cutsceneTimeline, timeline))
            {
                return true;
            }

            AudioSourceStartEvent(cutsceneTimeline, timeline);

            if (length <= 0)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Returns true when no target could be resolved, which the callers treat as failure.
        /// </summary>
        private bool Init(CutsceneTimeline cutsceneTimeline, CutsceneTimeline.Timeline timeline)
        {
            activeTargetGameObject = CutsceneTimeline.Timeline.GetTimelineGameObjectTarget(targetGameObject, targetGameObjectType, cutsceneTimeline);
            if (activeTargetGameObject == null)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// The skip hook runs for a running event, or for an unstarted one whose target resolves.
        /// After that, the start hook runs in every case, so a skip also performs the start action.
        /// </summary>
        public override bool SkipEvent(CutsceneTimeline cutsceneTimeline, CutsceneTimeline.Timeline timeline, bool IsRunning)
        {
            if (!IsRunning)
            {
                if (!Init(cutsceneTimeline, timeline))
                {
                    AudioSourceSkipEvent(IsRunning);
                }
            }
            else
            {
                AudioSourceSkipEvent(IsRunning);
            }

            AudioSourceStartEvent(cutsceneTimeline, timeline);
            return true;
        }
    }

}
