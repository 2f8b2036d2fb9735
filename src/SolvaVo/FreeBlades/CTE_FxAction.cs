/*
 * Base for effect events on a resolved target. StartEvent resolves targetGameObject and
 * targetGameObjectType into activeTargetGameObject and calls FxStartEvent only when that yields an
 * object. SkipEvent never calls FxStartEvent itself; it hands over to AudioSourceSkipEvent,
 * resolving the target first when the event had not yet run.
 */
using UnityEngine;

namespace SolvaVo.FreeBlades
{
    public abstract class CTE_FxAction : CutsceneTimelineEvent
    {
        protected CutsceneTimeline.TimelineGameObjectType targetGameObjectType;
        protected GameObject targetGameObject;
        protected GameObject activeTargetGameObject;

        protected abstract void FxStartEvent();

        protected abstract void AudioSourceSkipEvent(bool IsRunning);

        public override void ResetEvent(GameObject ownerGameObject)
        {
        }

        public override bool StartEvent(CutsceneTimeline cutsceneTimeline, CutsceneTimeline.Timeline timeline, float start, float length)
        {
            ResetTimer(start, length);

            if (Init(cutsceneTimeline, timeline)) return true;

            FxStartEvent();

            if (length <= 0) return true;

            return false;
        }

        bool Init(CutsceneTimeline cutsceneTimeline, CutsceneTimeline.Timeline timeline)
        {
            activeTargetGameObject = CutsceneTimeline.Timeline.GetTimelineGameObjectTarget(targetGameObject, targetGameObjectType, cutsceneTimeline);
            if (activeTargetGameObject == null) return true;

            return false;
        }

        public override bool SkipEvent(CutsceneTimeline cutsceneTimeline, CutsceneTimeline.Timeline timeline, bool IsRunning)
        {
            if (!IsRunning)
            {
                // If the lookup fails here the skip hook is not called, so the skip does nothing.
                if (!Init(cutsceneTimeline, timeline)) AudioSourceSkipEvent(IsRunning);
            }
            else AudioSourceSkipEvent(IsRunning);

            return true;
        }
    }
}
