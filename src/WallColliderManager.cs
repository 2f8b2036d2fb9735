/*
 * Tracks enabled wall colliders and a set of colliders marked to pass through walls, keeping
 * Physics.IgnoreCollision in step between them. Marking a collider ignores it against every
 * registered wall. A wall registered later is ignored against every collider already marked, and
 * unregistering a wall restores collision with those colliders. Register goes through Instance,
 * while the other static calls use InstanceOnDisable and do nothing when it is unset.
 */
using System.Collections.Generic;
using SolvaVo.Collections;
using UnityEngine;

public class WallColliderManager : Singleton<WallColliderManager>
{
    List<WallCollider> wallColliders = new List<WallCollider>();
    /// <summary>
    /// A HashSet, so marking a collider twice still stores one entry.
    /// </summary>
    HashSet<Collider> ignoredColliders = new HashSet<Collider>();

    public static void Register(WallCollider wallCollider){
        Instance._Register(wallCollider);
    }

    private void _Register(WallCollider wallCollider){
        wallColliders.Add(wallCollider);
        var collider = wallCollider.Collider;
        if(collider != null){
            foreach(var c in ignoredColliders){
                // Entries may be destroyed objects, and Unity's null check skips them.
                if(c != null){
                    Physics.IgnoreCollision(c, collider, true);
                }
            }
        }
    }

    public static void UnRegister(WallCollider wallCollider){
        if(InstanceOnDisable){
            InstanceOnDisable._UnRegister(wallCollider);
        }
    }    

    private void _UnRegister(WallCollider wallCollider){
        var collider = wallCollider.Collider;
        if(wallCollider != null){
            foreach(var c in ignoredColliders){
                if(c != null){
                    Physics.IgnoreCollision(c, collider, false);
                }
            }
        }
        wallColliders.Remove(wallCollider);
    }

    public static void IgnoreWallColliders(Collider collider, bool ignore){
        if(InstanceOnDisable){
            InstanceOnDisable._IgnoreWallColliders(collider, ignore);
        }
    }    

    private void _IgnoreWallColliders(Collider collider, bool ignore){

        if(collider == null){
            return;
        }

        for(var i = 0; i < wallColliders.Count; ++i){
            // Null wall entries are skipped rather than removed from the list.
            var wallCollider = wallColliders[i] != null ? wallColliders[i].Collider : null;
            if(wallCollider != null){
                Physics.IgnoreCollision(collider, wallCollider, ignore);
            }
        }

        // Example: marking a player collider with 3 walls registered calls IgnoreCollision 3 times
        // and adds the collider to the set. A wall registered afterward is ignored against it in
        // _Register.
        if(ignore){
            ignoredColliders.Add(collider);
        }else{
            ignoredColliders.Remove(collider);
        }
    }

    public static bool IsIgnoringWallColliders(Collider collider){
        return InstanceOnDisable && InstanceOnDisable._IsIgnoringWallColliders(collider);
    }

    private bool _IsIgnoringWallColliders(Collider collider){
        return ignoredColliders.Contains(collider);
    }
}
