/*
 * Starts the cutscene on a timeline's game object only when two configured targets resolve to the
 * same game object. The factory reads each target's kind from intValues and its object from
 * gameObjectValues, at index 0 for the first target and index 1 for the second. Init resolves both
 * targets through GetTimelineGameObjectTarget and compares them. StartEvent and SkipEvent share
 * Init, and ResetEvent has no per-run state to clear.
 */
using UnityEngine;

namespace SolvaVo.FreeBlades
{
    public class CTE_CutsceneStartIf : CutsceneTimelineEvent
    {
        /// <summary>
        /// Each kind and object pair is resolved together, so the first pair comes from
        /// intValues[0] with gameObjectValues[0], and the second from index 1 of both arrays.
        /// </summary>
        CutsceneTimeline.TimelineGameObjectType targetGameObjectType;
        GameObject targetGameObject;

        CutsceneTimeline.TimelineGameObjectType targetGameObjectType2;
        GameObject targetGameObject2;

        public CTE_CutsceneStartIf(CutsceneTimeline.TimelineGameObjectType targetGameObjectType, GameObject targetGameObject,
            CutsceneTimeline.TimelineGameObjectType targetGameObjectType2, GameObject targetGameObject2)
        {
            this.targetGameObjectType = targetGameObjectType;
            this.targetGameObject = targetGameObject;

            this.targetGameObjectType2 = targetGameObjectType2;
            this.targetGameObject2 = targetGameObject2;
        }

        public override void ResetEvent(GameObject ownerGameObject)
        {
        }

        public override bool StartEvent(CutsceneTimeline cutsceneTimeline, CutsceneTimeline.Timeline timeline, float start, float length)
        {
            ResetTimer(start, length);

            // Init returns true when any of the four lookups fails, and StartEvent then returns
            // true; when both targets resolve but differ, Init still returns false, so the event
            // runs on for its length even though nothing was started.
            if (Init(cutsceneTimeline, timeline)) return true;

            if (length <= 0) return true;

            return false;
        }

        public override string Info()
        {
            return "CTE_CutsceneStartIf targetGameObjectType: " + targetGameObjectType +
                " targetGameObjectType2: " + targetGameObjectType2;
        }

        bool Init(CutsceneTimeline cutsceneTimeline, CutsceneTimeline.Timeline timeline)
        {
            GameObject ownerGameObject = timeline.GetTimelineGameObject(cutsceneTimeline);
            if (ownerGameObject == null) return true;

            CutsceneBase cutscene = ownerGameObject.GetComponent<CutsceneBase>();
            if (cutscene == null) return true;

            GameObject target = CutsceneTimeline.Timeline.GetTimelineGameObjectTarget(targetGameObject, targetGameObjectType, cutsceneTimeline);
            if (target == null) return true;

            GameObject target2 = CutsceneTimeline.Timeline.GetTimelineGameObjectTarget(targetGameObject2, targetGameObjectType2, cutsceneTimeline);
            if (target2 == null) return true;

            // The two targets must be the very same object for the cutscene to start, and when
            // they differ nothing happens; here the CutsceneTimeline itself is passed as the
            // second argument to StartCutscene.
            if (target == target2) CutsceneBase.StartCutscene(cutscene, cutsceneTimeline);

            return false;
        }

        public override bool SkipEvent(CutsceneTimeline cutsceneTimeline, CutsceneTimeline.Timeline timeline, bool IsRunning)
        {
            // A not-yet-running event does the check and the start now, so skipping past it still
            // applies the condition.
            if (!IsRunning) Init(cutsceneTimeline, timeline);

            return true;
        }
    }

    public class CTE_CutsceneStartIf_Factory : CutsceneTimeline.CutsceneTimelineEventFactory
    {
        public const int ID = 990;

        public override CutsceneTimelineEvent Create(CutsceneTimeline cutsceneTimeline, CutsceneTimeline.TimelineEvent timelineEvent)
        {
            // Both intValues and gameObjectValues must hold at least two entries, since index 1 is
            // read from each.
            CutsceneTimeline.TimelineGameObjectType targetGameObjectType = (CutsceneTimeline.TimelineGameObjectType)timelineEvent.intValues[0];
            GameObject targetGameObject = timelineEvent.gameObjectValues[0];

            CutsceneTimeline.TimelineGameObjectType targetGameObjectType2 = (CutsceneTimeline.TimelineGameObjectType)timelineEvent.intValues[1];
            GameObject targetGameObject2 = timelineEvent.gameObjectValues[1];

            return new CTE_CutsceneStartIf(targetGameObjectType, targetGameObject, targetGameObjectType2, targetGameObject2);
        }
    }
}
