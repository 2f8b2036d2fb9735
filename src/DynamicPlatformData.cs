/*
 * An asset holding a platform's mesh, texture, material and a Recreate flag; DynamicPlatform
 * samples Tex pixels for footstep lookup.
 */
using UnityEngine;
using UnityEngine.Rendering;

/// <summary>
/// Data asset for DynamicPlatform
/// </summary>
[CreateAssetMenu(menuName = "Gameplay/Level/Platform data")]
public class DynamicPlatformData : ScriptableObject
{   
    public Mesh Model;
    public Texture2D Tex;
    public Material Mat;

    public bool Recreate = false;
}
