/*
 * Character movement and combat. Per-frame Update methods ease the "active" move value, direction,
 * rotation and velocity toward "target" values, which are set from input or from external
 * movement. The FixedUpdate counterparts then write those results to the Rigidbody and the
 * transform, so the Update side has to run first for each step to use fresh values. Walk and idle
 * animator parameters come from the Rigidbody's real horizontal velocity rather than from input,
 * and Rigidbody mass is scaled by speed so a slow character is harder to push. The fight part
 * fires attack event delegates, moves the character along animation curves sampled as per-frame
 * deltas, checks a capsule sweep before each attack step, and spawns projectiles from the attack
 * config.
 */
using Mirror;
using System;
using UnityEngine;
using System.Linq;
using UnityEngine.Assertions;
using rnd = UnityEngine.Random;

namespace SolvaVo.FreeBlades {
public partial class GameCharacter : MonoBehaviour, ITargetable,IWeaponHitboxOwner, IWeaponHitTarget, IFactionMember,IBuffTarget,SolvaVo.Networking.INetworkChildBehaviour,IInitializer, IHudOffset,IInitializedFaction,IHpOwnerListener,IHPOwnerScore,IHpOwner, ExternalActionUser,ITalkTarget, ICollectableSpawner {

	#region Locomotion

	#region Movement

    /// <summary>
    /// Returns the cached value. The overload with parameters further down asks locomotionState
    /// instead.
    /// </summary>
    private float GetActiveGameMoveValue() {
        return ActiveGameMoveValue;
    }

    /// <summary>
    /// With no locomotion state the floor is 0. MoveVelocity is eased toward a magnitude and is
    /// never negative, so in that case it is never snapped to zero.
    /// </summary>
    private float GetActiveWalkSpeedMinPercent() {
        if (locomotionState == null) {
            return 0;
        } else {
            return locomotionState.GetActiveWalkSpeedMinPercent();
        }
    }

    /// <summary>
    /// Takes the larger of the current and target move values, so a character that is speeding up
    /// or slowing down gets the lighter mass of the faster one. For example, active 0.2 and target
    /// 0.8 gives 0.8.
    /// </summary>
    public void SetAsImmovableDuringPhysicsMove() {
        float speed = Mathf.Max(((ActiveGameMoveValue)), TargetGameMoveValue);
        SetAsImmovable(speed);
    }

	/// <summary>
	/// Comes from buffs and defaults to false when no buff sets it.
	/// </summary>
	bool IsImmovable() {
		return buffComponent.ModifyBoolParameter((IBuffTarget)this, ModifiedParameter.Immovable, false);
	}

	public bool IsAlwaysAttacking() {
		return buffComponent.ModifyBoolParameter((IBuffTarget)this, ModifiedParameter.AlwaysAttacking, false);
	}

	public void SetAsImmovableDuringFight(float speed) {
        SetAsImmovable(speed);
	}

    /// <summary>
    /// Maps a speed to a Rigidbody mass. The Immovable buff wins and gives mass × UnmovableMass.
    /// Values up to 0.01 blend from UnmovableMass to 10 times the base mass. Above 0.01 they blend
    /// from 10 down to 1 over (value − 0.01), and Lerp clamps there, so 1.01 or more gives the base
    /// mass. Example: 0 gives UnmovableMass, 0.005 gives halfway between UnmovableMass and 10, and
    /// 0.51 gives 5.5 × mass.
    /// </summary>
    public void SetAsImmovable(float value) {
        float currentMass=RigBody.mass,targetMass;
        if (IsImmovable()) {
            targetMass = mass * UnmovableMass;
        }
        else if (value <= 0.01f) {
            targetMass = mass * Mathf.Lerp(UnmovableMass, 10f, value/0.01f);
        }
        else {
            targetMass = mass * Mathf.Lerp(10f, 1f, (value-0.01f));
        }
        // Writes the mass only when it changes by more than 0.01, which avoids touching the
        // Rigidbody every frame for tiny differences.
        if (Mathf.Abs(currentMass - targetMass) > 0.01f) {
            RigBody.mass = targetMass;
        }
	}

    /// <summary>
    /// Ignores buffs and speed and always applies the heaviest mass.
    /// </summary>
    public void SetAsImmovableMovingOthers() {
        RigBody.mass = mass * UnmovableMass;
    }

	/// <summary>
	/// Keeps X position and all rotation frozen. The assignment replaces the whole constraint set,
	/// so any other freeze flags are dropped. The inequality check skips the write when the set is
	/// already in place.
	/// </summary>
	public void StartFreezePositionX() {
        if (RigBody.constraints!= (RigidbodyConstraints.FreezePositionX | RigidbodyConstraints.FreezeRotation)) {
            RigBody.constraints = (RigidbodyConstraints.FreezePositionX | RigidbodyConstraints.FreezeRotation);
        }
	}

	public void StartFreezePositionXZ() {
        if (RigBody.constraints!= (RigidbodyConstraints.FreezePositionX|RigidbodyConstraints.FreezePositionZ|RigidbodyConstraints.FreezeRotation)) {
            RigBody.constraints = (RigidbodyConstraints.FreezePositionX | RigidbodyConstraints.FreezePositionZ | RigidbodyConstraints.FreezeRotation);
        }
	}

	/// <summary>
	/// Unlike the freeze methods, this one tolerates a missing Rigidbody.
	/// </summary>
	public void StopFreezePosition() {
		if (RigBody && RigBody.constraints != DefaultRigidbodyConstraints) {
			RigBody.constraints = DefaultRigidbodyConstraints;
		}
	}

	/// <summary>
	/// Pushes the reset value straight into the walk-lerp animator float and skips the smoothing
	/// that UpdateMovementWalkAnimationSpeed would apply.
	/// </summary>
	public void ResetActiveGameMoveAnimation() {
		ResetActiveGameMove();
		AnimationSetFloat(GameCharacter.ANIMATION_FLOAT_WALK_LERP_HASH, ActiveGameMoveValue);
	}

	/// <summary>
	/// Lerp clamps t at 1, so a frame where _time × WalkLerp_Speed is 1 or more snaps to the
	/// target. The rotation slow-down is the inverse of the move magnitude: 0.5 gives 2 and 0.25
	/// gives 4. Zero is handled on its own to avoid dividing by zero.
	/// </summary>
	public void ProgressGameMoveValueToTarget(float _time) {
		SetActiveGameMoveValue(Mathf.Lerp(ActiveGameMoveValue, TargetGameMoveValue, _time * WalkLerp_Speed));
		if (ActiveGameMoveValue != 0) {
			ActiveGameRotationSlowDownSpeed = 1 / Mathf.Abs(ActiveGameMoveValue);
		}
		else {
			ActiveGameRotationSlowDownSpeed = 0;
		}
	}

	/// <summary>
	/// Decays linearly by WalkLerp_Slowdown per second and keeps the sign. Clamp01 stops the value
	/// at zero instead of letting it cross over, and caps its size at 1. Example: 0.3 with a
	/// slowdown of 2 over 0.1 s becomes 0.1, and -0.3 becomes -0.1. A value of exactly 0 is left
	/// alone.
	/// </summary>
	public void ProgressGameMoveValueToZero(float _time) {
		if (ActiveGameMoveValue > 0) {
			SetActiveGameMoveValue(Mathf.Clamp01(ActiveGameMoveValue - WalkLerp_Slowdown * _time));
		}
		else if (ActiveGameMoveValue < 0) {
			SetActiveGameMoveValue(-Mathf.Clamp01(-ActiveGameMoveValue - WalkLerp_Slowdown * _time));
		}
	}

	/// <summary>
	/// Same decay as ProgressGameMoveValueToZero, but uses the RunStopLerp_Slowdown rate while a
	/// run-stop plays out.
	/// </summary>
	public void ProgressGameMoveValueToZeroRunStop(float _time) {
		if (ActiveGameMoveValue > 0) {
			SetActiveGameMoveValue(Mathf.Clamp01(ActiveGameMoveValue - RunStopLerp_Slowdown * _time));
		}
		else if (ActiveGameMoveValue < 0) {
			SetActiveGameMoveValue(-Mathf.Clamp01(-ActiveGameMoveValue - RunStopLerp_Slowdown * _time));
		}
	}

	/// <summary>
	/// "Active" means whats the current situation
	/// </summary>
	public float ActiveGameMoveDirectionValue {
		get;
		set;
	}
	/// <summary>
	/// "Target" is the value we lerp ActiveGameMoveDirectionValue toward
	/// </summary>
	public float TargetGameMoveDirectionValue {
		get;
		set;
	}

	/// <summary>
	/// Only the target is set here. ProgressGameMoveDirectionToTarget later eases the active
	/// direction toward it.
	/// </summary>
	void SetTargetGameMoveDirectionValue(float _gameMoveDirectionValue) {
		TargetGameMoveDirectionValue = _gameMoveDirectionValue;
	}

	/// <summary>
	/// The rate is a fixed 10 per second. Because Lerp clamps, any _time of 0.1 s or more snaps
	/// straight to the target.
	/// </summary>
	public void ProgressGameMoveDirectionToTarget(float _time) {
		ActiveGameMoveDirectionValue = Mathf.Lerp(ActiveGameMoveDirectionValue, TargetGameMoveDirectionValue, _time * 10f);
	}

	public void ProgressGameMoveDirectionToZero(float _time) {
		ActiveGameMoveDirectionValue = Mathf.Lerp(ActiveGameMoveDirectionValue, 0, _time * 10f);
	}

	/// <summary>
	/// Order matters: the target vector is stored first because both the direction value and
	/// SetGameFacing read TargetGameMoveVector. The direction value is computed using the facing as
	/// it was before SetGameFacing may flip it.
	/// </summary>
	public void SetGameRotation(Vector3 _gameMoveVector, bool _force = false) {
		SetTargetGameMoveVector(_gameMoveVector);
		SetTargetGameRotation(_gameMoveVector);
        SetTargetGameMoveDirectionValue(GetGameMoveDirectionValue(TargetGameMoveVector, IsFacingLeft()));
		SetGameFacing();
	}

	/// <summary>
	/// Update half of a turn-in-place state. It clears the target move value and decays move,
	/// direction, rotation and velocity toward zero. FixedUpdateOnlyGameRotation then applies the
	/// rotation.
	/// </summary>
	public void UpdateOnlyGameRotation(float _time) {
		SetTargetGameMoveValue(0f);
		ProgressGameMoveValueToZero(_time);
		ProgressGameMoveDirectionToZero(_time);
		ProgressGameRotationToZero(_time);
		ProgressGameVelocityToZero(_time);
	}

	/// <summary>
	/// Physics half of the turn-in-place state. It eases the transform rotation toward its target
	/// and then writes it to the transform.
	/// </summary>
	public void FixedUpdateOnlyGameRotation(float _time) {
		FixedProgressGameTransformRotationToTarget(_time);
		FixedUpdateMovementWalkRotation(_time);
	}



	/// <summary>
	/// Like UpdateOnlyGameRotation, but _runStop picks the run-stop decay rates. It also refreshes
	/// the walk animation speed and forces the animation direction toward idle.
	/// </summary>
	public void UpdateOnlyGameRotationAndForceIdleAnimation(float _time, bool _runStop) {
		SetTargetGameMoveValue(0);
		if (_runStop) {
			ProgressGameMoveValueToZeroRunStop(_time);
		}
		else {
			ProgressGameMoveValueToZero(_time);
		}
		ProgressGameMoveDirectionToZero(_time);
		ProgressGameRotationToZero(_time);
		if (_runStop) {
			ProgressGameVelocityToZeroRunStop(_time);
		}
		else {
			ProgressGameVelocityToZero(_time);
		}

		UpdateMovementWalkAnimationSpeed(_time);
		UpdateMovementIdleAnimationDirection(_time);
	}

	/// <summary>
	/// Unlike FixedUpdateOnlyGameRotation, this also calls FixedUpdateMovementWalkTransform, so the
	/// decaying velocity is written to the Rigidbody.
	/// </summary>
	public void FixedUpdateOnlyGameRotationAndForceIdleAnimation(float _time, bool _runStop) {
		FixedProgressGameTransformRotationToTarget(_time);
		FixedUpdateMovementWalkTransform(_time);
		FixedUpdateMovementWalkRotation(_time);
	}

	/// <summary>
	/// Calls locomotionState without a null check, unlike GetActiveWalkSpeedMinPercent.
	/// </summary>
	float GetActiveGameMoveValue(Vector3 _gameMoveVector, float _gameMoveValue) {
		return locomotionState.GetActiveGameMoveValue(_gameMoveVector, _gameMoveValue);
	}

	/// <summary>
	/// Movement pointing to the left is scaled by maxMoveBackSpeed. For example, a state speed of
	/// 0.8 with maxMoveBackSpeed 0.5 gives 0.4.
	/// </summary>
	float GetMovementSpeedValue(Vector3 _gameMoveVector, float _gameMoveValue) {
		if (IsVectorFacingLeft(_gameMoveVector)) {
			return locomotionState.GetMovementSpeedValue(_gameMoveVector, _gameMoveValue) * maxMoveBackSpeed;
		}
		else {
			return locomotionState.GetMovementSpeedValue(_gameMoveVector, _gameMoveValue);
		}
	}

	public float GetMovementSpeedValueMax() {
        return locomotionState.GetMovementSpeedValueMax();
	}

	bool CanChangeFacingDuringMove() {
		return locomotionState.CanChangeFacingDuringMove();
	}

	/// <summary>
	/// Acts only when the locomotion state allows turning. A vector that counts as neither left nor
	/// right leaves the facing as it is.
	/// </summary>
	void SetGameFacing() {
		if (CanChangeFacingDuringMove()) {
			if (IsVectorFacingLeft(TargetGameMoveVector)) {
				StartFacingLeft();
			}
			else if (IsVectorFacingRight(TargetGameMoveVector)) {
				StartFacingRight();
			}
		}
	}

	/// <summary>
	/// A non-zero target eases every active value toward its target; a zero target decays them all
	/// toward zero.
	/// </summary>
	void ProgressMovementWalk(float _time) {
		if (TargetGameMoveValue != 0f) {
			ProgressGameMoveValueToTarget(_time);
			ProgressGameMoveDirectionToTarget(_time);
			ProgressGameRotationToTarget(_time);
			ProgressGameVelocityToTarget(_time);
		}
		else {
			ProgressGameMoveValueToZero(_time);
			ProgressGameMoveDirectionToZero(_time);
			ProgressGameRotationToZero(_time);
			ProgressGameVelocityToZero(_time);
		}
	}

	void FixedProgressMovementWalk(float _time) {
		FixedProgressGameTransformRotationToTarget(_time);
	}

	/// <summary>
	/// External movement takes priority over player input, and input is ignored while a stagger
	/// move is active. The target is normalized by the maximum speed: an external value of 3 with a
	/// maximum of 6 gives 0.5.
	/// </summary>
	void UpdateMovementWalkInput(float _time, Vector3 _gameMoveVector, float _gameMoveValue, bool locked) {
        if (ExternalMoveValue > 0) {
            SetGameRotation(ExternalMoveVector);
            SetTargetGameMoveValue(ExternalMoveValue / GetMovementSpeedValueMax());
        }
        else if (_gameMoveValue > 0 && !IsStaggerMove()) {
            SetGameRotation(_gameMoveVector);
            SetTargetGameMoveValue(GetMovementSpeedValue(_gameMoveVector, _gameMoveValue) / GetMovementSpeedValueMax());
		}
		else {
			SetTargetGameMoveValue(0);
		}
	}

    public float GetActiveWalkSpeedMax() {
        return locomotionState.GetActiveWalkSpeedMax();
    }

	/// <summary>
	/// Without a buff component the previous multiplier stays in place. Buffs start from 1 and
	/// modify it.
	/// </summary>
	void UpdateSpeedMultipliers() {
		BuffComponent buffComponent = this.buffComponent;
		if (buffComponent == null) {
			return;
		}
		moveSpeedMultiplier = buffComponent.ModifyFloatParameter(ModifiedParameter.MoveSpeedMultiplier, 1f, (IBuffTarget)this, (IBuffTarget)this);
	}

	public float MoveSpeedMultiplier() {
		return moveSpeedMultiplier;
	}
	
	/// <summary>
	/// The AttackSpeedMultiplierIgnore attack buff pins the multiplier at 1, whatever the speed
	/// buffs say.
	/// </summary>
	void SetAttackSpeedMultiplier() {
		BuffComponent buffComponent = this.buffComponent;
		if (buffComponent == null) {
			return;
		}
		if (GetAttackBuffBoolParameter(ModifiedParameter.AttackSpeedMultiplierIgnore, false)) {
			attackSpeedMultiplier = 1;
		} else {
			attackSpeedMultiplier = buffComponent.ModifyFloatParameter(ModifiedParameter.AttackSpeedMultiplier, 1f, (IBuffTarget)this, (IBuffTarget)this);
		}
	}

	public float AttackSpeedMultiplier() {
		return attackSpeedMultiplier;
	}


    /// <summary>
    /// A controller that cannot move the character zeroes its XZ velocity. An active move sets
    /// velocity to the active velocity vector × the maximum walk speed × the speed multiplier. In
    /// any other case the Rigidbody velocity is left to physics.
    /// </summary>
    public virtual void FixedUpdateMovementWalkTransform(float _time) {
        if (!CanBeMovedByController()) {
            SetRigidBodyVelocityXZ(Vector3.zero);
        }
        else if (IsActiveGameMove()) {
            Vector3 Cement = GetActiveGameVelocityVector() * locomotionState.GetActiveWalkSpeedMax()*MoveSpeedMultiplier();
            SetRigidBodyVelocityXZ(Cement);
        }
    }

	/// <summary>
	/// Applies the rotation computed on the Update side. The comparison skips redundant transform
	/// writes.
	/// </summary>
	public void FixedUpdateMovementWalkRotation(float _time) {
		if (transform.rotation != ActiveGameTransformRotation) {
			transform.rotation = ActiveGameTransformRotation;
		}
	}

	/// <summary>
	/// A negative active move value means the character is walking backwards relative to its
	/// facing.
	/// </summary>
	public bool IsWalkingReversed() {
		return ActiveGameMoveValue < 0;
	}

	/// <summary>
	/// MoveVelocity is the smoothed, normalized horizontal speed kept by
	/// UpdateMovementWalkAnimationSpeed.
	/// </summary>
	public bool IsRunning() {
        return MoveVelocity > RunStop_MinSpeed;
	}

	/// <summary>
	/// Returns whether the move value is dropping fast enough to start a run-stop. It measures
	/// (active − target) per unit of time: active 1, target 0 and time 0.05 give 20, which is
	/// compared with RunStop_SpeedChange. External movement or a disabled run-stop never triggers
	/// it.
	/// </summary>
	public bool CanStartRunningStop(float time) {
		if (ExternalMoveValue > 0 || !isRunStopEnabled) {
			return false;
		}

		// Positive only while the character is slowing down; speeding up gives a negative drop and
		// never triggers.
		float runMod = ActiveGameMoveValue - TargetGameMoveValue;

		// A zero time gives a rate of 0, which also avoids dividing by zero.
		if (time == 0) {
			runMod = 0;
		} else {
			runMod = runMod / (time);
		}

		if (runMod >= RunStop_SpeedChange) {
			return true;
		}

		return false;
	}

	/// <summary>
	/// Flattens the vector onto the XZ plane, normalizes it and returns its X part, with the sign
	/// flipped when facing left. Pure +X gives 1 when facing right and -1 when facing left. Pure Z,
	/// or a zero vector (which Normalize leaves at zero), gives 0.
	/// </summary>
	public static float GetWalkDirectionFromVector(Vector3 _vector, bool _facingRight) {
		Vector3 fromVec = _vector;
		fromVec.y = 0f;
		fromVec.Normalize();

		if (_facingRight) {
			return fromVec.x;
		} else {
			return -fromVec.x;
		}
	}

	/// <summary>
	/// Sets the active move value to 1 so the stop starts from full speed, then applies the
	/// run-stop stagger and crossfades into the stop animation. It always returns true.
	/// </summary>
	public bool StartRunningStop(float Direction) {
		SetActiveGameMoveValue(1);

		SetStaggerMove(RunStop_Stagger);

		RefreshStagger();

		AnimationSetFloat(GameCharacter.ANIMATION_FLOAT_WALK_DIRECTION_HASH, Direction);

		StartRunStopAnimation(WalkToRunStopCrossfade);
		return true;
	}

	/// <summary>
	/// The blend runs from 0 for walk to 1 for idle, so 0.99 or more counts as idle.
	/// </summary>
	public bool IsIdle() {
		return AnimationGetFloat(ANIMATION_FLOAT_WALK_IDLE_BLEND_HASH)>=0.99f;
	}

	/// <summary>
	/// While a physics force is active, this cancels the walk move, lowers Force by the drag rate
	/// (a separate rate while guarding) and pushes the character along the ±Z forward axis, capped
	/// at ForceMax. ForcePositive picks the sign. It returns true while the force or its cooldown
	/// lasts.
	/// </summary>
	public bool UpdateMovementPhysicsForceAnimationSpeed(float _updatePhysicsTime) {
		if (IsPhysicsForce()) {
			ResetActiveGameMove();

			if (locomotionState.Guard()) {
				Force -= Physics_Drag_Guard* _updatePhysicsTime;
			}
			else {
				Force -= Physics_Drag* _updatePhysicsTime;
			}

			// Once the force runs out it is zeroed, and a cooldown keeps this method returning
			// true. Callers then skip the walk animation update for 0.25 s.
			if (!IsPhysicsForce()) {
				Force = 0;
				AfterForceCooldown = 0.25f;
			}
			else {
				// X and Y are zeroed so the push stays on the Z axis even if the forward vector
				// changes.
				Vector3 forceMove = GetForwardVector();
				forceMove.y = 0f;
				forceMove.x = 0f;
				forceMove.Normalize();
				if (ForcePositive) {
					TranslatePlayer(forceMove * Mathf.Min(Force, ForceMax), _updatePhysicsTime);
				}
				else {
					TranslatePlayer((-forceMove) * Mathf.Min(Force, ForceMax), _updatePhysicsTime);
				}
			}
			return true;
		}
		else {
			// Counts the cooldown down in physics-scaled time and keeps returning true until it
			// ends.
			if (AfterForceCooldown > 0) {
				AfterForceCooldown -= _updatePhysicsTime;
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// StopFrameMultiply and StopFramePhysicsMultiply scale time for this frame. MoveVelocity eases
	/// toward horizontal speed ÷ SpeedMax: 3 m/s with SpeedMax 6 gives a target of 0.5, at a rate
	/// of 10 × scaled time.
	/// </summary>
	public void UpdateMovementWalkAnimationSpeed(float _time) {
		float updateTimeStop = _time * StopFrameMultiply;
		float updatePhysicsTime = _time * StopFramePhysicsMultiply;

		MoveVelocity = Mathf.Lerp(MoveVelocity, new Vector3(Velocity.x, 0, Velocity.z).magnitude / WalkMovement.SpeedMax(), 10 * updateTimeStop);

		// Speeds below the locomotion state's minimum percent snap to 0, so the walk does not
		// jitter near a stop.
		float min = GetActiveWalkSpeedMinPercent();
		if (MoveVelocity < min) {
			MoveVelocity = 0;
		}

		// Skips the walk animation while a physics force or its cooldown is active.
		if (!UpdateMovementPhysicsForceAnimationSpeed(updatePhysicsTime)) {
			float activeGameMoveValue = GetActiveGameMoveValue();

			// Walking backwards sends the negated curve value, so the animator gets a negative
			// walk-lerp.
			if (IsWalkingReversed()) {
				AnimationSetFloat(GameCharacter.ANIMATION_FLOAT_WALK_LERP_HASH, Mathf.Lerp(
					AnimationGetFloat(GameCharacter.ANIMATION_FLOAT_WALK_LERP_HASH),
					-(WalkAnim_Type.Evaluate(Mathf.Abs(activeGameMoveValue))),
					60f * updatePhysicsTime
				)
				);
			}
			else {
				AnimationSetFloat(GameCharacter.ANIMATION_FLOAT_WALK_LERP_HASH,
					Mathf.Lerp(
					AnimationGetFloat(GameCharacter.ANIMATION_FLOAT_WALK_LERP_HASH),
					(WalkAnim_Type.Evaluate(Mathf.Abs(activeGameMoveValue))),
					MAX_WALK_SPEED_DEFAULT * updatePhysicsTime)
				);
			}

			// The locomotion state gets the raw active value and scaled time for its own speed
			// animation.
			locomotionState.UpdateWalkSpeedAnimation(activeGameMoveValue, updatePhysicsTime);
		}
	}

	/// <summary>
	/// Sets the animation direction straight from the current velocity, without smoothing. Facing
	/// left mirrors X and Z so the direction is relative to the character, and both parts are
	/// clamped to ±1. The animator is only updated later, by RefreshWalkAnimationDirections.
	/// </summary>
	public void ForceUpdateMovementWalkAnimationDirection() {
		Vector3 currentMove = (new Vector3(Velocity.x, 0, Velocity.z) / WalkMovement.SpeedMax());
		if (IsFacingLeft()) {
			currentMove = new Vector3(-currentMove.x, currentMove.y, -currentMove.z);
		}
		else {
			currentMove = new Vector3(currentMove.x, currentMove.y, currentMove.z);
		}

		SmoothPhysicalMovement_Velocity = currentMove;

		SmoothPhysicalMovement_Velocity.x = Mathf.Clamp(SmoothPhysicalMovement_Velocity.x, -1f, 1f);
		SmoothPhysicalMovement_Velocity.z = Mathf.Clamp(SmoothPhysicalMovement_Velocity.z, -1f, 1f);
	}

	/// <summary>
	/// Snaps straight to idle: both direction vectors become zero, the idle blend is applied at
	/// once, and the animator directions are updated.
	/// </summary>
	public void ForceSetIdleAnimationDirection() {
		SmoothPhysicalMovement = Vector3.zero;
		SmoothPhysicalMovement_Velocity = Vector3.zero;
		SetTargetWalkIdleBlend(1f);
		ForceUpdateWalkIdleBlend();
		RefreshWalkAnimationDirections();
	}

	/// <summary>
	/// X is negated when sent to the animator; Z is sent as it is.
	/// </summary>
	public void RefreshWalkAnimationDirections() {
		AnimationSetFloat(ANIMATION_FLOAT_WALK_DIRECTIONX_HASH, -SmoothPhysicalMovement_Velocity.x);
		AnimationSetFloat(ANIMATION_FLOAT_WALK_DIRECTIONZ_HASH, SmoothPhysicalMovement_Velocity.z);
	}

	/// <summary>
	/// 0 means walk and 1 means idle, as set by SetTargetWalkIdleBlendToWalk and
	/// SetTargetWalkIdleBlendToIdle.
	/// </summary>
	private float ActiveWalkIdleBlend {
		get;
		set;
	}

	float TargetWalkIdleBlend {
		get;
		set;
	}

	void SetTargetWalkIdleBlend(float _TargetWalkIdleBlend) {
		TargetWalkIdleBlend = _TargetWalkIdleBlend;
	}

    public void SetTargetWalkIdleBlendToIdle() {
        SetTargetWalkIdleBlend(1f);
    }

    public void SetTargetWalkIdleBlendToWalk() {
        SetTargetWalkIdleBlend(0f);
    }

    /// <summary>
    /// Moves the blend at a constant rate. A full 0→1 shift toward idle takes
    /// IdleWalkBlendSlowdownTime seconds, and toward walk takes IdleWalkBlendSpeedTime seconds; a
    /// time of zero or less snaps at once. Example: a 0.5 s slowdown over a 0.1 s frame adds 0.2.
    /// The animator is written only while the blend is changing.
    /// </summary>
    private void UpdateWalkIdleBlend(float _time) {
        if (ActiveWalkIdleBlend < TargetWalkIdleBlend) { //Idle
            if (IdleWalkBlendSlowdownTime <= 0f) {
                ActiveWalkIdleBlend = 1f;
            } else {
                float t = 1f / IdleWalkBlendSlowdownTime;
                ActiveWalkIdleBlend = ActiveWalkIdleBlend + t * _time;
                if (ActiveWalkIdleBlend > 1f) {
                    ActiveWalkIdleBlend = 1f;
                }
            }
            AnimationSetFloat(ANIMATION_FLOAT_WALK_IDLE_BLEND_HASH, ActiveWalkIdleBlend);
        } else if (ActiveWalkIdleBlend > TargetWalkIdleBlend) { //Walk
            if (IdleWalkBlendSpeedTime <= 0f) {
                ActiveWalkIdleBlend = 0f;
            } else {
                float t = 1f / IdleWalkBlendSpeedTime;
                ActiveWalkIdleBlend = ActiveWalkIdleBlend - t * _time;
                if (ActiveWalkIdleBlend < 0f) {
                    ActiveWalkIdleBlend = 0f;
                }
            }
            AnimationSetFloat(ANIMATION_FLOAT_WALK_IDLE_BLEND_HASH, ActiveWalkIdleBlend);
        }
    }

    public void ForceUpdateWalkIdleBlend() {
        ActiveWalkIdleBlend = TargetWalkIdleBlend;
		AnimationSetFloat(ANIMATION_FLOAT_WALK_IDLE_BLEND_HASH, ActiveWalkIdleBlend);
    }

    /// <summary>
    /// Rotates +Z about Y: 0 gives +Z, 90 gives +X and -90 gives -X.
    /// </summary>
    public static Vector3 GetVectorWithAngle(float angle) {
        return Quaternion.Euler(0f, angle, 0f) * Vector3.forward;
    }

	/// <summary>
	/// Builds the animator walk direction from the real horizontal velocity, normalized by
	/// SpeedMax. It sets the idle/walk blend target, snaps angles near sideways when
	/// backAngleHalfFix is set, smooths the result, and then mirrors or blends it according to turn
	/// progress.
	/// </summary>
	void UpdateMovementWalkAnimationDirection(float _time,bool _forceIdle = false) {
		Vector3 currentVectorMove = (new Vector3(Velocity.x, 0, Velocity.z) / WalkMovement.SpeedMax());
        float currentMove = currentVectorMove.magnitude;

        // Values 0 and 1 are treated as settled sides; anything else is treated as partway through
        // turning.
        float rotationSideId = RotationProgressRightToLeft();

		float move = currentMove;
		float anim = WalkAnim_Type.Evaluate(Mathf.Abs(move));

		// A curve value below 0.5, or a forced idle, zeroes the direction size and aims the blend
		// at idle.
		if (anim < 0.5f | _forceIdle) {
			anim = 0;
			SetTargetWalkIdleBlend(1f);
		} else {
            SetTargetWalkIdleBlend(0f);
		}

        UpdateWalkIdleBlend(_time);
		currentVectorMove = currentVectorMove.normalized;
        // Angle is atan2(x, z) in degrees, so 0 is +Z and 90 is +X. On side 0 with a half-fix of
        // 10, angles in (90, 100] snap to 90 and (100, 110) snap to 110. So 95 becomes 90, 105
        // becomes 110, and 115 is left as it is. The band around -90 is mirrored.
        if (backAngleHalfFix>0) {
            if (currentVectorMove.x != 0 || currentVectorMove.z != 0) {
                if (rotationSideId == 0) {
                    float currentVectorAngle = (Mathf.Atan2(currentVectorMove.x, currentVectorMove.z) * Mathf.Rad2Deg);
                    
                    if (currentVectorAngle> 90 && currentVectorAngle <= 90 + backAngleHalfFix) {
                        currentVectorMove = GetVectorWithAngle(90);
                    }
                    else if (currentVectorAngle < -90 && currentVectorAngle >= -90 - backAngleHalfFix) {
                        currentVectorMove = GetVectorWithAngle(-90);
                    }
                    else if (currentVectorAngle > 90 + backAngleHalfFix && currentVectorAngle< 90 + 2 * backAngleHalfFix ) {
                        currentVectorMove = GetVectorWithAngle(90 + 2 * backAngleHalfFix);
                    }
                    else if (currentVectorAngle< -90 - backAngleHalfFix && currentVectorAngle>-90 - 2 * backAngleHalfFix) {
                        currentVectorMove = GetVectorWithAngle(-90 - 2 * backAngleHalfFix);
                    }
                }
                else if (rotationSideId == 1) {
                    {
                        float currentVectorAngle = (Mathf.Atan2(currentVectorMove.x, currentVectorMove.z) * Mathf.Rad2Deg);
                        if (currentVectorAngle < 90 && currentVectorAngle >= 90 - backAngleHalfFix) {
                            currentVectorMove = GetVectorWithAngle(90);
                        }
                        else if (currentVectorAngle > -90 && currentVectorAngle <= -90 + backAngleHalfFix) {
                            currentVectorMove = GetVectorWithAngle(-90);
                        }
                        else if (currentVectorAngle< 90 - backAngleHalfFix && currentVectorAngle> 90 - 2 * backAngleHalfFix) {
                            currentVectorMove = GetVectorWithAngle(90 - 2 * backAngleHalfFix);
                        }
                        else if (currentVectorAngle > -90 + backAngleHalfFix && currentVectorAngle< -90 + 2 * backAngleHalfFix) {
                            currentVectorMove = GetVectorWithAngle(-90 + 2 * backAngleHalfFix);
                        }
                    }
                }
            }
        }
        // Scales the unit direction by the curve value, so it is zero when idle.
        currentVectorMove*=anim;

		float updatePhysicsTime = GroundSearchDistance;

		// Settled sides ease toward the new vector at a rate of _time × GroundSearchDistance.
		// Mid-turn takes the vector directly.
		if (rotationSideId == 0 || rotationSideId == 1) {
			SmoothPhysicalMovement = Vector3.Lerp(SmoothPhysicalMovement, currentVectorMove, _time * updatePhysicsTime);
		} else {
			SmoothPhysicalMovement = (currentVectorMove);
		}

		SmoothPhysicalMovement.x = Mathf.Clamp(SmoothPhysicalMovement.x, -1f, 1f);
		SmoothPhysicalMovement.z = Mathf.Clamp(SmoothPhysicalMovement.z, -1f, 1f);
		Vector3 smoothPhysicalMovementVisual;

		// Side 0 passes the vector through, side 1 mirrors X and Z, and mid-turn slerps from the
		// vector to its X mirror by turn progress. The |z| floor of 0.01 gives both ends a shared
		// positive Z, so they never point exactly opposite each other.
		if (rotationSideId == 0) {
			smoothPhysicalMovementVisual = SmoothPhysicalMovement;
		} else if (rotationSideId == 1) {
			smoothPhysicalMovementVisual = new Vector3(-SmoothPhysicalMovement.x, SmoothPhysicalMovement.y, -SmoothPhysicalMovement.z);
		} else {
            float minz = Mathf.Abs(SmoothPhysicalMovement.z);
            if (minz <= 0.01f) {
                minz = 0.01f;  
            }
			if (IsFacingLeft()) {
				smoothPhysicalMovementVisual = Vector3.Slerp(new Vector3(SmoothPhysicalMovement.x, SmoothPhysicalMovement.y, minz), new Vector3(-SmoothPhysicalMovement.x, SmoothPhysicalMovement.y, minz), rotationSideId);
			} else {
				smoothPhysicalMovementVisual = Vector3.Slerp(new Vector3(SmoothPhysicalMovement.x, SmoothPhysicalMovement.y, minz), new Vector3(-SmoothPhysicalMovement.x, SmoothPhysicalMovement.y, minz), rotationSideId);   
			}
		}

		// Clamped to ±1 again because the slerp and the mirror produce new values.
		SmoothPhysicalMovement_Velocity = smoothPhysicalMovementVisual;
		SmoothPhysicalMovement_Velocity.x = Mathf.Clamp(SmoothPhysicalMovement_Velocity.x, -1f, 1f);
		SmoothPhysicalMovement_Velocity.z = Mathf.Clamp(SmoothPhysicalMovement_Velocity.z, -1f, 1f);

		RefreshWalkAnimationDirections();
    }

	/// <summary>
	/// The same path with idle forced: the direction size goes to zero and the blend aims at idle.
	/// </summary>
	void UpdateMovementIdleAnimationDirection(float _time) {
		UpdateMovementWalkAnimationDirection(_time,true);
	}
	#endregion

	#endregion

	#region Fight

	#region Fight Moves

	/// <summary>
	/// Fires the per-frame attack delegate when anything is registered.
	/// </summary>
	void EventUpdateAttack() {
		if (actionUpdateAttack_ != null) {
			actionUpdateAttack_();
		}
	}

	/// <summary>
	/// Removing first means registering the same delegate twice still leaves a single subscription.
	/// Removing an unregistered delegate does nothing.
	/// </summary>
	public void RegisterEventUpdateAttack(Action _event) {
		actionUpdateAttack_ -= _event;
		actionUpdateAttack_ += _event;
	}

	public void UnregisterEventUpdateAttack(Action _event) {
		actionUpdateAttack_ -= _event;
	}

	void EventFixedUpdateAttack() {
		if (actionFixedUpdateAttack_ != null) {
			actionFixedUpdateAttack_();
		}
	}

	/// <summary>
	/// Same remove-then-add rule, for the physics-step attack delegate.
	/// </summary>
	public void RegisterEventFixedUpdateAttack(Action _event) {
		actionFixedUpdateAttack_ -= _event;
		actionFixedUpdateAttack_ += _event;
	}

	public void UnregisterEventFixedUpdateAttack(Action _event) {
		actionFixedUpdateAttack_ -= _event;
	}

	void EventUpdateAttackAfterFinish() {
		if (actionUpdateAttackAfterFinish_ != null) {
			actionUpdateAttackAfterFinish_();
		}
	}

	/// <summary>
	/// Same remove-then-add rule, for the delegate that runs after the attack finishes.
	/// </summary>
	public void RegisterEventUpdateAttackAfterFinish(Action _event) {
		actionUpdateAttackAfterFinish_ -= _event;
		actionUpdateAttackAfterFinish_ += _event;
	}

	public void UnregisterEventUpdateAttackAfterFinish(Action _event) {
		actionUpdateAttackAfterFinish_ -= _event;
	}

	#endregion

	#region Update Fight States

	/// <summary>
	/// Moves toward SnapPoint at a speed blended between SnapSpeedZ and SnapSpeedX by
	/// SnapAngleLerp. It moves first and then checks: it returns false once within SnapEndDistance
	/// and true while still approaching.
	/// </summary>
	public bool UpdateFightStateSnap(float _time) {
		TranslatePlayer((SnapPoint - transform.position).normalized * Mathf.Lerp(SnapSpeedZ, SnapSpeedX, SnapAngleLerp), _time);

		if(PointsDistance(SnapPoint, transform.position, false) < SnapEndDistance) {
			return false;
		}
		return true;
    }




	/// <summary>
	/// Fires the attack delegate and always reports that the state goes on.
	/// </summary>
	public bool UpdateFightStateEvent(float _time) {
		EventUpdateAttack();
		return true;
	}

	public bool FixedUpdateFightStateEvent(float _time) {
		EventFixedUpdateAttack();
		return true;
	}

	public bool UpdateFightStateEventAfterFinish(float _time) {
		EventUpdateAttackAfterFinish();
		return true;
	}

	/// <summary>
	/// While the attack is active this returns false. After that it clears the hitbox, accepts hits
	/// again, and resets the collider, the combo hit state and the finisher kill counter, then
	/// returns true.
	/// </summary>
	public bool UpdateFightStateAttackFinished(float _time) {
		if (!IsAttackActive()) {
			WeaponHitBox.Clean();
            IgnoreTakeHit = false;
            ResetCharacterCollider();
			ResetPlayerComboStateHit();
			ResetAttackFinisherKillCounter();
			return true;
		}

		return false;
	}

	/// <summary>
	/// Only ever ±Z; the facing decides which.
	/// </summary>
	public Vector3 GetForwardVector() {
		if (IsFacingRight()) {
			return Vector3.forward;
		}
		else {
			return Vector3.back;
		}
	}

    /// <summary>
    /// -1 marks the mask as not yet computed. LayerMask.GetMask never returns a negative value, so
    /// it is looked up once.
    /// </summary>
    static int layerCharacterCollision_ = -1;
    static public int LayerCharacterCollision {
        get {
            if (layerCharacterCollision_ < 0) {
                layerCharacterCollision_ = LayerMask.GetMask(new string[] { "CharacterCollision" });
            }
            return layerCharacterCollision_;
        }
    }



    /// <summary>
    /// Counts the attack timer down in scaled time. It moves the character forward by the change in
    /// the attack's Move curve since the last frame and vertically by its MoveUp curve. It returns
    /// a speed estimate: curve displacement per unit of time plus Rigidbody speed, or just the
    /// Rigidbody speed once the timer has run out.
    /// </summary>
    public float UpdateFightStateAttack(float _time, float _normalTime, bool ignoreAttackMove, bool ignoreAttackMoveUp, bool ignoreCollisionAttackMove) {
		float size = 0f;
		if (ActiveAttackTimer > 0) {
			ActiveAttackTimer -= _time * StopFrameMultiply;

			if (!ignoreAttackMove) {
				// A delta between curve samples. With a length of 1 and a timer of 0.6, the
				// elapsed time is 0.4; with a last frame of 0.3 the step is Move(0.4) − Move(0.3).
				size = AttacksKonfig.Attacks[ActiveAttackId].Move.Evaluate(LastAttackLenght - ActiveAttackTimer) - AttacksKonfig.Attacks[ActiveAttackId].Move.Evaluate(LastAttackMoveFrame);

				Vector3 forwardVector = GetForwardVector();
				Vector3 forwardMove = forwardVector*size;

                // The slope probe follows the sign of the real displacement along ±Z. A zero step
                // falls to back.
                if (forwardMove.z > 0) {
                    forwardMove = Vector3.forward;
                }
                else {
                    forwardMove = Vector3.back;
                }

                RefreshSlopeStatus(forwardMove);

                // On a slope the horizontal curve move is skipped. Otherwise XZ velocity is zeroed
                // so only the curve displacement moves the character.
                if (!IsOnSlope()) {
					SetRigidBodyVelocityXZ(Vector3.zero);
					bool moveValue_b = false;
					if (ignoreCollisionAttackMove) {
						moveValue_b = true;
					}
					else {
						bool collision_b = false;
						float radius = CharacterColliderRadius;
						Vector3 center = CharacterColliderCenter;
						float height = CharacterColliderHeight;
						int layer = LayerCharacterCollision;
                        CapsuleCollider collider = CharacterCapsuleCollider;

                        Vector3 point0, point1;
                        int direction = collider.direction;
                        // Capsule end centers lie (height/2 − radius) from the center along the
                        // axis given by direction: 0 is X, 1 is Y, 2 is Z. Height 2 with radius
                        // 0.5 gives ±0.5. Max keeps a sphere-like capsule from inverting.
                        float halfCollider = Mathf.Max(0f, height * 0.5f - radius);
                        point0 = center;
                        point1 = center;
                        if (direction == 0) {
                            point0.x -= halfCollider;
                            point1.x += halfCollider;

                        } else if (direction == 1) {
                            point0.y -= halfCollider;
                            point1.y += halfCollider;
                        } else {
                            point0.z -= halfCollider;
                            point1.z += halfCollider;
                        }

                        // The end points are converted from collider-local space to world space
                        // before the check.
                        Transform colliderTransform = collider.transform;
                        point0 = colliderTransform.TransformPoint(point0);
                        point1 = colliderTransform.TransformPoint(point1);

                        Vector3 offset = forwardVector * size;

                        // Tests the capsule shifted by the planned step against the character
                        // collision layer. Any hit cancels the move.
                        if (GameManager.CheckCapsuleColliderWithDynamicObjects(collider, point0, point1, radius, offset, layer)) {
                            collision_b = true;
                        }
						if (!collision_b) {
							moveValue_b = true;
						}
					}
					if (moveValue_b) {
						// The curve delta is already a distance, so it is passed with a time of 1.
						TranslatePlayer(forwardVector * size, 1f);

					}
				}
			}

            if (!ignoreAttackMoveUp) {
                
                float currentForce;

                // Attacks whose buffs ignore gravity move up by the MoveUp curve delta. Otherwise
                // the MoveUp value ÷ attack length is added to vertical velocity, scaled by
                // _normalTime when rising and by _time when falling.
                if (AttacksKonfig.Attacks[ActiveAttackId].BuffAttackIgnoreGravity(this)) {
                    float currentFrame = LastAttackMoveFrame;
                    currentForce = AttacksKonfig.Attacks[ActiveAttackId].MoveUp.Evaluate(LastAttackLenght - ActiveAttackTimer) - AttacksKonfig.Attacks[ActiveAttackId].MoveUp.Evaluate(currentFrame);
                    TranslatePlayer(Vector3.up * currentForce, 1f);
                } else {
                    currentForce = AttacksKonfig.Attacks[ActiveAttackId].MoveUp.Evaluate(LastAttackLenght - ActiveAttackTimer)/LastAttackLenght;
                    Vector3 velo = GetRigidBodyVelocity();

                    if (currentForce > 0) {
                        currentForce *= _normalTime;
                    } else {
                        currentForce *= _time;
                    }

                    SetRigidBodyVelocity(new Vector3(velo.x, velo.y + currentForce, velo.z));

                }

			}
            // Stores the elapsed time so the next frame samples both curves from here.
            LastAttackMoveFrame = LastAttackLenght - ActiveAttackTimer;
			// Example: a 0.05 step over 0.02 s gives 2.5, plus the Rigidbody speed.
			size = Mathf.Abs(size / _time) + RigBody.velocity.magnitude;
		} else {
			size = RigBody.velocity.magnitude;
		}
		return size;
	}
	#endregion
	#endregion

	#region Projectiles

	/// <summary>
	/// Passes the config to Projectile.SpawnProjectile with this character as the source and
	/// returns its result.
	/// </summary>
	public virtual bool SpawnProjectile(AttacksConfig.Projectile _projectileConfig, int projectileAttackId) {
		return Projectile.SpawnProjectile(_projectileConfig, this);
	}
	/// <summary>
	/// Spawns only the first projectile of the attack. It returns false for a null config, a
	/// negative attack id or an attack with no projectiles.
	/// </summary>
	public bool SpawnAttackProjectile(AttacksConfig _AttacksKonfig, int ActiveAttackNumber) {
		if (_AttacksKonfig != null) {
			int attackId = _AttacksKonfig.GetAttackId(ActiveAttackNumber);

			if (attackId >= 0 && _AttacksKonfig.Attacks[attackId].Projectiles.Length>0) {
				return SpawnProjectile(_AttacksKonfig.Attacks[attackId].Projectiles[0], ActiveAttackNumber);
			}
		}
		return false;
	}
	/// <summary>
	/// Uses the character's own AttacksKonfig without a null check. Short-circuit evaluation stops
	/// before indexing when the id is negative.
	/// </summary>
	public bool SpawnAttackProjectile(int ActiveAttackNumber) {
		int attackId = AttacksKonfig.GetAttackId(ActiveAttackNumber);

		return attackId >= 0 && AttacksKonfig.Attacks[attackId].Projectiles.Length>0 && SpawnProjectile(AttacksKonfig.Attacks[attackId].Projectiles[0], ActiveAttackNumber);
	}
	#endregion

}
}
