/*
 * Creates a prefab HUD element anchored to the timeline's game object and fills its LoreButton
 * component, if it has one, with lore and text ids. Init requires the object, the prefab and a
 * non-empty lore id, and both ids must resolve in MassText; only then does StartEvent show the
 * element. RunEvent just advances the timer until length, and nothing here removes the element.
 * SkipEvent does nothing, so a skipped event never creates it.
 */
using UnityEngine;

namespace SolvaVo.FreeBlades
{
    public class CTE_GameObjectStartDynamicLoreButton : CutsceneTimelineEvent
    {
        private GameObject gameObject;
        private GameObject prefabGameObject;
        private int layer;
        private int priority;
        private int offsetId;
        private Vector3 offsetPosition;
        private string loreId;
        private string packId;
        private string textId;
        private int _packId;
        /// <summary>
        /// Indices from MassText that Init uses to reject pack or text ids MassText doesn't know.
        /// </summary>
        private int _textId;

        public CTE_GameObjectStartDynamicLoreButton(GameObject prefabGameObject, int layer, int priority, int offsetId, Vector3 offsetPosition, string loreId, string packId, string textId)
        {
            this.prefabGameObject = prefabGameObject;
            this.offsetPosition = offsetPosition;
            this.loreId = loreId;
            this.packId = packId;
            this.textId = textId;
            this.layer = layer;
            this.priority = priority;
            this.offsetId = offsetId;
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

            // A zero length passes validation but shows nothing; this event creates its element
            // only when it has a positive duration.
            if (length <= 0.0f)
                return true;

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

            return timer >= length;
        }

        public override string Info()
        {
            return "CTE_GameObjectStartDynamicLoreButton loreId: " + loreId + " packId: " + packId + " textId: " + textId; 
        }

        private bool Init(CutsceneTimeline cutsceneTimeline, CutsceneTimeline.Timeline timeline)
        {
            gameObject = timeline.GetTimelineGameObject(cutsceneTimeline);
            if (gameObject == null) return true;

            if (prefabGameObject == null) return true;

            // A null or empty lore id stops Init before any text lookup.
            if (string.IsNullOrEmpty(loreId)) return true;

            _packId = MassText.GetPackId(packId);
            if (_packId < 0) return true;

            _textId = MassText.GetTextId(_packId, textId);
            if (_textId < 0) return true;

            return false;
        }

        public override bool SkipEvent(CutsceneTimeline cutsceneTimeline, CutsceneTimeline.Timeline timeline, bool IsRunning)
        {
            // Returns true without creating anything, whether or not the event was running.
            return true;
        }

        private void ShowHudElement()
        {
            DynamicHudElement element = Hud.CreateDynamicHudElement(gameObject.transform, prefabGameObject, offsetPosition, layer, priority, offsetId);
            // Either a null element or one without a LoreButton leaves the element shown without
            // lore data.
            LoreButton loreButton = element != null ? element.GetComponent<LoreButton>() : null;
            if (loreButton != null)
                loreButton.Set(loreId, loreId, packId, textId);
        }
    }
}
