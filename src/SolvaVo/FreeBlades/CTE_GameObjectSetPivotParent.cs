/*
 * Reparents the timeline's game object under one pivot transform of a character's FX manager and
 * can zero its local transform. StartEvent, or SkipEvent when the event was skipped before it
 * started, calls Init. Init resolves the target, then goes from GameCharacter to SkinCuter to
 * CharacterFxManager, checks the pivot index and reparents. The class defines no RunEvent of its
 * own, so all of its effect happens inside Init.
 */
using UnityEngine;

namespace SolvaVo.FreeBlades
{
    public class CTE_GameObjectSetPivotParent : CutsceneTimelineEvent
    {
        private CutsceneTimeline.TimelineGameObjectType targetGameObjectType;
        private GameObject targetGameObject;

        /// <summary>
        /// Target that Init resolved from targetGameObject and targetGameObjectType; ResetEvent
        /// clears it, and only Init reads it.
        /// </summary>
        private GameObject activeTargetGameObject;

        /// <summary>
        /// Index into CharacterFxManager.Pivots; Init ignores the event when the value is outside
        /// the array.
        /// </summary>
        private int pivot;
        private bool resetLocalTransform;

        public CTE_GameObjectSetPivotParent(CutsceneTimeline.TimelineGameObjectType targetGameObjectType, GameObject targetGameObject, int pivot, bool resetLocalTransform)
        {
            this.targetGameObjectType = targetGameObjectType;
            this.targetGameObject = targetGameObject;
            this.pivot = pivot;
            this.resetLocalTransform = resetLocalTransform;
        }

        public override void ResetEvent(GameObject ownerGameObject)
        {
            activeTargetGameObject = null;
        }

        public override bool StartEvent(CutsceneTimeline cutsceneTimeline, CutsceneTimeline.Timeline timeline, float start, float length)
        {
            ResetTimer(start, length);

            // Init returns true when any link in the lookup is missing; the event then reports
            // itself finished and nothing is reparented.
            if (Init(cutsceneTimeline, timeline))
                return true;

            // The reparent has already been applied in Init, so a zero or negative length leaves
            // nothing to do over time.
            if (length <= 0.0f)
                return true;

            return false;
        }

        public override string Info()
        {
            return "CTE_GameObjectSetParent";
        }

        private bool Init(CutsceneTimeline cutsceneTimeline, CutsceneTimeline.Timeline timeline)
        {
            activeTargetGameObject = CutsceneTimeline.Timeline.GetTimelineGameObjectTarget(targetGameObject, targetGameObjectType, cutsceneTimeline);
            if (activeTargetGameObject == null) return true;

            GameCharacter gameCharacter = activeTargetGameObject.GetComponent<GameCharacter>();
            if (gameCharacter == null) return true;

            if (gameCharacter.SkinCuter == null) return true;

            FX.CharacterFxManager fX_CharacterFxManager = gameCharacter.SkinCuter.GetComponent<FX.CharacterFxManager>();
            if (fX_CharacterFxManager == null) return true;
            // With three pivots only 0, 1 and 2 pass; -1 or 3 returns true and leaves the object
            // where it is.
            if (pivot < 0 || pivot >= fX_CharacterFxManager.Pivots.Length) return true;

            GameObject effectGameObject = timeline.GetTimelineGameObject(cutsceneTimeline);
            if (effectGameObject == null) return true;

            // Passing true keeps the object's world pose at the moment of reparenting; the
            // optional block below then snaps it onto the pivot.
            effectGameObject.transform.SetParent(fX_CharacterFxManager.Pivots[pivot], true);

            if (resetLocalTransform)
            {
                effectGameObject.transform.localPosition = Vector3.zero;
                effectGameObject.transform.localRotation = Quaternion.identity;
                effectGameObject.transform.localScale = Vector3.one;
            }

            return false;
        }

        /// <summary>
        /// A skip before the start still runs Init, so the reparent is applied. A running event
        /// already reparented in StartEvent, so nothing is repeated.
        /// </summary>
        public override bool SkipEvent(CutsceneTimeline cutsceneTimeline, CutsceneTimeline.Timeline timeline, bool IsRunning)
        {
            if (!IsRunning)
                Init(cutsceneTimeline, timeline);

            return true;
        }
    }
}
