/*
 * Declares an empty edit-mode component and a menu-creatable asset that holds a single mesh.
 */
using UnityEngine;

namespace LANSALIX
{
    [ExecuteInEditMode]
    public class DynamicPlane : MonoBehaviour
    {
    }


    [CreateAssetMenu(menuName = "Gameplay/Level/Plane data")]
    public class DynamicPlaneData : ScriptableObject
    {
        public Mesh Model;
    }
}
