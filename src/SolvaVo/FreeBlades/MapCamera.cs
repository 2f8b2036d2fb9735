/*
 * Moves a map camera rig toward a target point each frame using unscaled time. A smoothed target
 * chases the requested target, the pivot follows it with a speed cap, and the camera pulls back
 * along its local axis as the pivot moves faster. Both the smoothed target and the pivot are
 * clamped so the visible area stays inside fixed map borders at the background plane. A forced
 * target skips smoothing and snaps the pivot.
 */
using UnityEngine;
namespace SolvaVo
{
    namespace FreeBlades
    {
        public class MapCamera : MonoBehaviour
        {
            [Header("Camera Movement")]
            public Transform Pivot;
            public Camera Cam;
            public float Accelleration;
            public float MaxSpeed;
            public float SmoothSpeed1 = 4;
            public float SmoothSpeed2 = 4;
            public float SmoothSpeed3 = 4;
            float cameraBorderLeft = -100f;
            float cameraBorderRight = 715f;
            float cameraBorderUp = 85f;
            float cameraBorderDown = -145f;

            public float CameraDistanceStatic = 170;
            public float CameraDistanceFast = 200;
            public float CameraDistanceVelocityScale = 1;

            Vector3 Target;
            Vector3 SmoothTarget;

            /// <summary>
            /// Without force, the next Update calls approach the new target gradually; with force,
            /// the pivot jumps there at once, clamped to the borders.
            /// </summary>
            public void SetTarget(Vector3 value, bool force = false)
            {
                this.Target = value;

                if (force)
                {
                    UpdateTarget(true);
                }
            }

            void Update()
            {
                UpdateTarget(false);
            }

            private static readonly int SHADER_UNSCALLEDTIME = Shader.PropertyToID("_UnscalledTime");
            const float backgroundPosition = 17.7f;

            private void SetBorders(ref Vector3 targetVector)
            {
                // Half the visible height at the background plane is distance times tan(fov/2),
                // with the plane 17.7 units beyond the pivot's depth, and the half-width follows
                // from the screen aspect. Example: camera z -170, pivot z 0, fov 60 and 16:9 give
                // about 108.4 by 192.7, so x is kept between 92.7 and 522.3.
                float camY = Mathf.Abs(Cam.transform.localPosition.z + Pivot.localPosition.z);
                float camHeight = camY + backgroundPosition;
                float height = camHeight * Mathf.Tan(0.5f * Cam.fieldOfView * Mathf.Deg2Rad);
                float width = height * Screen.width / Screen.height;

                if (targetVector.x - width < cameraBorderLeft)
                {
                    targetVector.x = cameraBorderLeft + width;
                }
                else if (targetVector.x + width > cameraBorderRight)
                {
                    targetVector.x = cameraBorderRight - width;
                }

                // The lower border is checked first, so if the view is taller than the border
                // span, the lower bound wins.
                if (targetVector.y - height < cameraBorderDown)
                {
                    targetVector.y = cameraBorderDown + height;
                    return;
                }
                else if (targetVector.y + height > cameraBorderUp)
                {
                    targetVector.y = cameraBorderUp - height;
                }
            }

            void UpdateTarget(bool force)
            {
                Vector3 total;

                if (force)
                {
                    SmoothTarget = Target;
                    SetBorders(ref SmoothTarget);
                    total = SmoothTarget;

                }
                else
                {
                    // Lerping with unscaledDeltaTime keeps the camera moving while Time.timeScale
                    // is 0.
                    SmoothTarget = Vector3.Lerp(SmoothTarget, Target, Time.unscaledDeltaTime * SmoothSpeed1);
                    SetBorders(ref SmoothTarget);

                    // The pivot is clamped too, because the borders tighten as the camera pulls
                    // back and its current position may now be outside them.
                    Vector3 pivPos = Pivot.localPosition;
                    SetBorders(ref pivPos);
                    Pivot.localPosition = pivPos;

                    Vector3 delta = SmoothTarget - Pivot.localPosition;
                    // Caps the step fed to the second smoothing at MaxSpeed units before the lerp
                    // factor scales it.
                    if (delta.sqrMagnitude > MaxSpeed * MaxSpeed)
                    {
                        delta = delta.normalized * MaxSpeed;
                    }
                    total = Vector3.Lerp(Pivot.localPosition, Pivot.localPosition + delta, Time.unscaledDeltaTime * SmoothSpeed2);
                }

                // The delta time is clamped to 0.001–0.3 s, so a zero-length frame cannot divide
                // by zero.
                Vector3 velocity = (total - Pivot.localPosition) / Mathf.Clamp(Time.unscaledDeltaTime, 0.001f, 0.3f);
                Pivot.localPosition = total;

                // Mathf.Lerp clamps its factor to 0–1, so any speed at or above
                // 1/CameraDistanceVelocityScale aims at CameraDistanceFast. A forced jump of 100
                // units in a 0.016 s frame gives a speed of 6250 and targets the fast distance.
                Cam.transform.localPosition = Vector3.Lerp(Cam.transform.localPosition, Vector3.back * Mathf.Lerp(CameraDistanceStatic, CameraDistanceFast, velocity.magnitude * CameraDistanceVelocityScale),
                                                      Time.unscaledDeltaTime * SmoothSpeed3);

                // Publishes real time since startup to all shaders under _UnscalledTime on every
                // update.
                Shader.SetGlobalFloat(SHADER_UNSCALLEDTIME, Time.realtimeSinceStartup);
            }
        }
    }
}
