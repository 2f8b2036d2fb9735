/*
 * Returns a 0–1 weight for how far a point lies inside an axis-aligned box centred at the object's
 * position plus m_Center, with a soft edge m_BlendRadius wide; the gizmo method draws the box and
 * its blend margin.
 */
using UnityEngine;

public class AABBVolumeCollider : VolumeCollider
{
    public Vector3 m_Center;
    public Vector3 m_Size;
    [Tooltip("Distance in Unity units around the volume at which blending with the volume's settings occurs.")]
    public float m_BlendRadius = 0;

    public override float GetInsidePosition(Vector3 position)
    {
        Vector3 center = transform.position + m_Center;

        Vector3 dist = position - center;
        dist.x = Mathf.Abs(dist.x);
        dist.y = Mathf.Abs(dist.y);
        dist.z = Mathf.Abs(dist.z);
        // Per-axis distance from the point to the box face, positive inside; adding m_BlendRadius
        // moves the zero-weight edge that far outside the box.
        dist = m_Size * 0.5f - dist;

        dist.x += m_BlendRadius;
        dist.y += m_BlendRadius;
        dist.z += m_BlendRadius;

        if (dist.x < 0 || dist.y < 0 || dist.z < 0)
        {
            return 0;
        }
        else
        {
            // Example: size 4, blend 1, point 2.5 out along x gives 2 - 2.5 + 1 = 0.5, so weight
            // 0.5; points over one blend radius deep clamp to 1.
            if (m_BlendRadius > 0)
            {
                dist.x /= m_BlendRadius;
                dist.y /= m_BlendRadius;
                dist.z /= m_BlendRadius;

                float min = dist.x;
                if (min > dist.y) min = dist.y;
                if (min > dist.z) min = dist.z;
                if (min >= 1.0f)
                    return 1;
                else return min;
            }
            return 1;
        }
    }

    void OnDrawGizmosSelected()
    {
        Gizmos.color = Color.yellow;
        Gizmos.DrawWireCube(transform.position + m_Center, m_Size);
        Gizmos.color = Color.blue;
        Gizmos.DrawWireCube(transform.position + m_Center, m_Size + Vector3.one * m_BlendRadius);
    }
}
