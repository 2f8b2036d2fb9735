using UnityEngine;

/// <summary>
/// Tille for DynamicPlatform
/// </summary>
public class DynamicPlatform_Tille : MonoBehaviour
{
    /// <summary>
    /// Meshes of this tile; this class itself reads none of them.
    /// </summary>
    public MeshFilter[] MeshFilters;

}
