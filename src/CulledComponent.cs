/*
 * Abstract base for objects handled by VisibilityCullingSystem: it holds a cached transform, a
 * position, an AABB given by center and extents, a static flag and a cached enabled state, while
 * each subclass switches one concrete component on or off.
 */
using UnityEngine;

/// <summary>
/// class for handling visibility culling of WL
/// </summary>
public abstract class CulledComponent : MonoBehaviour
{
    [HideInInspector]
    public Transform Transform;
    [HideInInspector]
    public Vector3 position;
    [Tooltip("czy jest statyczny obiekt")]
    public bool isStatic = true;

    [HideInInspector]
    public bool isComponentEnabled = false;

    [Tooltip("Center of AABB")]
    public Vector3 center;
    [Tooltip("Extents of AABB")]
    public Vector3 extents = Vector3.one;

    public abstract bool IsComponentEnabled();

    public abstract void SetComponentEnabled(bool enabled);
}
