using UnityEngine;

/// <summary>
/// Create-menu asset type with no fields.
/// </summary>
[CreateAssetMenu(menuName = "Gameplay/LANSALIX/Optimized textures")]
public class OptimizedTextures : ScriptableObject {
}
