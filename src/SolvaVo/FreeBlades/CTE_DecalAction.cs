/*
 * Base for timeline events that act on a resolved target object, with the action itself left to
 * two abstract hooks. StartEvent resolves the target into activeTargetGameObject and calls
 * AudioSourceStartEvent only when that succeeds. SkipEvent may call AudioSourceSkipEvent and then
 * always calls AudioSourceStartEvent, so a skipped event still performs its start action.
 */
using UnityEngine;

namespace SolvaVo.FreeBlades
{
    public abstract class CTE_DecalAction : CutsceneTimelineEvent
    {
        protected CutsceneTimeline.TimelineGameObjectType targetGameObjectType;
        protected GameObject targetGameObject;
        protected GameObject activeTargetGameObject;

        protected abstract void AudioSourceStartEvent(CutsceneTimeline cutsceneTimeline, CutsceneTimeline.Timeline timeline);

        protected abstract void AudioSourceSkipEvent(bool IsRunning);

        public override void ResetEvent(GameObject ownerGameObject)
        {
        }

        public override bool StartEvent(CutsceneTimeline cutsceneTimeline, CutsceneTimeline.Timeline timeline, float start, float length)
        {
            ResetTimer(start, length);

            if (Init(cutsceneTimeline, timeline)) return true;

            AudioSourceStartEvent(cutsceneTimeline, timeline);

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
                // A not-yet-running event resolves its target first and calls the skip hook only
                // if that worked; a running one already holds activeTargetGameObject from
                // StartEvent.
                if (!Init(cutsceneTimeline, timeline)) AudioSourceSkipEvent(IsRunning);
            }
            else AudioSourceSkipEvent(IsRunning);

            // This call happens whether or not the target resolved above, so subclasses must
            // handle a missing target themselves.
            AudioSourceStartEvent(cutsceneTimeline, timeline);

            return true;
        }
    }
}
