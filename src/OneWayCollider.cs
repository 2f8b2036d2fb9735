/*
 * Trigger that turns off collision between anything entering it and targetCollider, and turns it
 * back on when that collider leaves. When targetCollider is a wall, colliders that
 * WallColliderManager already ignores against walls are skipped. This keeps the exit from
 * re-enabling a collision the manager switched off.
 */
using UnityEngine;

public class OneWayCollider : MonoBehaviour
{ 
    [Tooltip("collider który ma być disablowany dla postaci jak wejdzie w obecny trigger")]
    public Collider targetCollider;
    private bool isTargetWallCollider;

    private void OnEnable() {
        if(targetCollider != null){
            // Cached on enable, so changing targetCollider later needs a disable and re-enable to
            // refresh this flag.
            isTargetWallCollider = targetCollider.GetComponent<WallCollider>() != null;
        }else{
            isTargetWallCollider = false;
        }
    }
    
    private void OnTriggerEnter(Collider other) {
        if(targetCollider != null){
            if(isTargetWallCollider && WallColliderManager.IsIgnoringWallColliders(other)){
                return;
            }
            Physics.IgnoreCollision(other, targetCollider);
        }
    }

    private void OnTriggerExit(Collider other) {
        if(targetCollider != null){
            if(isTargetWallCollider && WallColliderManager.IsIgnoringWallColliders(other)){
                return;
            }
            Physics.IgnoreCollision(other, targetCollider, false);
        }
    }
}
