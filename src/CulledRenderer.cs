/*
 * Wraps a Renderer for visibility culling. Awake caches the Renderer and transform, and OnEnable
 * records the enabled state (and, for static objects, the position) before registering with
 * VisibilityCullingSystem. OnDisable unregisters, so only enabled instances are tracked.
 */
using UnityEngine;
using SolvaVo.FreeBlades;

/// <summary>
/// class for handling visibility culling of renderer of WL
/// </summary>
[RequireComponent(typeof(Renderer))]
public class CulledRenderer : CulledComponent
{
    [HideInInspector]
    public Renderer Renderer;

    private void Awake()
    {
        if (Renderer == null)
        {
            Renderer = GetComponent<Renderer>();
        }

        Transform = transform;
    }

    private void OnEnable()
    {
        // Non-static renderers keep the position as last assigned here.
        if (isStatic)
        {
            position = Transform.position;
        }

        isComponentEnabled = Renderer.enabled;

        VisibilityCullingSystem.Register(this);
    }

    void OnDisable()
    {
        VisibilityCullingSystem.Unregister(this);
    }

    public override bool IsComponentEnabled()
    {
        return Renderer.enabled;
    }

    public override void SetComponentEnabled(bool enabled)
    {
        Renderer.enabled = enabled;
    }
}
