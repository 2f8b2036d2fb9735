/*
 * Create-menu asset, saved in binary form, holding a single shared mesh reference.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "Gameplay/LANSALIX/Skinned mesh fix")]
[PreferBinarySerialization]
public class MeshSkinnedFix : ScriptableObject {
	[Space]
	public Mesh SharedMesh;
}
