using UnityEngine;

namespace SolvaVo.FreeBlades
{
    /// <summary>
    /// Commitment buffer of a wide target such as a gate: attackers stand in a band in front of its
    /// left face (smaller z) or right face (larger z), between the attacking AI's min and max
    /// attack distance (plus the AI's collider radius) from the face and within the face's depth
    /// on x; waiting enemies stand in a band behind them.
    /// </summary>
    public class RectangleTargetableCommitmentBuffer : TargetableCommitmentBuffer
    {
        [Tooltip("Rozmiar prostokąta celu: x - głębokość, z - szerokość (odległość między lewą a prawą ścianą)")]
        public Vector3 size = new Vector3(2f, 0f, 1f);
        [Tooltip("Przesunięcie środka prostokąta względem pozycji na ziemi celu")]
        public Vector3 centerOffset = Vector3.zero;
        [Tooltip("Odległość od zewnętrznej krawędzi obszaru ataku, w której zaczyna się obszar czekania")]
        public float waitDistanceMin = 1.0f;
        [Tooltip("Szerokość pasa czekania")]
        public float waitDistanceRange = 2.0f;

        protected Vector3 RectangleCenter()
        {
            return GetGroundPosition() + centerOffset;
        }

        protected void GetBand(AiController ai, bool wait, out float minDistance, out float maxDistance)
        {
            float radius = ai.GetPlayer().GetCharacterColliderRadius();
            minDistance = Mathf.Max(0f, ai.GetMinAttackDistance()) + radius;
            maxDistance = Mathf.Max(ai.GetMinAttackDistance(), ai.GetMaxAttackDistance()) + radius;
            if (wait)
            {
                minDistance = maxDistance + waitDistanceMin;
                maxDistance = minDistance + waitDistanceRange;
            }
        }

        protected override bool IsInArea(AiController ai, Vector3 groundPosition, float border, bool wait)
        {
            if (ai == null || ai.GetPlayer() == null)
                return false;
            float minDistance, maxDistance;
            GetBand(ai, wait, out minDistance, out maxDistance);

            Vector3 offset = groundPosition - RectangleCenter();
            float halfDepth = size.x * 0.5f;
            if (Mathf.Abs(offset.x) > halfDepth + border)
                return false;
            float fromFace = Mathf.Abs(offset.z) - size.z * 0.5f;
            return fromFace >= minDistance - border && fromFace <= maxDistance + border;
        }

        protected override Vector3 SamplePosition(AiController ai, bool left, float distance01, float spread01, bool wait)
        {
            float minDistance, maxDistance;
            GetBand(ai, wait, out minDistance, out maxDistance);
            float fromFace = Mathf.Lerp(minDistance, maxDistance, distance01);
            float x = Mathf.Lerp(-size.x * 0.5f, size.x * 0.5f, spread01);
            float z = (size.z * 0.5f + fromFace) * (left ? -1f : 1f);
            return RectangleCenter() + new Vector3(x, 0f, z);
        }
    }
}
