/*
 * Drives foot placement for one character each late update. It tilts and lowers the hips on
 * slopes, lets both IKLeg components probe the ground, moves the spine bone up or down so the
 * lower foot can reach, and then has each leg solve. Weights come from two animator floats, and
 * the tilt, hip drop and pelvis shift are smoothed across frames in the private fields. The
 * component is registered with IkHeroSystem while enabled, and OnLateUpdate takes the frame time
 * as its argument.
 */
using UnityEngine;
using SolvaVo.FreeBlades;

namespace IK
{
    public class IK_Hero : MonoBehaviour
    {
        public bool IsEnabled = false;
        [Header("Player")]
        public GameCharacter Player;
        public PlatformSampler GroundEfects;
        public Transform SpineRotationBone;

        private Vector3 GroundNormal;

        [Header("IK Systems")]
        public IKLeg LegLeft;
        public IKLeg LegRight;

        [Header("IK Settings")]
        public float SpineSlopeMaxDistance = 0.002f;
        private float lastAngle;
        public float HipsOffset;
        public float HipsOffsetSpeed = 4f;
        public float HipsAngleSpeed = 1f;

        private float Lerp3 = 1f;
        float LerpSmooth = 0f;
        private float Lerp4 = 1f;
        private float SmoothAngle;
        private float Angle = 0f;
        float PelvisOffset;
        float PelvisOffsetStrength;
        float V1, V2;

        public float PelvisHeightOffset;

        void Start()
        {
            // Each leg reads the player and the pelvis offset through this back reference.
            LegLeft.IkSystem = this;
            LegRight.IkSystem = this;
        }

        void OnEnable()
        {
            IkHeroSystem.Register(this);
        }

        void OnDisable()
        {
            IkHeroSystem.Unregister(this);
        }

        public void OnLateUpdate(float time)
        {
            // Turning off the footstep setting also disables the component, while a disallowed IK
            // state only skips this frame.
            if (!IkSettings.isAllowIK || !Settings.Values.Gameplay_FootstepIk)
            {
                if (!Settings.Values.Gameplay_FootstepIk)
                {
                    enabled = false;
                }
                return;
            }

            if (!Player)
            {
                enabled = false;
                return;
            }

            // Lerp3 weights the legs and the hip drop, Lerp4 weights the spine tilt, and
            // LerpSmooth follows their product.
            Lerp3 = Player.AnimationGetFloat(IkSettings.AnimatorFloatNameHash);
            Lerp4 = Player.AnimationGetFloat(IkSettings.AnimatorSpineFloatNameHash);
            LerpSmooth = Mathf.Lerp(LerpSmooth, Lerp3 * Lerp4, time * HipsOffsetSpeed);
            if (IsEnabled)
            {
                // This branch runs while any weight or the hip drop is still above zero, so the
                // pose fades out rather than stopping abruptly.
                if (Lerp3 > 0f || HipsOffset > 0f || LerpSmooth > 0.005f)
                {
                    GroundNormal = Vector3.Slerp(GroundNormal, Player.GetGroundNormal(), time * 5f);
                    Angle = GameCharacter.AngleSigned(Vector3.up, GroundNormal, Vector3.right);
                    SmoothAngle = Mathf.Lerp(SmoothAngle, Angle, time * HipsAngleSpeed);
                    // Slopes steeper than 50° keep last frame's angle, since both ends of this
                    // lerp are lastAngle.
                    if (Angle > 50f || Angle < -50f)
                    {
                        Angle = Mathf.Lerp(lastAngle, lastAngle, time * 0.7f);
                    }
                    lastAngle = Angle;
                    // The hip drop grows with the slope, e.g. 20° × 0.002 × Lerp3 1 × (1 - Lerp4
                    // 0) = 0.04 downward. It is clamped to 0..1 when applied.
                    HipsOffset = Mathf.Lerp(HipsOffset, Mathf.Abs(Angle) * (SpineSlopeMaxDistance * Lerp3 * (1 - Lerp4)), time * HipsOffsetSpeed);
                    if (HipsOffset > 0f && IsValueCorrect(HipsOffset))
                    {
                        SpineRotationBone.position += Vector3.down * Mathf.Clamp(HipsOffset, 0f, 1f);
                    }

                    // The legs probe after the hip drop but before the pelvis shift; the shift is
                    // passed to them later so their cached positions can be corrected.
                    LegLeft.LateUpdateLimb();
                    LegRight.LateUpdateLimb();

                    // Vertical gap between each leg's smoothed ground point and its probe base,
                    // with anything within 1 mm zeroed.
                    V1 = MinFloatLength(LegLeft.SmoothTarget.y - LegLeft.SearchStart.y, 0.001f);
                    V2 = MinFloatLength(LegRight.SmoothTarget.y - LegRight.SearchStart.y, 0.001f);
                    // Sits 15% of the way from the lower gap to the higher one, e.g. -0.1 and 0
                    // give -0.085. It is then capped at 0.08 upward.
                    float MetaOffset = Mathf.Lerp(Mathf.Min(V1, V2), Mathf.Max(V1, V2), 0.15f) * Lerp3;
                    MetaOffset = Mathf.Clamp(MetaOffset, -1, 0.08f);
                    // The offset moves down at rate 14 and up at rate 20.
                    if (PelvisOffset - MetaOffset > 0f)
                    {
                        PelvisOffset = Mathf.Lerp(PelvisOffset, MetaOffset, time * 14);
                    }
                    else
                    {
                        PelvisOffset = Mathf.Lerp(PelvisOffset, MetaOffset, time * 20);
                    }
                    float PelvisOffsetStrengthTarget = Mathf.Abs(PelvisOffset);
                    // Near zero, the strength decays by 0.1 per unit of time instead of snapping.
                    // A PelvisOffset of zero or below gives the result a negative sign.
                    if (PelvisOffsetStrengthTarget < 0.001f)
                    {
                        PelvisOffsetStrength = Mathf.Clamp01(PelvisOffsetStrength - time * 0.1f);
                    }
                    else
                    {
                        PelvisOffsetStrength = PelvisOffsetStrengthTarget;
                    }
                    PelvisHeightOffset = PelvisOffsetStrength * (PelvisOffset > 0f ? 1 : -1);
                    if (IsValueCorrect(PelvisHeightOffset) == true)
                    {
                        SpineRotationBone.position += Vector3.up * PelvisHeightOffset;
                    }

                    if (LerpSmooth > 0.005f && IsValueCorrect(SmoothAngle) && IsValueCorrect(LerpSmooth))
                    {
                        SpineRotationBone.rotation = Quaternion.Slerp(SpineRotationBone.rotation, Quaternion.AngleAxis(SmoothAngle, Vector3.right) * SpineRotationBone.rotation, LerpSmooth);
                    }

                    LegLeft.LateUpdateLimbExecute(Lerp3, PelvisHeightOffset);
                    LegRight.LateUpdateLimbExecute(Lerp3, PelvisHeightOffset);
                    return;
                }
            }

            // Idle path: both legs report being 1 above the ground, the spine tilt eases back to
            // zero, and the ground normal resets.
            LegLeft.UpdateTooFar();
            LegRight.UpdateTooFar();
            SmoothAngle = Mathf.Lerp(SmoothAngle, 0f, time * HipsAngleSpeed);
            GroundNormal = Vector3.up;
        }

        /// <summary>
        /// Only NaN is rejected; infinities pass.
        /// </summary>
        static bool IsValueCorrect(float value)
        {
            if (float.IsNaN(value))
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Dead zone: values closer to zero than minValue become 0. With 0.001, a value of 0.0004
        /// gives 0, while -0.002 stays as it is.
        /// </summary>
        static float MinFloatLength(float value, float minValue = 0.1f)
        {
            if (value > 0f)
            {
                if (value < minValue)
                {
                    return 0f;
                }
            }
            else
            {
                if (value > -minValue)
                {
                    return 0f;
                }
            }
            return value;
        }

    }
}
