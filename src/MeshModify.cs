/*
 * Declares an empty component and a Create-menu asset that holds an array of meshes.
 */
using UnityEngine;

[PreferBinarySerialization]
public class MeshModify : MonoBehaviour
{}

[CreateAssetMenu(menuName = "Gameplay/LANSALIX/Mesh Modify Asset")]
public class MeshModifyAsset : ScriptableObject
{
    public Mesh[] Assets;
}
