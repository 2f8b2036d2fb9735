/*
 * Draws one pad's aim indicator on the HUD, reading state that other code writes into static
 * arrays indexed by PadId. SetPadControlsActive flips a per-pad switch and raises a static event,
 * and every enabled instance reacts by showing or hiding its group. Each frame Update fades the
 * group, places and scales it by screen position and depth, rotates it to the aim, and blends the
 * spin, guard and rage overlays.
 */
namespace SolvaVo.FreeBlades
{
    using SolvaVo.VirtualCamera;
    using UnityEngine;
    using UnityEngine.UI;
    using System;

    public class PadControlsHud : MonoBehaviour
    {
        /// <summary>
        /// The shared per-pad state arrays are sized for four pads, so PadId must be 0 to 3.
        /// </summary>
        public static Vector3[] ScreenPos = new Vector3[4];
        public static Vector2[] AimDirection = new Vector2[4];
        public static bool[] Active = new bool[4];
        public static bool[] Diagonal = new bool[4];
        public static bool[] Spin = new bool[4];
        public static bool[] Guard = new bool[4];
        public static bool[] Rage = new bool[4];
        public static bool[] Knockdown = new bool[4];
        public static float[] IsAttack = new float[4];

        public int PadId;
        public RectTransform Pivot;
        public CanvasGroup Grp;
        public CanvasGroup DirectionGrp;
        public CanvasGroup CW;
        public CanvasGroup GuardGrp;
        public CanvasGroup RageGrp;
        public Image Direction;
        public Gradient DirectionByAttack;

        private static Action OnActiveChanged;
        private static Canvas hudCanvas_;
        private float SmoothAngleVelocity;
        private Vector2 previousAimDirection;

        private static bool[] _PadControlsActive = new bool[4];


        private void Awake()
        {
            ActiveChanged();
        }

        void ActiveChanged()
        {
            if (PadControlsActive)
            {
                // Only a freshly shown group starts at alpha 0 so that Update fades it in; an
                // already visible group keeps its alpha.
                if (!Grp.gameObject.activeSelf)
                {
                    Grp.gameObject.SetActive(true);
                    Grp.alpha = 0;
                }
            }
            else
            {
                Grp.gameObject.SetActive(false);
            }
        }

        public bool PadControlsActive
        { get { return _PadControlsActive[PadId]; } }

        public static void SetPadControlsActive(int padId, bool value)
        {
            _PadControlsActive[padId] = value;
            OnActiveChanged?.Invoke();
        }

        private void OnEnable()
        {
            // The cached canvas is static and shared by all instances, so it is cleared here to
            // force a fresh lookup.
            hudCanvas_ = null;
            OnActiveChanged += ActiveChanged;
        }
        private void OnDisable()
        {
            OnActiveChanged -= ActiveChanged;
        }

        public Canvas hudCanvas
        {
            get
            {
                if (hudCanvas_ == null)
                {
                    hudCanvas_ = GetComponentInParent<Canvas>();
                    if (hudCanvas_ != null)
                    {
                        hudCanvas_ = hudCanvas_.rootCanvas;
                    }
                }
                return hudCanvas_;
            }
        }

        void Update()
        {
            if (!PadControlsActive)
                return;

            if (GameConfig.IsGlobalGameInputEnabled() && MainMenuCanvas.IsGameInput() && Active[PadId])
            {
                if (Grp.alpha < 1)            
                    Grp.alpha = Mathf.Clamp01(Grp.alpha + Time.unscaledDeltaTime * 2);

                // A knocked-down pad cancels the attack tint and is held at 0.3 alpha, overriding
                // the fade-in.
                if (Knockdown[PadId])
                {
                    IsAttack[PadId] = 0;
                    Grp.alpha = 0.3f;
                }
            }
            else
            {
                if (Grp.alpha > 0)
                    Grp.alpha = Mathf.Clamp01(Grp.alpha - Time.unscaledDeltaTime * 2);
            }

            var pos = ScreenPos[PadId];
            var cam = SolvaVo.VirtualCamera.MassVirtualCameraTarget.gameplayCamera;
            var canvas = hudCanvas;
            if (cam != null && canvas != null)
            {
                // In this branch ScreenPos x and y are read as viewport coordinates and z as
                // depth, whereas the fallback branch reads them as pixels.
                var cameraPos = canvas.worldCamera.ViewportToWorldPoint(ScreenPos[PadId]);
                Pivot.position = cameraPos;
                var localPos = Pivot.localPosition;
                localPos.z = 0;
                Pivot.localPosition = localPos;
                var canvasScale = canvas.transform.localScale;

                // This is the view height at depth z, and its inverse shrinks the indicator with
                // distance. At a 60 degree field of view and depth 10 the height is about 11.5, so
                // 3/11.5 gives 0.26, which is raised to the 0.45 minimum and then divided by the
                // canvas scale.
                float distance = 2.0f * pos.z * Mathf.Tan(cam.fieldOfView * 0.5f * Mathf.Deg2Rad);
                if (distance > 0)
                {
                    distance = 1 / distance;
                }
                else
                {
                    distance = 0;
                }
                Grp.transform.localScale = Vector3.one * Mathf.Max(distance * 3, 0.45f) / canvasScale.x;
            }
            else
            {
                // Without a camera or canvas, pixel coordinates map onto a 1080-unit reference on
                // both axes at the minimum scale; x = 960 on a 1920-wide screen becomes 540.
                pos.x /= Screen.width;
                pos.y /= Screen.height;
                pos.x *= 1080f;
                pos.y *= 1080f;

                Grp.transform.localScale = Vector3.one * 0.45f;
                Pivot.anchoredPosition = new Vector2(pos.x, pos.y);
            }

            if (AimDirection[PadId].x == 0 && AimDirection[PadId].y == 0)
            {
                Pivot.localRotation = Quaternion.identity;
            }
            else
            {
                // The components are swapped, so aim (x, y) turns the pivot's up axis toward (y,
                // x).
                Pivot.localRotation = Quaternion.LookRotation(Vector3.forward, new Vector2(AimDirection[PadId].y, AimDirection[PadId].x));
            }

            // This is the turn rate in degrees per second since last frame. A reversal sharper
            // than 120 degrees (dot below -0.5 for unit aims) resets the spin instead.
            float angle = Vector2.SignedAngle(AimDirection[PadId], previousAimDirection) / Time.unscaledDeltaTime;
            if (Vector2.Dot(AimDirection[PadId], previousAimDirection) < -0.5f)
            {
                angle = 0;
                SmoothAngleVelocity = 0;
            }

            // Dividing by 720 means a steady 720 degrees per second settles the smoothed value
            // near 1 or -1, which drives the spin overlay below.
            SmoothAngleVelocity = Mathf.Lerp(SmoothAngleVelocity, Mathf.Clamp(angle / 720, -720, 720), Time.unscaledDeltaTime * 6);
            previousAimDirection = AimDirection[PadId];

            Direction.color = DirectionByAttack.Evaluate(IsAttack[PadId]);
            // The spin overlay shows only while the attack value is above zero; a velocity of 0.5
            // with attack 1 gives alpha 0.75.
            CW.alpha = Mathf.Lerp(0, 1, Mathf.Abs(SmoothAngleVelocity) * 1.5f * IsAttack[PadId]);
            CW.transform.localRotation = Quaternion.Euler(Vector3.back * 50 * SmoothAngleVelocity);

            if (IsAttack[PadId] > 0)
            {
                // The attack value decays toward zero every frame, so callers must keep writing it
                // to sustain the tint.
                IsAttack[PadId] = Mathf.Lerp(IsAttack[PadId], 0, Time.unscaledDeltaTime * 6);
            }

            if (Rage[PadId] && RageGrp.alpha < 1)
            {
                RageGrp.alpha = Mathf.Lerp(RageGrp.alpha, 1, Time.unscaledDeltaTime * 36);
            }
            else if (!Rage[PadId] && RageGrp.alpha > 0)
            {
                RageGrp.alpha = Mathf.Lerp(RageGrp.alpha, 0, Time.unscaledDeltaTime * 2.5f);
            }

            if (Rage[PadId] || Knockdown[PadId])
            {
                Guard[PadId] = false;
            }

            if (Guard[PadId] && GuardGrp.alpha < 1)
            {
                GuardGrp.alpha = Mathf.Lerp(GuardGrp.alpha, 1, Time.unscaledDeltaTime * 36);
            }
            else if (!Guard[PadId] && GuardGrp.alpha > 0)
            {
                GuardGrp.alpha = Mathf.Lerp(GuardGrp.alpha, 0, Time.unscaledDeltaTime * 16);
            }
            // The direction arrow gives way as the overlays appear; for example, guard at 0.4 and
            // rage at 0 leave the arrow at 0.6.
            DirectionGrp.alpha = 1 - (GuardGrp.alpha + RageGrp.alpha);
        }
    }
}
