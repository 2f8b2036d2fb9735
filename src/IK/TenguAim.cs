/*
 * Aims a held weapon toward a target and poses two IKMath limbs on it. Set stores a target
 * relative to this transform and activates aiming, Hold keeps the current state, and Release
 * deactivates aiming; each of them runs CalcWeapon. CalcWeapon turns the weapon direction toward
 * the target at a limited angular speed, places a weapon frame around a point between the limb
 * ends, evaluates the current clip's offsets and solves both limbs onto grip points in that frame.
 * Lerp blends the whole effect in and out, and the Play and Stop methods choose which Clip adds
 * its curve offsets and drive WeaponAnimator.
 */
using System;
using UnityEngine;
using SolvaVo.FreeBlades;
using Random = UnityEngine.Random;

namespace IK
{
    public class TenguAim : MonoBehaviour
    {
        /// <summary>
        /// Intermediate orientation the aim passes through when it has to swing between the forward
        /// and backward sides in Z.
        /// </summary>
        static readonly Quaternion DownQuaternion = new Quaternion(0.5f, 0.5f, -0.5f, 0.5f);

        //Set to true when Holding
        private bool Active = false;
        /// <summary>
        /// Blend weight of the aim pose, 0..1. It is stepped by 8 per second, so a full fade takes
        /// 0.125 s.
        /// </summary>
        private float Lerp = 0;

        //Assing your Bone here

        [Header("Components")]
        public Transform WeaponBone;
        public IKMath LegLeft;
        public IKMath LegRight;
        public Transform WeaponPivot;
        public Transform WeaponPivotTarget;

        [Header("Weapon transform")]
        public Vector3 WeaponRotationPoint;
        [Tooltip("prędkość kątowa (w stopniach) celowania")]
        public float aimingAngleSpeed = 30f;
        public float AimOffsetY;
        public float AimOffsetX;

        /// <summary>
        /// All five curves are sampled at ForwardDot, which runs from -1 (aiming back) through 0
        /// (straight up or down) to 1 (aiming forward).
        /// </summary>
        public AnimationCurve OrientationOverAngle; //W stopniach
        public AnimationCurve PositionXOverAngle;
        public AnimationCurve PositionYOverAngle;

        public AnimationCurve ElbowLeftOverAngle;
        public AnimationCurve ElbowRightOverAngle;

        [Header("Stabilize")]
        [Range(0f, 1f)]
        public float StabilizeX;
        [Range(0f, 1f)]
        public float StabilizeY;
        [Range(0f, 1f)]
        public float StabilizeZ;
        public Transform StabilizePosition;

        private Quaternion ActualDirection;
        private Quaternion TargetDirection;
        private Vector3 Target;
        private Vector3 ActualForward;

        [Header("Offsets")]
        public bool RecalcLegsOffsets = false;
        /// <summary>
        /// Grip poses of each limb end in the weapon bone's local space. They are rewritten from
        /// the current pose on each CalcWeapon while RecalcLegsOffsets is set.
        /// </summary>
        public Vector3 LeftLegOffset;
        public Quaternion LeftLegOffsetRot;
        public Vector3 RightLegOffset;
        public Quaternion RightOffsetRot;
        /// <summary>
        /// Stabilization weight, ramped at 2 per second toward 1 while active and toward 0 while
        /// not.
        /// </summary>
        float StabilizeLerp = 0;

        [Header("Animations")]
        public Clip Shoot;
        public Clip Reload;
        public Clip Burst;
        public Animator WeaponAnimator;
        public float Release()
        {
            Active = false;
            return CalcWeapon();
        }

        public float Hold()
        {
            return CalcWeapon();
        }
        public float Set(Vector3 Target)
        {
            // When starting from fully blended out, aiming begins from the weapon bone's current
            // rotation.
            if (!Active && Lerp <= 0f)
            {
                ActualDirection = WeaponBone.rotation;
            }
            this.Target = Target;
            Active = true;
            return CalcWeapon();
        }
        public Quaternion GetCurrentAiming()
        {
            // When fully blended out, the aim is just the animated bone.
            if (!Active && Lerp <= 0f)
            {
                return WeaponBone.rotation;
            }
            return ActualDirection;
        }

        public float CalcWeapon()
        {
            //Stabilization lerp
            if (Active && StabilizeLerp < 1f)
            {
                StabilizeLerp = Mathf.Clamp01(StabilizeLerp + Time.deltaTime * 2f);
            }
            else if (!Active && StabilizeLerp > 0f)
            {
                StabilizeLerp = Mathf.Clamp01(StabilizeLerp - Time.deltaTime * 2f);
            }

            // Stabilization keeps fading even when everything else is skipped, and 0 is returned.
            if (Lerp <= 0f && !Active)
            {
                return 0f;
            }
            //Setup Limbs
            LegLeft.UpdateStart();
            LegRight.UpdateStart();
            //Calculate limbs center and apply it to the pivot (body vertical control point that won't move so the weapon would look like to control the body direction in some way)
            Vector3 WeaponLookPoint = (LegLeft.LimbEndPosition + LegRight.LimbEndPosition) * 0.5f;
            Vector3 TargetLookPoint = StabilizePosition.position;
            WeaponLookPoint.x = Mathf.Lerp(WeaponLookPoint.x, TargetLookPoint.x, StabilizeX * StabilizeLerp);
            WeaponLookPoint.y = Mathf.Lerp(WeaponLookPoint.y, TargetLookPoint.y, StabilizeY * StabilizeLerp);
            WeaponLookPoint.z = Mathf.Lerp(WeaponLookPoint.z, TargetLookPoint.z, StabilizeZ * StabilizeLerp);

            //Aiming
            if (Active)
            {
                //data
                if (Lerp < 1f)
                {
                    Lerp += Time.deltaTime * 8f;
                    Lerp = Mathf.Clamp01(Lerp);
                }
                // The target is stored relative to this object's position.
                Vector3 WeaponDirection = (Target + transform.position) - WeaponLookPoint;
                TargetDirection = Quaternion.LookRotation(WeaponDirection, Vector3.up);
                //Transition between directions
                if ((WeaponDirection.z > 0f != ActualForward.z > 0f) && (ActualForward.y > 0f || (WeaponDirection.y > 0f && ActualForward.y > -0.5f)))
                {
                    ActualDirection = Quaternion.RotateTowards(ActualDirection, DownQuaternion, aimingAngleSpeed * Time.deltaTime);
                }
                else
                {
                    // RotateTowards caps the turn at aimingAngleSpeed degrees per second, e.g.
                    // 30°/s is 0.5° per frame at 60 fps.
                    ActualDirection = Quaternion.RotateTowards(ActualDirection, TargetDirection, aimingAngleSpeed * Time.deltaTime);
                }
            }
            else
            {
                Quaternion WeaponActualRotation = WeaponBone.rotation;
                // Blending out waits until the aim is within 15° of the animated bone rotation.
                if (Lerp > 0f && Quaternion.Angle(ActualDirection, WeaponActualRotation) < 15f)
                {
                    Lerp -= Time.deltaTime * 8f;
                    Lerp = Mathf.Clamp01(Lerp);
                }
                ActualDirection = Quaternion.RotateTowards(ActualDirection, WeaponActualRotation, aimingAngleSpeed * Time.deltaTime);
            }

            ActualForward = ActualDirection * Vector3.forward * 5f;
            //Player vertical (parent of the weapon and the player animator that rotates with the target)
            Vector3 ActualForward_ = WeaponLookPoint + ActualForward;
            // Dropping the world X component leaves the aim in the YZ plane; ForwardDot is then
            // its Z component.
            ActualForward_.x = WeaponLookPoint.x;
            Vector3 ForwardDirection = (ActualForward_ - WeaponLookPoint).normalized;
            float ForwardDot = Vector3.Dot(ForwardDirection, Vector3.forward);
            Quaternion AimRotation = Quaternion.identity;
            Vector3 AimVector = Vector3.zero;
            Vector3 AimNormalizedVector = Vector3.right;
            //Overrite legs offsets
            if (RecalcLegsOffsets)
            {
                Quaternion WeaponRotInverted = Quaternion.Inverse(WeaponBone.rotation);
                LeftLegOffset = WeaponBone.InverseTransformPoint(LegLeft.LimbEndPosition);
                LeftLegOffsetRot = WeaponRotInverted * LegLeft.LimbEnd.rotation;

                RightLegOffset = WeaponBone.InverseTransformPoint(LegRight.LimbEndPosition);
                RightOffsetRot = WeaponRotInverted * LegRight.LimbEnd.rotation;
            }
            //Orientation
            AimRotation = Quaternion.Euler(Vector3.forward * (OrientationOverAngle.Evaluate(ForwardDot) * Mathf.Clamp(-ForwardDirection.y, 0, 1)));
            AimNormalizedVector = AimRotation * Vector3.up;
            // Shifts the sight line by AimOffsetY along that up axis and by AimOffsetX sideways.
            AimVector = (AimOffsetY * AimNormalizedVector) + (Vector3.Cross(ForwardDirection, AimNormalizedVector) * AimOffsetX);
            //Euler required to use the x-y-z rotation in global/local space directly
            Quaternion LookRotation = Quaternion.LookRotation(ActualForward_ - WeaponLookPoint - AimVector, AimNormalizedVector); //Look Rotation not Euler will smooth the rotation globally
            Vector3 PositionOffset = Vector3.zero;

            PositionOffset.x = PositionXOverAngle.Evaluate(ForwardDot);
            PositionOffset.y = PositionYOverAngle.Evaluate(ForwardDot);

            // WeaponRotationPoint, given in the weapon frame, ends up on the look point. The curve
            // offsets are added in world space.
            Vector3 Point = WeaponLookPoint - (LookRotation * WeaponRotationPoint) + PositionOffset;


            // Clip offsets are updated here, before the limb targets use them.
            EvaluateClip(Time.deltaTime);

            // Elbow hints sit at fixed heights and depth in the weapon frame, with the sideways
            // part taken from the curves.
            LegLeft.CustomElbowTarget.position = Point + (LookRotation * new Vector3(ElbowLeftOverAngle.Evaluate(ForwardDot), 0.59f, 0.5f));
            LegRight.CustomElbowTarget.position = Point + (LookRotation * new Vector3(ElbowRightOverAngle.Evaluate(ForwardDot), 0.45f, 0.5f));
            LegLeft.SetTarget(Point + (LookRotation * (LeftLegOffset + LeftLegAnimOffset)), LookRotation * LeftLegOffsetRot);
            // A zero offset is passed because no pelvis shift applies here. A Lerp of 0.98 or more
            // snaps the limbs.
            LegLeft.CalculateIKSimple(Lerp, Vector3.zero);
            LegRight.SetTarget(Point + (LookRotation * (RightLegOffset + RightLegAnimOffset)), LookRotation * RightOffsetRot);
            LegRight.CalculateIKSimple(Lerp, Vector3.zero);

            // The clip offset moves the bone after the limb targets have been set.
            WeaponBone.position += LookRotation * WeaponAnimOffset;

            // The pivot turns toward its target while keeping its own up axis, weighted by Lerp.
            WeaponPivot.rotation = Quaternion.Lerp(WeaponPivot.rotation, Quaternion.LookRotation(WeaponPivotTarget.position - WeaponPivot.position, WeaponPivot.up), Lerp);

            // Returns 90 when aiming level forward or back and 0 when aiming straight up or down.
            return Mathf.Abs(ForwardDot) * 90f;
        }

        /// <summary>
        /// Restarts the clip timer and plays the weapon state when one is named.
        /// </summary>
        public void PlayShoot()
        {
            ClipTime = 0;
            CurrentClip = CurrentClips.Shoot;
            if (!string.IsNullOrEmpty(Shoot.WeaponState))
            {
                WeaponAnimator.Play(Shoot.WeaponState);
            }
        }
        public void PlayReload()
        {
            ClipTime = 0;
            CurrentClip = CurrentClips.Reload;
            if (!string.IsNullOrEmpty(Reload.WeaponState))
            {
                WeaponAnimator.Play(Reload.WeaponState);
            }
        }
        public void StartBurst()
        {
            ClipTime = 0;
            CurrentClip = CurrentClips.Burst;
            if (!string.IsNullOrEmpty(Burst.WeaponState))
            {
                WeaponAnimator.Play(Burst.WeaponState);
            }
        }
        public void StopLoops()
        {
            if (CurrentClip != CurrentClips.None)
            {
                Stop();
            }
        }

        /// <summary>
        /// Ends any clip and returns WeaponAnimator to the Idle state.
        /// </summary>
        public void Stop()
        {
            ClipTime = 0;
            CurrentClip = CurrentClips.None;
            WeaponAnimator.Play("Idle");
        }

        float ClipTime;

        enum CurrentClips
        {
            None,
            Shoot,
            Reload,
            Burst
        }

        CurrentClips CurrentClip;

        Vector3 WeaponAnimOffset;
        Vector3 LeftLegAnimOffset;
        Vector3 RightLegAnimOffset;

        /// <summary>
        /// Advances ClipTime and sets the three offsets from the active clip's curves; a Duration
        /// of 0 or less never ends. Shoot and Reload also scrub their weapon state to ClipTime /
        /// Duration, but only when Duration is positive. Once a clip runs out, the offsets are
        /// zeroed and false is returned, while CurrentClip stays set until Stop.
        /// </summary>
        bool EvaluateClip(float deltaTime)
        {
            ClipTime += deltaTime;
            switch (CurrentClip)
            {
                case CurrentClips.Shoot:
                    if (Shoot.Duration <= 0 || ClipTime < Shoot.Duration)
                    {
                        //Legs transform expressions
                        WeaponAnimOffset = Shoot.Weapon.EvaluatePosition(ClipTime);
                        LeftLegAnimOffset = Shoot.LegLeft.EvaluatePosition(ClipTime);
                        RightLegAnimOffset = Shoot.LegRight.EvaluatePosition(ClipTime);
                        if (!string.IsNullOrEmpty(Shoot.WeaponState) && Shoot.Duration > 0f)
                        {
                            WeaponAnimator.Play(Shoot.WeaponState, 0, ClipTime / Shoot.Duration);
                        }
                        return true;
                    }
                    break;
                case CurrentClips.Reload:
                    if (Reload.Duration <= 0 || ClipTime < Reload.Duration)
                    {
                        //Legs transform expressions
                        WeaponAnimOffset = Reload.Weapon.EvaluatePosition(ClipTime);
                        LeftLegAnimOffset = Reload.LegLeft.EvaluatePosition(ClipTime);
                        RightLegAnimOffset = Reload.LegRight.EvaluatePosition(ClipTime);
                        if (!string.IsNullOrEmpty(Reload.WeaponState) && Reload.Duration > 0f)
                        {
                            WeaponAnimator.Play(Reload.WeaponState, 0, ClipTime / Reload.Duration);
                        }
                        return true;
                    }
                    break;
                case CurrentClips.Burst:
                    if (Burst.Duration <= 0 || ClipTime < Burst.Duration)
                    {
                        //Legs transform expressions
                        WeaponAnimOffset = Burst.Weapon.EvaluatePosition(ClipTime);
                        LeftLegAnimOffset = Burst.LegLeft.EvaluatePosition(ClipTime);
                        RightLegAnimOffset = Burst.LegRight.EvaluatePosition(ClipTime);
                        return true;
                    }
                    break;
            }
            WeaponAnimOffset = Vector3.zero;
            LeftLegAnimOffset = Vector3.zero;
            RightLegAnimOffset = Vector3.zero;
            return false;
        }

        /// <summary>
        /// Three curves sampled at the same clip time give one position offset.
        /// </summary>
        [System.Serializable]
        public struct TransformCurves
        {
            public AnimationCurve Position_X;
            public AnimationCurve Position_Y;
            public AnimationCurve Position_Z;

            public Vector3 EvaluatePosition(float t)
            {
                return new Vector3(Position_X.Evaluate(t), Position_Y.Evaluate(t), Position_Z.Evaluate(t));
            }
        }

        /// <summary>
        /// Duration is measured in the same seconds as ClipTime. WeaponState names an Animator
        /// state played alongside the clip, or is empty for none.
        /// </summary>
        [System.Serializable]
        public struct Clip
        {
            public float Duration;
            public TransformCurves Weapon;
            public TransformCurves LegLeft;
            public TransformCurves LegRight;
            public string WeaponState;
        }
    }
}
