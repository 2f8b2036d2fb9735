/*
 * Gives IGameState a base with empty virtual bodies for every collision, trigger, lifecycle and
 * update callback, so a state derives from it and overrides only the hooks it reacts to; any hook
 * left alone does nothing when called.
 */
using UnityEngine;
using SolvaVo.FreeBlades;

public abstract class GameState : IGameState
{
    public virtual void DoCollisionEnter(Collision collisionInfo) { }

    public virtual void DoCollisionExit(Collision collisionInfo) { }

    public virtual void DoCollisionStay(Collision collisionInfo) { }

    public virtual void DoControllerColliderHit(ControllerColliderHit collider) { }

    public virtual void DoTriggerEnter(Collider other) { }

    public virtual void DoTriggerExit(Collider other) { }

    public virtual void DoTriggerStay(Collider other) { }

    public virtual void OnEnter() { }

    public virtual void OnExit() { }

    public virtual void OnFixedUpdate(float time) { }

    public virtual void OnLateUpdate(float time) { }

    public virtual void OnUpdate(float time) { }

    public virtual void Reset() { }
}
