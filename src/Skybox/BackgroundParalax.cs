/*
 * Scales and moves a background pivot toward the point where the skybox camera's forward ray
 * crosses a plane through this object. This produces a parallax effect that is weighted by
 * Paralax. An optional range on the camera's world z hides the pivot when the camera is outside
 * that range. In play mode the listed static renderers are batched under the pivot when the
 * component is enabled.
 */
using UnityEngine;

namespace Skybox
{
    [ExecuteInEditMode]
    public class BackgroundParalax : MonoBehaviour
    {
		[Range(0f, 1f)]
        public float Paralax = 0.5f;
        public float ScreenScale = 0.1f;

        public Transform Pivot;

        public GameObject[] StaticRenderers;

        [Header("Visible region")]
        [Tooltip("Ukryj Plane gdy kamera jest poza tym obszarem")]
        public bool HasVisibleRegion;
        [Tooltip("X - Minimalna Z pozycja kamery, Y - maksymalna pozycja Z kamery")]
        public Vector2 HorizontalVisibleRange = Vector2.zero;

        GameObject go;

        void OnEnable()
        {
            // Pivot is read here without a null check, so it must be assigned before the component
            // is enabled.
            go = Pivot.gameObject;

            if (Application.isPlaying)
            {
                StaticBatchingUtility.Combine(StaticRenderers, Pivot.gameObject);
            }
        }

        void LateUpdate()
        {
            if (UiSkyboxCamera.SkyboxCamera == null || Pivot == null)
                { return; }

            if(HasVisibleRegion)
            {
                if(IsOutsideRange())
                {
                    if (go.activeSelf)
                        { Pivot.gameObject.SetActive(false); }

                    return;
                }
                else
                {
                    if (!go.activeSelf)
                        Pivot.gameObject.SetActive(true);
                    if (!go.activeSelf)
                        return;
                }
            }

            // The plane faces world x, and Raycast returns false when the ray runs parallel to it
            // or meets it behind the camera, which leaves the pivot unchanged.
            Plane p = new Plane(Vector3.right, transform.position);
            Ray r = new Ray(UiSkyboxCamera.position, UiSkyboxCamera.forward);

            float enter = 0f;

            if(p.Raycast(r, out enter))
            {
                // This is the frustum height at distance enter; for example, a 60 degree field of
                // view at 10 units gives 2 * 10 * tan 30 ≈ 11.5.
                float screenHeight = 2 * enter * Mathf.Tan(UiSkyboxCamera.SkyboxCamera.Cam.fieldOfView * 0.5f * Mathf.Deg2Rad);

                // Continuing that example, with ScreenScale 0.1 and Paralax 0.5 the scale is
                // lerp(1, 1.15, 0.5) ≈ 1.08.
                Pivot.localScale = Vector3.one * Mathf.Lerp(1f, screenHeight * ScreenScale, Paralax);

                Pivot.localPosition = Vector3.Lerp(Vector3.zero, transform.InverseTransformPoint(r.GetPoint(enter)), Paralax);
            }
        }

        bool IsOutsideRange()
        {
            // The bounds are exclusive: a camera z equal to either limit counts as outside and
            // hides the pivot.
            return HasVisibleRegion && (!(UiSkyboxCamera.position.z > HorizontalVisibleRange.x) || !(UiSkyboxCamera.position.z < HorizontalVisibleRange.y));
        }
    }
}
