/*
 * Turns particle collisions into blood stains. Each collision with a non-zero surface normal plays
 * a stain of the configured type through FXManager at the hit point, oriented to the surface. Hits
 * within 0.1 units of a stain spawned by the previous collision callback are skipped. The
 * positions kept for that check are replaced on every call.
 */
using System.Collections.Generic;
using UnityEngine;

public class ParticleColision : MonoBehaviour
{
    public FXManager.BloodStainTypes Stain;
    public ParticleSystem SourcePart;
    List<ParticleCollisionEvent> collisionEvents = new List<ParticleCollisionEvent>(16);
    List<Vector3> LastPositions = new List<Vector3>(16);
    List<Vector3> NextPositions = new List<Vector3>(16);
    private const float ColisionOffset = 0.005f;

    private void Start()
    {
        if (SourcePart == null)
            SourcePart = GetComponent<ParticleSystem>();

        SourcePart.Emit(1);
    }

    private void OnParticleCollision(GameObject other)
    {
        if (SourcePart == null)
            SourcePart = GetComponent<ParticleSystem>();

        int numCollisionEvents = SourcePart.GetCollisionEvents(other, collisionEvents);

        // This count is captured before the loop, so new hits are checked only against the
        // previous call's stains, not against each other.
        int LastPositionsCount = LastPositions.Count;
        for (int i = 0; i < numCollisionEvents; i++)
        {
            ParticleCollisionEvent item = collisionEvents[i];
            Vector3 normalized = item.normal;
            if (normalized.sqrMagnitude > 0)
            {
                bool canUse = true;

                Vector3 v = item.intersection;
                for (int j = 0; j < LastPositionsCount; j++)
                {
                    Vector3 pos = LastPositions[j];
                    pos.x -= v.x;
                    pos.y -= v.y;
                    pos.z -= v.z;
                    // A squared distance under 0.01 means the hit is closer than 0.1. For example,
                    // a hit 0.05 away gives 0.0025 and is skipped.
                    if (pos.x * pos.x + pos.y * pos.y + pos.z * pos.z < 0.01f)
                    {
                        canUse = false;
                        break;
                    }
                }

                if (canUse)
                {
                    var emit = default(ParticleSystem.EmitParams);
                    Vector3 up = Vector3.up;

                    var euler = Quaternion.LookRotation(normalized, up).eulerAngles;
                    euler.x = -euler.x;
                    emit.rotation3D = euler;
                    // Offsets the stain 0.005 along the normal, lifting it off the surface.
                    emit.position = v + normalized * ColisionOffset;

                    NextPositions.Add(v);

                    FXManager.PlayBloodStain(Stain, emit, 1);
                }
            }
        }
        LastPositions.Clear();
        for (int i = 0, tempIndex = NextPositions.Count; i < tempIndex; i++)
        {
            LastPositions.Add(NextPositions[i]);
        }
        NextPositions.Clear();
    }
}
