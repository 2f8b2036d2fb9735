/*
 * Creates a prefab-based HUD element anchored to the timeline's game object and leaves it up.
 * Nothing in this class destroys it; CTE_GameObjectStopDynamicHudElement, given the same layer and
 * priority, is the event here that removes it. Creation happens inside Init, so it occurs both in
 * StartEvent and when the event is skipped before starting.
 */
using UnityEngine;

namespace SolvaVo.FreeBlades
{
    public class CTE_GameObjectStartDynamicHudElement : CutsceneTimelineEvent
    {
        private GameObject gameObject;
        private GameObject prefabGameObject;
        private int layer;
        private int priority;
        private int offsetId;
        private Vector3 offsetPosition;
        private GameObject ownerGameObject;

        public CTE_GameObjectStartDynamicHudElement(GameObject prefabGameObject, int layer, int priority, int offsetId, Vector3 offsetPosition)
        {
            this.prefabGameObject = prefabGameObject;
            this.offsetPosition = offsetPosition;
            this.layer = layer;
            this.priority = priority;
            this.offsetId = offsetId;
        }

        public override void ResetEvent(GameObject ownerGameObject)
        {
            gameObject = null;

            ownerGameObject = null;
        }

        public override bool StartEvent(CutsceneTimeline cutsceneTimeline, CutsceneTimeline.Timeline timeline, float start, float length)
        {
            ResetTimer(start, length);

            if (Init(cutsceneTimeline, timeline))
                return true;

            // The element is already created, so a positive length only keeps the event alive with
            // nothing updated over time.
            return length <= 0.0f;
        }

        public override bool IsValid()
        {
            return gameObject != null;
        }

        public override string Info()
        {
            return "CTE_GameObjectStartDynamicHudElement";
        }

        private bool Init(CutsceneTimeline cutsceneTimeline, CutsceneTimeline.Timeline timeline)
        {
            gameObject = timeline.GetTimelineGameObject(cutsceneTimeline);
            if (gameObject == null) return true;

            if (prefabGameObject == null) return true;

            ownerGameObject = cutsceneTimeline.owner;

            // Creating the element here, not in StartEvent, lets the skip path show it too.
            ShowHudElement();

            return false;
        }

        public override bool SkipEvent(CutsceneTimeline cutsceneTimeline, CutsceneTimeline.Timeline timeline, bool IsRunning)
        {
            // When running, Init already ran in StartEvent, so the element is not created a second
            // time.
            if (!IsRunning)
                Init(cutsceneTimeline, timeline);

            return true;
        }

        private void ShowHudElement()
        {
            Hud.CreateDynamicHudElement(gameObject.transform, prefabGameObject, offsetPosition, layer, priority, offsetId, ownerGameObject);
        }
    }
}
