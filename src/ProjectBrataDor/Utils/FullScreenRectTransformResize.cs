/*
 * Stretches a UI RectTransform sideways so that its left or right edge meets the matching edge of
 * the menu camera's view, in edit mode as well as play mode. Refresh, which overrides the base
 * class, reads the rect's world corners into a reused array. It turns a viewport corner into a
 * world point through a camera that is looked up lazily and cached. It then moves and widens the
 * rect by the gap between the two.
 */
using BrataDor.Utils;
using UnityEngine;

namespace ProjectBrataDor.Utils
{
    [ExecuteInEditMode]
    [RequireComponent(typeof(RectTransform))]
    public class FullScreenRectTransformResize : RectTransformResizeBase
    {
        /// <summary>
        /// Canvas camera
        /// </summary>
        private Camera canvasCamera_;
        /// <summary>
        /// Retries the lookup on each access while the cached camera is null, so a menu camera that
        /// appears later is still picked up.
        /// </summary>
        private Camera canvasCamera
        {
            get
            {
                if (canvasCamera_ == null)
                {
                    var cam = SolvaVo.FreeBlades.MainMenuCamera.instance;

                    if (cam != null)
                    {
                        canvasCamera_ = cam.GetComponent<Camera>();
                    }
                }

                return canvasCamera_;
            }
        }

        public bool snapLeft;
        public bool snapRight;
        public bool snakTop;
		public bool snapBottom;

        /// <summary>
        /// Reused buffer for GetWorldCorners, which fills it as bottom-left, top-left, top-right,
        /// bottom-right, so index 0 holds the left edge and index 2 holds the right edge.
        /// </summary>
        private Vector3[] v = new Vector3[4];

        public static Rect RectTransformToScreenSpace(RectTransform transform)
        {
            Vector2 size = Vector2.Scale(transform.rect.size, transform.lossyScale);

            float x = transform.position.x + transform.anchoredPosition.x;
            // The y value is measured from the top of the screen, giving a rect whose origin is at
            // the top left.
            float y = Screen.height - transform.position.y - transform.anchoredPosition.y;

            return new Rect(x, y, size.x, size.y);
        }

        protected override void Refresh()
        {
            var rt = rectTransform;

            rt.GetWorldCorners(v);

            float diff = 0f;

            // snapLeft takes precedence, and snapRight is only looked at when snapLeft is off.
            if (snapLeft)
            {
                var cam = canvasCamera;
                if (cam == null)
                    return;

                Vector3 t = cam.ViewportToWorldPoint(Vector3.zero);

                // Example: rect left edge at world x 2 and view edge at x 0 gives diff 2, so the
                // rect shifts left by 1 and grows by 2; with a centred pivot the right edge stays
                // put.
                diff = v[0].x - t.x;

                if (diff != 0f && t.x < v[2].x)
                {
                    var position = rt.anchoredPosition;
					position.x -= diff * 0.5f;
                    rt.anchoredPosition = position;
                    
                    var d = rt.sizeDelta;
                    d.x += diff;
                    rt.sizeDelta = d;
                }
            }
            else if (snapRight)
            {
				var cam = canvasCamera;
                if (cam == null)
                    return;

                Vector3 t = cam.ViewportToWorldPoint(Vector3.one);

                diff = t.x - v[2].x;

                if (diff != 0f && t.x > v[0].x)
                {
                    var position = rt.anchoredPosition;
                    position.x += diff * 0.5f;
					rt.anchoredPosition = position;
                    
                    var d = rt.sizeDelta;
                    d.x += diff;
                    rt.sizeDelta = d;
                }
            }
        }
    }
}
