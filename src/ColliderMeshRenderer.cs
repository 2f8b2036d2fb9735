/*
 * An empty edit-mode component; having no members, it runs nothing in either mode.
 */
using UnityEngine;

[ExecuteInEditMode]
public class ColliderMeshRenderer : MonoBehaviour
{

}
