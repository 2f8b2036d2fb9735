/*
 * Shows a prefab-based HUD element anchored to the timeline's game object for the length of the
 * event, then removes it. Init resolves the anchor and the timeline owner, and StartEvent creates
 * the element through Hud. RunEvent destroys it with a fade once the timer reaches length, and
 * SkipEvent removes it at once if it is showing. The same layer and priority go to both the create
 * and destroy calls, which is how the two calls refer to the same element.
 */
using UnityEngine;

namespace SolvaVo.FreeBlades
{
    public class CTE_GameObjectShowDynamicHudElement : CutsceneTimelineEvent
    {
        private GameObject gameObject;
        private GameObject prefabGameObject;
        private int layer;
        private int priority;
        private int offsetId;
        private Vector3 offsetPosition;
        /// <summary>
        /// Taken from cutsceneTimeline.owner in Init and passed to Hud when the element is created.
        /// </summary>
        private GameObject ownerGameObject;

        public CTE_GameObjectShowDynamicHudElement(GameObject prefabGameObject, int layer, int priority, int offsetId, Vector3 offsetPosition)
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

            // A zero length creates nothing and goes straight to the destroy path.
            if (length <= 0.0f)
            {
                HideHudElement(false);
                return true;
            }

            ShowHudElement();

            return length <= 0.0f;
        }

        public override bool IsValid()
        {
            return gameObject != null;
        }

        public override bool RunEvent(float _timer, float time)
        {
            timer = _timer - start;

            // Destroys without the immediate flag on the tick where the elapsed time reaches
            // length.
            if (timer >= length)
                HideHudElement(false);

            return timer >= length;
        }

        public override string Info()
        {
            return "CTE_GameObjectShowDynamicHudElement";
        }

        private bool Init(CutsceneTimeline cutsceneTimeline, CutsceneTimeline.Timeline timeline)
        {
            gameObject = timeline.GetTimelineGameObject(cutsceneTimeline);
            if (gameObject == null) return true;

            if (prefabGameObject == null) return true;
            
            ownerGameObject = cutsceneTimeline.owner;

            return false;
        }

        public override bool SkipEvent(CutsceneTimeline cutsceneTimeline, CutsceneTimeline.Timeline timeline, bool IsRunning)
        {
            // Before the start nothing was created, so there is nothing to remove.
            if (!IsRunning)
                return true;

            // A skip removes the element immediately rather than letting it fade.
            HideHudElement(true);

            return true;
        }

        private void ShowHudElement()
        {
            Hud.CreateDynamicHudElement(gameObject.transform, prefabGameObject, offsetPosition, layer, priority, offsetId, ownerGameObject);
        }

        private void HideHudElement(bool immediately)
        {
            // Guards against a failed Init or a reset, where no anchor exists to pass to Hud.
            if (gameObject != null)
                Hud.DestroyDynamicHudElement(gameObject.transform, layer, priority, immediately);
        }
    }
}
