/*
 * Holds a surface's ground settings. When the surface is marked as a reflection, it registers
 * itself with the water reflection renderer while a camera can see it and unregisters when it
 * becomes invisible.
 */
using FX;
using UnityEngine;

[ExecuteInEditMode]
public class GroundMaterial : MonoBehaviour
{
    public Color BackgroundColor = Color.gray;
    public DynamicPlatform.MaterialType Material;

    [Header("Reflection")]
    public bool IsReflection = false;
    public float BlurSize = 3.5f;
    public bool RenderHeros = false;
    public bool UseRaycast = false;
    public Plane ReflectionPlane;


    private void OnEnable()
    {
        // Computed once on enable, so moving or rotating the object afterwards does not update the
        // plane.
        ReflectionPlane = new Plane(transform.up, transform.position);
    }
    private void OnBecameVisible()
    {
        AddVisible();
    }
    private void OnBecameInvisible()
    {
        RemoveVisible();
    }
    private Camera visibleCamera;
    void AddVisible()
    {
        if (IsReflection)
        {
            // Camera.current is the camera currently rendering; it is remembered so that removal
            // uses the same camera the object was registered with.
            visibleCamera = Camera.current;
            WaterReflectionRenderer.AddReflectionObject(visibleCamera, this, RenderHeros);
        }
    }
    void RemoveVisible()
    {
        if (IsReflection)
        {
            // The camera remembered at registration is passed back and then cleared.
            WaterReflectionRenderer.RemoveReflectionObject(visibleCamera, this, RenderHeros);
            visibleCamera = null;
        }
    }
}
