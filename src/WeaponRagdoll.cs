/*
 * Switches a weapon between being carried and falling as a physics object. Ragdoll(true) makes its
 * Rigidbody dynamic, enables its collider, stops mesh animation and pose blending, and detaches it
 * from its parent. Ragdoll(false) puts it back under Parent at the origin and restores kinematic
 * mode, animation, blending and the renderer's shared materials cached on Awake.
 */
using UnityEngine;

    public class WeaponRagdoll : MonoBehaviour
    {
        public Rigidbody RigBody;
        public Collider WeaponCollider;
        public SwordStamina SwordStaminaColors;
        public WeaponMeshAnimation MeshAnim; //podczas ragdoll trzeba wyłączyć animację xD
        public WeaponBlendPositions BlendPoses; //miesanie pozycji z poblendowanych róznych statycznych
        public Transform Parent;
        public Renderer Rend;
        /// <summary>
        /// Cached only once from the renderer, so later restores return to the materials present at
        /// the first caching.
        /// </summary>
        Material[] SharedMaterials;

        void Awake()
        {
            InitShared();
        }

        void InitShared()
        {
            if ( Rend && SharedMaterials == null )
            {
                SharedMaterials = Rend.sharedMaterials;
            }
        }

        public void RestartAdditionalObject()
        {
            InitShared();
            Ragdoll(false);
        }

        public void RemoveOnDestroy()
        {
            if ( base.gameObject == null ) return;

            Destroy(base.gameObject);
        }

        public void Ragdoll(bool on = true)
        {
            // Without a Rigidbody the call does nothing at all, including no reparenting.
            if (RigBody == null) return;
            if (on)
            {
                RigBody.isKinematic = false;
                WeaponCollider.enabled = true;
                if ( MeshAnim != null )
                {
                    MeshAnim.Disable();
                }
                if ( BlendPoses != null )
                {
                    BlendPoses.enabled = false;
                }
                // Detaching leaves the weapon at its world position instead of following the
                // carrier while it falls.
                transform.parent = null;
                InitShared();
            }
            else
            {
                // The false argument keeps local values, so position is reset to put the weapon
                // at the parent's origin, and scale is reset to 1.
                transform.SetParent( Parent, false );
                transform.localScale = Vector3.one;
                transform.localPosition = Vector3.zero;
                RigBody.isKinematic = true;
                WeaponCollider.enabled = false;
                if ( MeshAnim != null )
                {
                    MeshAnim.enabled = true;
                }
                if ( BlendPoses != null )
                {
                    BlendPoses.enabled = true;
                    // Reparenting is handed to the blend component when present; otherwise the
                    // weapon is parented again here.
                    BlendPoses.Reparent();
                }
                else
                {
                    transform.SetParent( Parent, false );
                }
                if ( SharedMaterials != null )
                {
                    Rend.sharedMaterials = SharedMaterials;
                }
            }
        }

    }
