using UnityEngine;

/// <summary>
/// A volume that weights a position: 1 inside, falling to 0 across its blend border.
/// </summary>
public abstract class VolumeCollider : MonoBehaviour
{
    public abstract float GetInsidePosition(Vector3 position);
}
