/*
 * Keeps a UI Text over a world transform, with a world-space offset. SetText sets or hides the
 * text and binds the target. Each Update re-projects the target through the gameplay camera into
 * viewport space and then into the HUD canvas camera's world space.
 */
using UnityEngine;
using UnityEngine.UI;

namespace SolvaVo.FreeBlades
{
    public class DynamicTextHud : MonoBehaviour
    {
        public Text text;
        private string textString;
        private Transform textPosition;
        // Where's text position regarding attached object
        private Vector3 textOffset;
        private bool isShowing;

        private Canvas hudCanvas;
        private Camera gameplayCamera;

        public void SetText(Transform textPosition, Vector3 textOffset, string textString)
        {
            // A null string hides the text and clears the target. SetPosition then returns early
            // on every Update until SetText is given a string again.
            if(textString == null)
            {
                MassUtils.SetActive(text.gameObject, false);
                this.textPosition = null;
                return;
            }
            MassUtils.SetActive(text.gameObject, true);
            text.text = textString;
            this.textPosition = textPosition;
            this.textOffset = textOffset;
            // Positions the text at once, so it does not wait for the next Update. This has no
            // effect until SetCanvasAndCamera has supplied both the canvas and the camera.
            SetPosition();
        }

        public void SetCanvasAndCamera(Canvas hudCanvas, Camera gameplayCamera)
        {
            this.hudCanvas = hudCanvas;
            this.gameplayCamera = gameplayCamera;
        }

        private void SetPosition()
        {
            if (textPosition == null || hudCanvas == null || gameplayCamera == null)
            {
                return;
            }

            Vector3 pos = textPosition.position + textOffset;
            // The Vector2 drops the viewport depth, so the HUD camera maps the point at zero
            // distance, and its z is then forced to 0.
            Vector2 viewportPosition = gameplayCamera.WorldToViewportPoint(pos);
            Vector3 textPositionHudCamera = hudCanvas.worldCamera.ViewportToWorldPoint(viewportPosition);
            textPositionHudCamera.z = 0;
            transform.position = textPositionHudCamera;
        }

        void Start()
        {
        }

        void Update()
        {
            SetPosition();
        }
    }
}
