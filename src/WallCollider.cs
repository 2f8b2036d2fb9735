/*
 * Registers its collider with WallColliderManager while enabled, so colliders marked to pass
 * through walls also ignore this one.
 */
using UnityEngine;

[RequireComponent(typeof(Collider))]
public class WallCollider : MonoBehaviour
{
    private Collider collider_;
    public Collider Collider {
        get{
            // Fetched on first access. RequireComponent ensures a Collider exists on this object.
            if(collider_ == null){
                collider_ = GetComponent<Collider>();
            }
            return collider_;
        }
    }

    private void OnEnable() {
        WallColliderManager.Register(this);
    }

    private void OnDisable() {
        WallColliderManager.UnRegister(this);
    }
}
