using UnityEngine;

namespace SolvaVo.FreeBlades
{
    /// <summary>
    /// Commitment buffer of a character target: attackers stand on an arc to its left or right,
    /// between the attacking AI's min and max attack distance (plus both collider radii) and
    /// within the AI's max attack angle of the left/right (z) axis; waiting enemies stand on a
    /// wider arc behind them.
    /// </summary>
    public class ArcTargetableCommitmentBuffer : TargetableCommitmentBuffer
    {
        [Tooltip("Odległość od zewnętrznej krawędzi obszaru ataku, w której zaczyna się obszar czekania")]
        public float waitDistanceMin = 1.0f;
        [Tooltip("Szerokość pasa czekania")]
        public float waitDistanceRange = 2.0f;
        [Tooltip("Kąt (w stopniach, od osi z) łuku czekania")]
        public float waitArcAngle = 45f;

        protected void GetBand(AiController ai, bool wait, out float minRadius, out float maxRadius, out float maxAngle)
        {
            float radii = OwnerRadius() + ai.GetPlayer().GetCharacterColliderRadius();
            minRadius = Mathf.Max(0f, ai.GetMinAttackDistance()) + radii;
            maxRadius = Mathf.Max(ai.GetMinAttackDistance(), ai.GetMaxAttackDistance()) + radii;
            maxAngle = Mathf.Clamp(ai.GetMaxAttackAngle(), 0f, 90f);
            if (wait)
            {
                minRadius = maxRadius + waitDistanceMin;
                maxRadius = minRadius + waitDistanceRange;
                maxAngle = Mathf.Clamp(waitArcAngle, 0f, 90f);
            }
        }

        protected override bool IsInArea(AiController ai, Vector3 groundPosition, float border, bool wait)
        {
            if (ai == null || ai.GetPlayer() == null)
                return false;
            float minRadius, maxRadius, maxAngle;
            GetBand(ai, wait, out minRadius, out maxRadius, out maxAngle);

            Vector3 offset = groundPosition - GetGroundPosition();
            offset.y = 0f;
            float distance = offset.magnitude;
            if (distance < minRadius - border || distance > maxRadius + border || distance <= 0f)
                return false;
            Vector3 axis = offset.z < 0f ? Vector3.back : Vector3.forward;
            return Vector3.Angle(axis, offset) <= maxAngle;
        }

        protected override Vector3 SamplePosition(AiController ai, bool left, float distance01, float spread01, bool wait)
        {
            float minRadius, maxRadius, maxAngle;
            GetBand(ai, wait, out minRadius, out maxRadius, out maxAngle);
            float radius = Mathf.Lerp(minRadius, maxRadius, distance01);
            float angle = Mathf.Lerp(-maxAngle, maxAngle, spread01);
            Vector3 axis = left ? Vector3.back : Vector3.forward;
            return GetGroundPosition() + Quaternion.Euler(0f, angle, 0f) * axis * radius;
        }
    }
}
