using UnityEngine;

/// <summary>
/// Asset type with no fields; the menu creates only empty instances.
/// </summary>
[CreateAssetMenu(menuName = "Scene Set variant")]
public class SceneSetVariant : ScriptableObject
{
}
