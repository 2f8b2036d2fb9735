/*
 * Solves a two-bone chain (upper, lower, end) toward a target position and rotation using the law
 * of cosines, then writes the bone rotations. UpdateStart has to run first each frame, because
 * CalculateIKSimple works from the positions it caches and adds the offset passed in on top of
 * them. Callers set the target either through SetTarget or by writing the protected fields
 * directly. The three correction rotations are multiplied after each computed look rotation, so
 * they act in each bone's local frame.
 */
using UnityEngine;

namespace IK
{
    public class IKMath : MonoBehaviour
    {
        [Header("LANSALIX")]
        public Transform LimbUp;
        public Transform LimbDown;
        public Transform LimbEnd;

        /// <summary>
        /// Cached by UpdateStart. CalculateIKSimple adds its offset to these values, so they must
        /// be refreshed before each solve.
        /// </summary>
        public Vector3 LimbUpPosition { get; private set; }
        public Vector3 LimbDownPosition { get; private set; }
        public Vector3 LimbEndPosition { get; private set; }
        public Quaternion LimbDownRotation { get; private set; }

        protected Quaternion TargetRotation;
        protected Vector3 targetIkPosition = Vector3.zero;

        private float A, B, C, AB;
        private float TriangleAngle;

        private Vector3 TargetPosition;
        private Vector3 ElbowTarget;
        private Vector3 NormalizedTargetPosition;
        private Vector3 Dir;
        private Vector3 DirUp;
        private Vector3 DirRight;
        private Vector3 ElbowDir;
        private Vector3 ElbowPos;
        private Vector3 EndDir;

        private Quaternion ElbowDirRot;

        public Quaternion LimbUpCorrection;
        public Quaternion LimbDownCorrection;
        public Quaternion LimbEndCorrection;

        /// <summary>
        /// When set, its position is used as the elbow hint; otherwise a hint is built from the
        /// lower bone.
        /// </summary>
        public Transform CustomElbowTarget;

        public void UpdateStart()
        {
            LimbUpPosition = LimbUp.position;
            LimbDownPosition = LimbDown.position;
            LimbEndPosition = LimbEnd.position;
            LimbDownRotation = LimbDown.rotation;
        }

        public void SetTarget(Vector3 targetPosition, Quaternion targetRotation)
        {
            targetIkPosition = targetPosition;
            TargetRotation = targetRotation;
        }

        public void CalculateIKSimple(float Lerp3,Vector3 PelvisHeightOffset)
        {
            TargetPosition = targetIkPosition;
            LimbUpPosition += PelvisHeightOffset;
            LimbDownPosition += PelvisHeightOffset;
            LimbEndPosition += PelvisHeightOffset;
            Vector3 GrabDir = LimbEndPosition - LimbUpPosition;
            Vector3 TargetDir = targetIkPosition - LimbUpPosition;
            if (CustomElbowTarget != null)
            {
                ElbowTarget = CustomElbowTarget.position;
            }
            else
            {
                // Default hint: a point 0.1 along the lower bone's corrected up axis from the
                // knee, swung about the upper joint by the rotation from the current end direction
                // to the target direction.
                ElbowTarget = LimbDownPosition + (LimbDownRotation * Quaternion.Inverse(LimbDownCorrection) * Vector3.up * 0.1f);
                ElbowTarget = LimbUpPosition + (Quaternion.FromToRotation(GrabDir, TargetDir) * (ElbowTarget - LimbUpPosition));
            }
            // A and B are the bone lengths; C is the distance from the upper joint to the target.
            A = Vector3.Distance(LimbUpPosition, LimbDownPosition);
            B = Vector3.Distance(LimbDownPosition, LimbEndPosition);
            C = Vector3.Distance(LimbUpPosition, TargetPosition);
            AB = A + B;

            NormalizedTargetPosition = TargetPosition;
            // Out of reach: the aim point is pulled onto the joint-to-target line at full reach,
            // e.g. A = B = 0.4 and C = 1 give a point 0.8 from the joint. EndDir below still
            // points at the real target.
            if (C > AB)
            {
                NormalizedTargetPosition = Vector3.Lerp(LimbUpPosition, TargetPosition, AB / C);
            }
            if (AB > C)
            {
                // Angle at the upper joint between the target line C and the upper bone A.
                TriangleAngle = GetTriangleAngle(C, A, B);
            }
            else
            {
                TriangleAngle = 0f;
            }
            // DirUp is the part of the hint direction perpendicular to Dir, so the chain bends in
            // the plane that holds both the target and the hint.
            Dir = (NormalizedTargetPosition - LimbUpPosition).normalized;
            ElbowDirRot = Quaternion.LookRotation(Dir, ElbowTarget - LimbUpPosition);
            DirUp = ElbowDirRot * Vector3.up;
            DirRight = Vector3.Cross(Dir, DirUp);
            ElbowDir = Quaternion.AngleAxis(TriangleAngle, DirRight) * Dir;
            ElbowPos = LimbUpPosition + (ElbowDir * A);
            EndDir = (TargetPosition - ElbowPos).normalized;
            // At weights of 0.98 or more the pose is written directly. Below that, the upper and
            // end bones blend from their current rotation and the lower bone blends from the
            // cached one.
            if (Lerp3 >= 0.98f)
            {
                // At the 90° cap ElbowDir lies along ±DirUp, which would make DirUp parallel to
                // the look direction, so -Dir is used as the up hint instead.
                if (TriangleAngle >= 90f)
                {
                    LimbUp.rotation = (Quaternion.LookRotation(ElbowDir, -Dir)) * LimbUpCorrection;
                }
                else
                {
                    LimbUp.rotation = (Quaternion.LookRotation(ElbowDir, DirUp)) * LimbUpCorrection;
                }
                LimbDown.rotation = (Quaternion.LookRotation(EndDir, DirUp)) * LimbDownCorrection;
                LimbEnd.rotation = TargetRotation * LimbEndCorrection;
            }
            else
            {
                if (TriangleAngle >= 90f)
                {
                    LimbUp.rotation = Quaternion.Lerp(LimbUp.rotation, Quaternion.LookRotation(ElbowDir, -Dir) * LimbUpCorrection, Lerp3);
                }
                else
                {
                    LimbUp.rotation = Quaternion.Lerp(LimbUp.rotation, Quaternion.LookRotation(ElbowDir, DirUp) * LimbUpCorrection, Lerp3);
                }
                LimbDown.rotation = Quaternion.Lerp(LimbDownRotation, Quaternion.LookRotation(EndDir, DirUp) * LimbDownCorrection, Lerp3);
                LimbEnd.rotation = Quaternion.Lerp(LimbEnd.rotation, TargetRotation * LimbEndCorrection, Lerp3);
            }
        }

        /// <summary>
        /// Angle in degrees between sides a and b, from the law of cosines, e.g. a = b = c = 0.4
        /// gives a cosine of 0.5 and so 60°. A negative cosine (an obtuse angle) is capped at 90.
        /// </summary>
        private static float GetTriangleAngle(float a, float b, float c)
        {
            float angle = (a * a + b * b - c * c) / (2f * a * b);
            if (angle < 0f)
            {
                return 90f;
            }
            return Mathf.Acos(angle) * 57.29578f;
        }
    }
}
