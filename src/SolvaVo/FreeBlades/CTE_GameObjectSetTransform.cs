/*
 * Copies world position from a resolved target onto the timeline's game object, plus rotation and
 * local scale when those flags are set. Init resolves both objects and caches the target's
 * transform. StartEvent copies once, RunEvent copies again on each tick until the timer reaches
 * length, and SkipEvent makes one last copy. ResetEvent clears the cached references, which
 * IsValid checks, so Init must run again.
 */
using UnityEngine;

namespace SolvaVo.FreeBlades
{
    public class CTE_GameObjectSetTransform : CutsceneTimelineEvent
    {
        private GameObject gameObject;
        private CutsceneTimeline.TimelineGameObjectType targetGameObjectType;
        /// <summary>
        /// Transform of activeTargetGameObject, cached by Init and read on every SetPosition call.
        /// </summary>
        private Transform targetTransform;
        private GameObject targetGameObject;
        private GameObject activeTargetGameObject;
        private bool rotate;
        private bool scale;

        public CTE_GameObjectSetTransform(CutsceneTimeline.TimelineGameObjectType targetGameObjectType, GameObject targetGameObject, bool rotate, bool scale)
        {
            this.targetGameObject = targetGameObject;
            this.targetGameObjectType = targetGameObjectType;
            this.rotate = rotate;
            this.scale = scale;
        }

        public override void ResetEvent(GameObject ownerGameObject)
        {
            gameObject = null;
            targetTransform = null;
            activeTargetGameObject = null;
        }

        public override bool StartEvent(CutsceneTimeline cutsceneTimeline, CutsceneTimeline.Timeline timeline, float start, float length)
        {
            ResetTimer(start, length);

            if (Init(cutsceneTimeline, timeline))
                return true;

            if (length <= 0.0f)
            {
                SetPosition();
                return true;
            }

            // With a positive length the object snaps to the target now, before the first RunEvent
            // tick, and keeps following from there.
            SetPosition();

            return length <= 0.0f;
        }

        private void SetPosition()
        {
            gameObject.transform.position = targetTransform.position;

            if (rotate)
                gameObject.transform.rotation = targetTransform.rotation;

            if (scale)
                gameObject.transform.localScale = targetTransform.localScale;
        }

        public override bool IsValid()
        {
            return gameObject != null && targetTransform != null && activeTargetGameObject != null;
        }

        public override bool RunEvent(float _timer, float time)
        {
            // The timer is relative to the event start; for example, _timer 5.5 with start 5 gives
            // 0.5.
            timer = _timer - start;

            SetPosition();

            // Following stops on the tick where the elapsed time reaches length.
            return timer >= length;
        }

        public override string Info()
        {
            return "CTE_GameObjectSetTransform rotate: " + rotate;
        }

        private bool Init(CutsceneTimeline cutsceneTimeline, CutsceneTimeline.Timeline timeline)
        {
            gameObject = timeline.GetTimelineGameObject(cutsceneTimeline);
            if (gameObject == null) return true;

            activeTargetGameObject = CutsceneTimeline.Timeline.GetTimelineGameObjectTarget(targetGameObject, targetGameObjectType, cutsceneTimeline);
            if (activeTargetGameObject == null) return true;
            targetTransform = activeTargetGameObject.transform;

            return false;
        }

        public override bool SkipEvent(CutsceneTimeline cutsceneTimeline, CutsceneTimeline.Timeline timeline, bool IsRunning)
        {
            // A skip before the start resolves the objects first; a failed Init returns before
            // SetPosition can touch null references. A running event reuses what StartEvent
            // cached.
            if (!IsRunning)
                if (Init(cutsceneTimeline, timeline)) 
                    return true;

            SetPosition();

            return true;
        }
    }
}
