/*
 * Places one foot on the ground under it. Each late update measures how high the foot bone sits
 * above a reference transform, drops a probe point to that level just ahead of the foot, raycasts
 * down around it, smooths the hit point and builds a target position and pitch for the foot.
 * IK_Hero calls LateUpdateLimb on both legs first, then LateUpdateLimbExecute, which turns the
 * foot's height into a blend weight and passes it to the inherited two-bone solver.
 * RaycastHitSuccess, hit and LimbUpdateStep carry the probe result between the two calls and
 * across frames.
 */
using UnityEngine;
using SolvaVo.FreeBlades;
using SerializableAttribute = System.SerializableAttribute;
using NonSerializedAttribute = System.NonSerializedAttribute;

namespace IK
{
    public class IKLeg : IKMath
    {
        public IK_Hero IkSystem;

        [Header("Player")]
        public bool IsLeft;
        /// <summary>
        /// When Player.GetHeight() is above this value the raycast is skipped and the leg is
        /// treated as having no ground.
        /// </summary>
        public float MaxPlayerHeight;

        public float MinLimbEndHeight = 0.035f;//wysokość stopy
        public float FootLength = 0.05f;//długość stopy

        /// <summary>
        /// Reach ranges given as an x/y pair, blended by the foot's tilt in LateUpdateLimbExecute:
        /// x is used when the foot axis is aligned and y at 90° or more.
        /// </summary>
        public Vector2 MaxDistance;
        public Vector2 MaxFarDistance;
        public Vector2 MaxSearchDistance;
        public float MaxAngle;
        public Transform HeightOffsetObject;
        [HideInInspector]
        public float HeightOffset = 0f;

        [HideInInspector]
        public float FeetOverGround;

        [System.NonSerialized]
        public Vector3 SmoothTarget = Vector3.zero;
        private Vector3 SmoothHitPoint = Vector3.zero;
        [System.NonSerialized]
        public Vector3 SearchStart = Vector3.zero;
        [System.NonSerialized]
        public Vector3 SurfaceNormal = Vector3.up;

        private float angle;
        private float LastGoodAngle;
        private bool HasGoodAngle = false;

        private float Offset;

        private float AngleDot;

        public float Lerp = 1f;
        public float Lerp3 = 1f;
        public float TargetDistance;

        private Vector3 LimbForward;

        private const float SearchDirectionLockProportion = 1.2f;

        private RaycastHit hit;

        private bool RaycastHitSuccess;

        /// <summary>
        /// Raycast throttle: 0 means probe this frame. After a miss it counts 1, then 2, and wraps
        /// to 0, so misses are retried every other frame.
        /// </summary>
        private int LimbUpdateStep;

        bool FirstRun = true;

        private void FixedUpdateLimb()
        {
            if (LimbUpdateStep <= 0)
            {
                // Only MaxSearchDistance.x is read. The ray starts x above SearchStart and travels
                // 2.001·x, so it covers from about x above the probe to x below it.
                Vector3 RelativeSearchPosition = SearchStart - (Vector3.down * MaxSearchDistance.x);
                RaycastHitSuccess = IkSystem.Player.GetHeight() <= MaxPlayerHeight ? Physics.Raycast(RelativeSearchPosition, Vector3.down, out hit, MaxSearchDistance.x * 2.001f, IkSettings.Current.RaycastMask, QueryTriggerInteraction.Ignore) : false;
                if (RaycastHitSuccess)
                {
                    // Pitch of the ground normal around the world X axis. A hit steeper than
                    // MaxAngle is kept but flagged as unusable for orientation.
                    angle = Vector3.SignedAngle(Vector3.up, hit.normal, Vector3.right);
                    HasGoodAngle = Mathf.Abs(angle) <= (MaxAngle);
                }
                
            }
            
            if (!RaycastHitSuccess)
            {
                LimbUpdateStep++;
                if (LimbUpdateStep >= 2)
                {
                    LimbUpdateStep = 0;
                }
            }
        }

        public void UpdateTooFar()
        {
            FeetOverGround = 1f;
        }

        public void LateUpdateLimb()
        {
            UpdateStart();
            // Foot height above HeightOffsetObject, floored at MinLimbEndHeight. FeetOverGround is
            // whatever is left above that floor, e.g. 0.06 - 0.035 = 0.025.
            HeightOffset = LimbEndPosition.y - HeightOffsetObject.position.y;
            if (HeightOffset < MinLimbEndHeight)
            {
                HeightOffset = MinLimbEndHeight;
            }
            FeetOverGround = HeightOffset - MinLimbEndHeight;
            // Horizontal foot direction scaled by FootLength. It is not normalised, so a foot
            // pitched downward makes it shorter than FootLength.
            LimbForward = LimbEnd.forward;
            LimbForward.y = 0f;
            LimbForward *= FootLength;

            // When HeightOffset was not floored, this puts the probe at HeightOffsetObject's
            // height, shifted ahead of the foot.
            SearchStart = LimbEndPosition + (Vector3.down * HeightOffset) + LimbForward;
            FixedUpdateLimb();
            if (RaycastHitSuccess)
            {
                if (HasGoodAngle)
                {
                    SmoothHitPoint = hit.point;
                    LastGoodAngle = angle;
                    SurfaceNormal = hit.normal;
                    // Tilts the forward offset onto the slope, so the ankle is moved back along
                    // the surface rather than horizontally.
                    LimbForward = Quaternion.FromToRotation(Vector3.up, SurfaceNormal) * LimbForward;
                }
                AssignSmoothTarget();
                Offset = HeightOffset;
                // Uses LastGoodAngle, so on ground that is too steep the foot keeps the last
                // accepted pitch.
                TargetRotation = Quaternion.AngleAxis(LastGoodAngle, Vector3.right) * LimbEnd.rotation;
            }
            else
            {
                // No ground: the weight is zeroed and the smoothed target snaps to the probe point
                // itself.
                Lerp = 0f;
                SmoothHitPoint.x = SearchStart.x;
                SmoothHitPoint.y = SearchStart.y;
                SmoothHitPoint.z = SearchStart.z;
                AssignSmoothTarget();
                return;
            }
            // Ankle target: the smoothed ground point, raised by the current foot height and moved
            // back by the forward offset that was added to the probe.
            targetIkPosition = SmoothTarget + (Vector3.up * Offset) - LimbForward;
            TargetDistance = Vector3.Distance(targetIkPosition, LimbEndPosition);
            // Ground higher than the probe base forces full weight.
            if (targetIkPosition.y > SearchStart.y)
            {
                Lerp = 1f;
            }
        }

        public void LateUpdateLimbExecute(float AnimLerp, float PelvisOffset)
        {
            // When the target is within 2 mm and there is no upward pelvis shift, the solve is
            // skipped and full weight is reported.
            if (TargetDistance < 0.002f && PelvisOffset <= 0f)
            {
                Lerp3 = 1f;
                return;
            }
            if (RaycastHitSuccess)
            {
                LimbUpdateStep = 0;
            }

            if (IsLeft)
            {
                // Foot tilt in units of 90°: 0 when its up axis matches the reference direction
                // and 1 at 90°. Mathf.Lerp clamps anything above 1.
                AngleDot = Vector3.Angle(Vector3.up, LimbEnd.transform.up) / 90f;
            }
            else
            {
                AngleDot = Vector3.Angle(Vector3.down, LimbEnd.transform.up) / 90f;
            }
            float MaxDist = Mathf.Lerp(MaxDistance.x, MaxDistance.y, AngleDot);
            float MaxFarDist = Mathf.Lerp(MaxFarDistance.x, MaxFarDistance.y, AngleDot);
            if (!RaycastHitSuccess)
            {
                Lerp = MassMath.FixedSmoothValue(Lerp, 0f, Time.deltaTime * 4f);
            }
            else
            {
                if (HeightOffset <= MaxDist)
                {
                    Lerp = 1f;
                }
                else
                {
                    // The weight falls linearly between MaxDist and MaxFarDist, e.g. 0.1 and 0.3
                    // with HeightOffset 0.2 give 0.5. Past MaxFarDist it goes negative, and with a
                    // positive AnimLerp the solve below is skipped.
                    Lerp = 1f - ((HeightOffset - MaxDist) / (MaxFarDist - MaxDist));
                }
            }
            Lerp3 = Lerp;
            Lerp3 *= AnimLerp;
            if (Lerp3 <= 0f)
            {
                return;
            }
            // The pelvis shift is passed so that the cached bone positions, which were read before
            // the pelvis moved, are offset to match.
            this.CalculateIKSimple(this.Lerp3,Vector3.up*IkSystem.PelvisHeightOffset);
        }

        //Smoothing
        private const float XZsmoothSpeed = 12f;
        private const float YsmoothSpeed = 1f;
        private const float YsmoothSpeedUp = 1.5f;

        private const float MaxXDistance = 0.2f;
        private const float MaxZDistance = 0.2f;
        private const float MaxYDistance = 0.2f;
        /// <summary>
        /// On the first call or after a miss, the target snaps to the hit point. Otherwise X and Z
        /// follow at speed 12, and Y follows faster when rising (1.5) than when falling (1). Each
        /// axis passes 0.2 as the last MassMath.FixedSmoothValue argument.
        /// </summary>
        private void AssignSmoothTarget()
        {
            if (FirstRun || !RaycastHitSuccess)
            {
                SmoothTarget.x = SmoothHitPoint.x;
                SmoothTarget.y = SmoothHitPoint.y;
                SmoothTarget.z = SmoothHitPoint.z;
                FirstRun = false;
                return;
            }
            SmoothTarget.x = MassMath.FixedSmoothValue(SmoothTarget.x, SmoothHitPoint.x, Time.deltaTime * XZsmoothSpeed, MaxXDistance);
            SmoothTarget.z = MassMath.FixedSmoothValue(SmoothTarget.z, SmoothHitPoint.z, Time.deltaTime * XZsmoothSpeed, MaxZDistance);
            if ((SmoothHitPoint.y - SmoothTarget.y) > 0f)
            {
                SmoothTarget.y = MassMath.FixedSmoothValue(SmoothTarget.y, SmoothHitPoint.y, Time.deltaTime * YsmoothSpeedUp, MaxYDistance);
            }
            else
            {
                SmoothTarget.y = MassMath.FixedSmoothValue(SmoothTarget.y, SmoothHitPoint.y, Time.deltaTime * YsmoothSpeed, MaxYDistance);
            }
        }
    }
}
