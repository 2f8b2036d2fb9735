/*
 * Shows a MassText string as a HUD text label, offset from the timeline's game object, for the
 * length of the event. Init resolves the object and turns the pack and text id strings into
 * MassText indices; a negative index cancels the event. StartEvent creates the label and RunEvent
 * removes it once the timer reaches length. SkipEvent removes it only when the event is running.
 */
using UnityEngine;

namespace SolvaVo.FreeBlades
{
    public class CTE_GameObjectShowText : CutsceneTimelineEvent
    {
        private GameObject gameObject;
        private string textId;
        private string packId;
        /// <summary>
        /// Indices resolved by Init and read by ShowText when it fetches the string.
        /// </summary>
        private int _packId;
        private int _textId;
        private Vector3 offsetPosition;
        
        public CTE_GameObjectShowText(string packId, string textId, Vector3 offsetPosition)
        {
            this.offsetPosition = offsetPosition;
            this.packId = packId;
            this.textId = textId;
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

            // A zero length never creates a label; it calls the destroy path for the object
            // instead.
            if (length <= 0.0f)
            {
                HideText();
                return true;
            }

            ShowText();

            return length <= 0.0f;
        }

        public override bool IsValid()
        {
            return gameObject != null;
        }

        public override bool RunEvent(float _timer, float time)
        {
            timer = _timer - start;

            if (timer >= length)
                HideText();

            return timer >= length;
        }

        public override string Info()
        {
            return "CTE_GameObjectShowText packId: " + packId + " textId: " + textId + " offsetPosition: " + offsetPosition; ;
        }

        private bool Init(CutsceneTimeline cutsceneTimeline, CutsceneTimeline.Timeline timeline)
        {
            gameObject = timeline.GetTimelineGameObject(cutsceneTimeline);
            if (gameObject == null) return true;

            // A negative result means the pack is unknown, and the event ends without showing
            // anything.
            _packId = MassText.GetPackId(packId);
            if (_packId < 0) return true;

            // The text id is looked up inside the resolved pack, so the pack index must already be
            // valid.
            _textId = MassText.GetTextId(_packId, textId);
            if (_textId < 0) return true;

            return false;
        }

        public override bool SkipEvent(CutsceneTimeline cutsceneTimeline, CutsceneTimeline.Timeline timeline, bool IsRunning)
        {
            if (!IsRunning)
                return true;

            // Only a running event can have a label up, so only this path removes one.
            HideText();

            return true;
        }

        private void ShowText()
        {
            Hud.CreateDynamicTextHud(gameObject.transform, offsetPosition, MassText.Text(_packId, _textId));
        }

        private void HideText()
        {
            // Skips the destroy call when Init failed or the event was reset.
            if (gameObject != null)
                Hud.DestroyDynamicTextHud(gameObject.transform);
        }
    }
}
