/*
 * Wraps a Light for visibility culling. Awake caches the Light and transform, and OnEnable records
 * the enabled state (and, for static objects, the position) before registering with
 * VisibilityCullingSystem. OnDisable unregisters, so only enabled instances are tracked.
 */
using UnityEngine;
using SolvaVo.FreeBlades;

/// <summary>
/// class for handling visibility culling of light of WL
/// </summary>
[RequireComponent(typeof(Light))]
public class CulledLight : CulledComponent
{
    [HideInInspector]
    public Light Light;

    private void Awake()
    {
        if (Light == null)
        {
            Light = GetComponent<Light>();
        }

        Transform = transform;
    }

    private void OnEnable()
    {
        // Non-static lights keep the position as last assigned.
        if (isStatic)
        {
            position = Transform.position;
        }

        isComponentEnabled = Light.enabled;

        VisibilityCullingSystem.Register(this);
    }

    void OnDisable()
    {
        VisibilityCullingSystem.Unregister(this);
    }

    public override bool IsComponentEnabled()
    {
        return Light.enabled;
    }

    public override void SetComponentEnabled(bool enabled)
    {
        Light.enabled = enabled;
    }
}
