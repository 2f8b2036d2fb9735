/*
 * Each LateUpdate copies Pivot's world rotation onto this transform, or resets it to identity when
 * no Pivot is set; position is left unchanged.
 */
using UnityEngine;

namespace LANSALIX
{
    public class SetTransformRotation : MonoBehaviour
    {
        [Tooltip("Set rotation of this object from pivot. If pivot is empty then rotation will be 0,0,0")]
        public Transform Pivot;

        // LateUpdate is called once per frame
        void LateUpdate()
        {
            // Unity's object check also treats a destroyed Pivot as missing.
            if (Pivot)
            {
                transform.rotation = Pivot.rotation;
            }
            else
            {
                transform.rotation = Quaternion.identity;
            }
        }
    }
}
