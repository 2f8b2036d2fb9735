/*
 * Stretches the attached RectTransform to cover exactly the viewport rectangle published by
 * MassVirtualCameraTarget. On enable it reads the current rectangle, or the full 0..1 viewport
 * when there is no instance, applies it and subscribes to viewport changes. OnDisable removes the
 * same callback, so each enable and disable pair registers it once.
 */
using SolvaVo.VirtualCamera;
using UnityEngine;

namespace SolvaVo.FreeBlades
{
    [RequireComponent(typeof(RectTransform))]
    public class RectTransformLetterboxResize : MonoBehaviour
    {

        private RectTransform rectTransform_;

        private float viewportXMin;
        private float viewportYMin;
        private float viewportXMax;
        private float viewportYMax;

        /// <summary>
        /// Looked up on first use and cached.
        /// </summary>
        protected RectTransform rectTransform
        {
            get
            {
                if (rectTransform_ == null)
                {
                    rectTransform_ = GetComponent<RectTransform>();
                }
                return rectTransform_;
            }
        }

        private void OnEnable()
        {
            viewportXMin = 0.0f;
            viewportYMin = 0.0f;
            viewportXMax = 1.0f;
            viewportYMax = 1.0f;

            MassVirtualCameraTarget target = MassVirtualCameraTarget.instance;
            if (target != null)
            {
                viewportXMin = target.viewportXMinCurrent;
                viewportYMin = target.viewportYMinCurrent;
                viewportXMax = target.viewportXMaxCurrent;
                viewportYMax = target.viewportYMaxCurrent;
            }

            UpdateLetterBox();

            MassVirtualCameraTarget.RegisterViewportChangedAction(ViewportChangedAction);
        }

        private void OnDisable()
        {
            MassVirtualCameraTarget.UnregisterViewportChangedAction(ViewportChangedAction);
        }

        private void ViewportChangedAction(float xmin, float ymin, float xmax, float ymax)
        {
            // Reapplies only when at least one bound actually changed.
            if (viewportXMin != xmin || viewportYMin != ymin || viewportXMax != xmax || viewportYMax != ymax)
            {
                viewportXMin = xmin;
                viewportYMin = ymin;
                viewportXMax = xmax;
                viewportYMax = ymax;

                UpdateLetterBox();
            }
        }

        private void UpdateLetterBox()
        {
            RectTransform rt = rectTransform;
            // Anchors are fractions of the parent, and zero offsets put the edges exactly on them:
            // xmin 0.1 and xmax 0.9 span the middle 80% of the parent's width.
            rt.anchorMin = new Vector2(viewportXMin, viewportYMin);
            rt.anchorMax = new Vector2(viewportXMax, viewportYMax);
            rt.offsetMin = Vector2.zero;
            rt.offsetMax = Vector2.zero;
        }
    }
}
