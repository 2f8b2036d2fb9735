/*
 * Removes the HUD element anchored to the timeline's game object at a given layer and priority,
 * pairing with the creation events that pass the same two values. StartEvent destroys it with the
 * immediate flag false. SkipEvent destroys it at once, first resolving the object if the event had
 * not started.
 */
using UnityEngine;

namespace SolvaVo.FreeBlades
{
    public class CTE_GameObjectStopDynamicHudElement : CutsceneTimelineEvent
    {
        private GameObject gameObject;
        private int layer;
        private int priority;
        private GameObject activeTargetGameObject;

        public CTE_GameObjectStopDynamicHudElement(int layer, int priority)
        {
            this.layer = layer;
            this.priority = priority;
        }

        public override void ResetEvent(GameObject ownerGameObject)
        {
            gameObject = null;
        }

        public override bool StartEvent(CutsceneTimeline cutsceneTimeline, CutsceneTimeline.Timeline timeline, float start, float length)
        {
            ResetTimer(start, length);

            if (Init(cutsceneTimeline, timeline))
                return true;

            // The removal happens at the start; length only decides whether the event reports
            // itself finished right away.
            HideHudElement(false);

            return length <= 0.0f;
        }

        public override bool IsValid()
        {
            return gameObject != null;
        }

        public override string Info()
        {
            return "CTE_GameObjectStopDynamicHudElement";
        }

        private bool Init(CutsceneTimeline cutsceneTimeline, CutsceneTimeline.Timeline timeline)
        {
            gameObject = timeline.GetTimelineGameObject(cutsceneTimeline);
            if (gameObject == null) return true;

            return false;
        }

        public override bool SkipEvent(CutsceneTimeline cutsceneTimeline, CutsceneTimeline.Timeline timeline, bool IsRunning)
        {
            // The && means Init runs only for an event that had not started, and a failed Init
            // returns before any destroy call.
            if (!IsRunning && Init(cutsceneTimeline, timeline))
                return true;

            HideHudElement(true);

            return true;
        }

        private void HideHudElement(bool immediately)
        {
            if (gameObject != null)
                Hud.DestroyDynamicHudElement(gameObject.transform, layer, priority, immediately);
        }
    }
}
