/*
 * Create-menu asset, saved in binary form, holding a single shared mesh reference.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "Gameplay/LANSALIX/Split mesh")]
[PreferBinarySerialization]
public class SplitMeshByMaterials : ScriptableObject {
	[Space]
	public Mesh SharedMesh;
}
