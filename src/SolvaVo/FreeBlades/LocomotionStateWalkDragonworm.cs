/*
 * Walk locomotion state that, on entry, resets the owner's active-attack timer, colliders, parry
 * window and position freeze. Each frame it only updates standard parameters. It always reports
 * itself as walk-idle.
 */
using UnityEngine;

namespace SolvaVo.FreeBlades {
public class LocomotionStateWalkDragonworm : GameCharacterLocomotionState {

	/// <summary>
	/// Start types are spaced by 10. SetCustomParameters stores the first parameter truncated to
	/// int, so passing 30f selects START_TYPE_FIGHT.
	/// </summary>
	public const int START_TYPE_NONE = -10;
	public const int START_TYPE_IDLE = 0;
	public const int START_TYPE_WALK = 10;
	public const int START_TYPE_EVADE = 20;
	public const int START_TYPE_FIGHT = 30;
	public const int START_TYPE_KNOCKDOWN_GET_UP = 40;
	public const int START_TYPE_LAND = 50;
	public const int START_TYPE_PARRY_STAGGER = 60;
	public const int START_TYPE_RESET = 70;
	public const int START_TYPE_REVIVE = 80;
	public const int START_TYPE_HEAVY_ATTACK = 90;

	int startType_ = START_TYPE_NONE;

	protected float timer;
	float timerMax;

	protected int walkCounter = 0;

	protected int runStopCounter = 0;

	public LocomotionStateWalkDragonworm() : base() {
	}

	public override void OnEnter() {
		Owner.ResetActiveAttackTimer();
		Owner.ResetCharacterCollider();
		Owner.ResetBodyCollider();
		Owner.ParryWindowInactive();
		timer = 0;
		Owner.StopFreezePosition();
	}

	public override void SetCustomParameters(float _parameter1, float _parameter2 = 0, float _parameter3 = 0, float _parameter4 = 0, float _parameter5 = 0 ) {
		startType_ = (int)_parameter1;
	}

	public override bool IsWalkIdle() {
		return true;
	}

	public const float MIN_SLOPE_ANGLE = 1f;
	Vector3 previousMoveVector;
	public override void OnUpdate(float time) {
		float sideMove = Owner.MoveValue;
		
		UpdateStandardParameters(time);
	}

	public override void OnFixedUpdate(float time) {
	}

	public override bool UpdateWalkSpeedAnimation(float _walkLerp, float _updatePhysicsTime) {
		// Reports the walk speed animation as handled without changing anything.
		return true;
	}

	public override bool CanFixSynchronizePosition() {
		// IsWalkIdle always returns true, so position fix-synchronisation is never allowed in this
		// state.
		return !IsWalkIdle();
	}
}
}
