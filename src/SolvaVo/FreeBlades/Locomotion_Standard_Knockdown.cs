/*
 * Knockdown state machine for a character. A base state advances a timer scaled by the owner's
 * stop-frame multiplier, drives movement and animation through virtual hooks, and calls
 * StartNextState once IsFinished reports true. Phases chain: Up rises to the peak and hands to
 * Down, Down falls to knockdown height and hands to Land, Twirl launches and goes straight to
 * Land, Land holds the character down and then picks Death or GetUp, and GetUp returns to walk.
 * Each phase has LaunchFront, LaunchBack, Front and Back variants that choose the animation, the
 * successor and the skin-cut sync; the Back ones report KnockdownBack. Land and GetUp add buffs
 * while active and remove them in OnExit.
 */
using UnityEngine;


namespace SolvaVo.FreeBlades
{
	/// <summary>
	/// Shared base for every knockdown phase; its hooks do nothing, never finish and never
	/// transition until a subclass overrides them.
	/// </summary>
	public class LocomotionStateKnockdown : GameCharacterLocomotionState
	{
		/// <summary>
		/// Scaled time spent in the current phase: a StopFrameMultiply of 0 freezes it. Reset on
		/// entry by the base OnEnter, and separately by Land and GetUp, which do not call it.
		/// </summary>
		protected float timer;
		/// <summary>
		/// Handle of the active buff, or null when none is held; the Add and Remove methods keep at
		/// most one instance per field.
		/// </summary>
		public BuffElement BuffOnlyTakeDamageAndShowHit;
		public BuffElement BuffCutDamageResistance;


		/// <summary>
		/// Up and Twirl call this after their physics setup; Land and GetUp override it without
		/// calling base, so they skip the empty hit animation and the forced rotation.
		/// </summary>
		public override void OnEnter()
		{
			Owner.StartHitEmptyAnimation(0.0f, 0.0f);
			Owner.ForceGameTransformRotationToTarget();
			Owner.FixedUpdateMovementWalkRotation(0.0f);

			timer = 0.0f;

			StartAnimation();
		}

		public override void OnUpdate(float time)
		{
			UpdateStandardParameters(time);

			// Example: time 0.02 with StopFrameMultiply 0.5 adds 0.01 to timer, while movement and
			// animation still receive the unscaled time.
			float animationTime = time * (Owner.StopFrameMultiply);
			
			timer += animationTime;

			UpdateMovement(time);
			UpdateAnimation(time);

			// Checked after movement and animation so the transition sees this frame's result; the
			// return stops any further work once the next state has started.
			if (IsFinished() == true)
			{
				StartNextState();
				return;
			}
		}

		/// <summary>
		/// Only acts when no buff is held, so the repeated calls made by Land every fixed step do
		/// not stack buffs.
		/// </summary>
		public void AddIgnoreAttackPush()
		{
			if (BuffOnlyTakeDamageAndShowHit == null)
			{
				RemoveIgnoreAttackPush();

				// Stamina at zero or below is raised to 1 before the buff is added.
				if (Owner.Stamina <= 0.0f)
				{
					Owner.Stamina = 1.0f;
				}

				// AddBuffCached can return null; the field then stays null and the next call tries
				// again.
				BuffOnlyTakeDamageAndShowHit = Owner.buffComponent.AddBuffCached(132);
				if (BuffOnlyTakeDamageAndShowHit != null)
				{
					// Duration and timer are both set to 0 before DoStart starts the buff on this
					// owner.
					Buff_OnlyTakeDamageAndShowHit.SetDuration(BuffOnlyTakeDamageAndShowHit, 0.0f);
					BuffOnlyTakeDamageAndShowHit.SetTimer(0.0f);
					BuffOnlyTakeDamageAndShowHit.DoStart(Owner);
				}
			}
		}

		/// <summary>
		/// Clears the field after removal so a later AddIgnoreAttackPush can add a new buff; does
		/// nothing when no buff is held.
		/// </summary>
		public void RemoveIgnoreAttackPush()
		{
			if (BuffOnlyTakeDamageAndShowHit != null)
			{
				Owner.buffComponent.RemoveBuff(BuffOnlyTakeDamageAndShowHit);

				BuffOnlyTakeDamageAndShowHit = null;
			}
		}

		/// <summary>
		/// Marks the character immovable during physics moves in every phase that does not override
		/// this, that is all except GetUp and Land.
		/// </summary>
		public override void OnFixedUpdate(float time)
		{
			FixedUpdateStandardParameters(time);
			Owner.SetAsImmovableDuringPhysicsMove();
		}

		/// <summary>
		/// Same single-instance pattern as AddIgnoreAttackPush, using cached buff 2 and no stamina
		/// adjustment.
		/// </summary>
		public void AddCutDamageResistance()
		{
			if (BuffCutDamageResistance == null)
			{
				RemoveCutDamageResistance();

				BuffCutDamageResistance = Owner.buffComponent.AddBuffCached(2);
				if (BuffCutDamageResistance != null)
				{
					// f[1] is zeroed and f[0] takes the owner's KnockdownLandCutDamageResistance
					// before the timer is reset and the buff is started.
					BuffCutDamageResistance.f[1] = 0.0f;
					BuffCutDamageResistance.f[0] = Owner.KnockdownLandCutDamageResistance;
					
					BuffCutDamageResistance.SetTimer(0.0f);
					BuffCutDamageResistance.DoStart(Owner);
				}
			}
		}

		public void RemoveCutDamageResistance()
		{
			if (BuffCutDamageResistance != null)
			{
				Owner.buffComponent.RemoveBuff(BuffCutDamageResistance);

				BuffCutDamageResistance = null;
			}
		}

		/// <summary>
		/// Per-variant hook: starts the phase's animation, called from OnEnter.
		/// </summary>
		public virtual void StartAnimation()
		{

		}

		public virtual void UpdateAnimation(float _animationTime)
		{

		}

		/// <summary>
		/// Base phases never finish on their own, so OnUpdate never calls StartNextState for them.
		/// </summary>
		public virtual bool IsFinished()
		{
			return false;
		}

		public virtual bool StartNextState()
		{
			return false;
		}

		/// <summary>
		/// Movement for all phases goes through the owner's knockdown movement update.
		/// </summary>
		protected void UpdateMovement(float time)
		{
			Owner.UpdateMovementKnockdown(time);
		}

		/// <summary>
		/// Base knockdown reports airborne, no hit animation, no stamina gain, no buffered attacks
		/// and no position sync; Land and GetUp relax some of these.
		/// </summary>
		public override bool Air()
		{
			return true;
		}

		public override bool CanStartHitAnimation()
		{
			return false;
		}

		public override bool Knockdown()
		{
			return true;
		}

		public override bool CanAddStamina()
		{
			return false;
		}

		public override bool CanBeginBuferedAttack(int _attackId, float _attackAngle, bool IgnoreStaggers = false)
		{
			return false;
		}

		public override bool CanSynchronizePosition()
		{
			return false;
		}

		public override bool CanFixSynchronizePosition()
		{
			return false;
		}
	}

	/// <summary>
	/// Falling phase: finishes once the owner is under knockdown height, and each variant then
	/// starts its matching land state.
	/// </summary>
	public class LocomotionStateKnockdownDown : LocomotionStateKnockdown
	{
		public override void OnEnter()
		{
			base.OnEnter();
		}

		public virtual float GetAnimationTime()
		{
			// Mathf.Lerp clamps its factor, so a vertical velocity of 0.5 gives 0.5, any downward
			// velocity gives 0 and anything above 1 gives 1.
			return Mathf.Lerp(0.0f, 1.0f, Owner.RigBody.velocity.y / 1.0f);
		}

		public override bool IsFinished()
		{
			// A positive StopFrameMultiply is required, so no transition happens while time is
			// frozen.
			return Owner.StopFrameMultiply > 0.0f && Owner.IsUnderKnockDownHeight();
		}

		public override bool IsKnockdownStarted()
		{
			return true;
		}
	}

	/// <summary>
	/// Launch-front fall: plays the launch-front down animation, lands into LandLaunchFront and
	/// mirrors the state onto skin cut pieces.
	/// </summary>
	public class LocomotionStateKnockdownDownLaunchFront : LocomotionStateKnockdownDown
	{
		public override void StartAnimation()
		{
			Owner.StartKnockdownLaunchFrontDownAnimation(0.0f, GetAnimationTime());
		}
		
		public override bool StartNextState()
		{
			return Owner.StartLocomotionStateKnockdownLandLaunchFront();
		}

		public override void SynchronizeSkinCutPiece(SkinCut_Piece skinCut_Piece, bool isGrounded, bool positive)
		{
			skinCut_Piece.SynchronizeLocomotionStateKnockdownDownLaunchFront();
		}
	}

	/// <summary>
	/// Back variants also report KnockdownBack as true; otherwise they differ only in animation,
	/// successor and sync call.
	/// </summary>
	public class LocomotionStateKnockdownDownLaunchBack : LocomotionStateKnockdownDown
	{
		public override bool KnockdownBack()
		{
			return true;
		}

		public override void StartAnimation()
		{
			Owner.StartKnockdownLaunchBackDownAnimation(0.0f, GetAnimationTime());
		}

		public override bool StartNextState()
		{
			return Owner.StartLocomotionStateKnockdownLandLaunchBack();
		}

		public override void SynchronizeSkinCutPiece(SkinCut_Piece skinCut_Piece, bool isGrounded, bool positive)
		{
			skinCut_Piece.SynchronizeLocomotionStateKnockdownDownLaunchBack();
		}
	}

	public class LocomotionStateKnockdownDownFront : LocomotionStateKnockdownDown
	{
		public override void StartAnimation()
		{
			Owner.StartKnockdownFrontFlyDownAnimation(0.0f, GetAnimationTime());
		}

		public override bool StartNextState()
		{
			return Owner.StartLocomotionStateKnockdownLandFront();
		}

		public override void SynchronizeSkinCutPiece(SkinCut_Piece skinCut_Piece, bool isGrounded, bool positive)
		{
			skinCut_Piece.SynchronizeLocomotionStateKnockdownDownFront();
		}
	}

	public class LocomotionStateKnockdownDownBack : LocomotionStateKnockdownDown
	{
		public override bool KnockdownBack()
		{
			return true;
		}

		public override void StartAnimation()
		{
			Owner.StartKnockdownBackFlyDownAnimation(0.0f, GetAnimationTime());
		}

		public override bool StartNextState()
		{
			return Owner.StartLocomotionStateKnockdownLandBack();
		}

		public override void SynchronizeSkinCutPiece(SkinCut_Piece skinCut_Piece, bool isGrounded, bool positive)
		{
			skinCut_Piece.SynchronizeLocomotionStateKnockdownDownBack();
		}
	}

	/// <summary>
	/// Get-up phase: grows the colliders back from the land size over KnockdownGetUpTime, pushes
	/// the character out of overlaps with other characters, and opens timed windows in which
	/// movement, attacks, hits or guarding can end it early.
	/// </summary>
	public class LocomotionStateKnockdownGetUp : LocomotionStateKnockdown
	{
		/// <summary>
		/// Index into checkAngles once a free push direction is found; -1 means none has been
		/// chosen yet. Reset in OnEnter.
		/// </summary>
		private int fixDirection = -1;
		/// <summary>
		/// Angle offsets in radians tried in order: straight ahead, then -45° and +45°, -90° and
		/// +90°, -135° and +135°, and finally 180°.
		/// </summary>
		public static float[] checkAngles = new float[]
		{
			0.0f
			,-(Mathf.PI * 1.0f/4.0f)
			,(Mathf.PI * 1.0f/4.0f)
			,-(Mathf.PI * 2.0f/4.0f)
			,(Mathf.PI * 2.0f/4.0f)
			,-(Mathf.PI * 3.0f/4.0f)
			,(Mathf.PI * 3.0f/4.0f)
			,(Mathf.PI)
		};

		public override bool StartNextState()
		{
			return Owner.StartLocomotionStateWalk(40);
		}

		public override bool IsFinished()
		{
			// Compares the scaled timer, so frozen frames extend the get-up.
			return timer >= Owner.KnockdownGetUpTime;
		}

		public override bool KnockdownGetUp()
		{
			return true;
		}

		/// <summary>
		/// Layer masks looked up once and cached; -1 marks a mask that has not been looked up yet.
		/// </summary>
		private static int layerGroundCollision_ = -1;
		public static int LayerGroundCollision
		{
			get
			{
				if (layerGroundCollision_ < 0)
				{
					layerGroundCollision_ = LayerMask.GetMask(new string[] { "Ground" });
				}
				return layerGroundCollision_;
			}
		}

		private static int layerCharacterCollision_ = -1;
        public static int LayerCharacterCollision
        {
            get
            {
                if (layerCharacterCollision_ < 0)
                {
                    layerCharacterCollision_ = LayerMask.GetMask(new string[] { "CharacterCollision" });
                }
                return layerCharacterCollision_;
            }
        }

		public override void OnFixedUpdate(float time)
		{
			// A get-up time of zero or less skips the resize and the push-out, avoids dividing by
			// zero, and restores full colliders every step.
			if (Owner.KnockdownGetUpTime > 0.0f)
			{
				// Example: timer 0.25 of a 1.0 get-up time sets the character collider size to
				// 0.25 and the body collider a quarter of the way from the land resize to full
				// size; both factors are clamped to 0..1.
				Owner.SetCharacterColliderSize(Mathf.Clamp01(timer / Owner.KnockdownGetUpTime));
				Owner.SetBodyColliderSize(Vector3.Lerp(Owner.KnockdownLandBodyColliderResize, Vector3.one, timer / Owner.KnockdownGetUpTime));

				float speed = Owner.KnockdownGetUpSpeed;
				float radius = Owner.CharacterColliderRadius;
				Vector3 center = Owner.CharacterColliderCenter;
				float height = Owner.CharacterColliderHeight;
				int layerGround = LayerGroundCollision;
				int layerCharacter = LayerCharacterCollision;

				Vector3 point0;
				Vector3 point1;
				Vector3 moveDirection;
				float angleRotation;
				int countAngles;

				CapsuleCollider cc = Owner.CharacterCapsuleCollider;
				// CapsuleCollider.direction is 0 for X, 1 for Y and 2 for Z; the two end points
				// sit at center ± half the height along that local axis.
				int directionAxis = cc.direction;
				Vector3 vectorUp = Vector3.zero;
				if (directionAxis == 0)
				{
					vectorUp = new Vector3(height * 0.5f, 0.0f, 0.0f);
				}
				else if (directionAxis == 1)
				{
					vectorUp = new Vector3(0.0f, height * 0.5f, 0.0f);
				}
				else
				{
					vectorUp = new Vector3(0.0f, 0.0f, height * 0.5f);
				}

				point0 = center - vectorUp;
				point1 = center + vectorUp;

				Transform tFormCollider = cc.transform;
				// Converted to world space before the overlap tests.
				point0 = tFormCollider.TransformPoint(point0);
				point1 = tFormCollider.TransformPoint(point1);

				moveDirection = Vector3.zero;
				
				// Facing left turns the whole search by π: angle 0 then points along -Z instead of
				// +Z, since z = cos and x = sin of the angle.
				float DIRECTION_BASE = Owner.IsFacingLeft() ? (Mathf.PI) : 0.0f;
				// Probe distance starts at half the radius and doubles on each pass; radius 0.4
				// gives probes at 0.2, 0.4, 0.8, 1.6 and 3.2.
				float POSITION_DISTANCE = radius * 0.5f;
				// The zero offset tests the current spot; only an overlap with another character
				// starts the push logic.
				if (GameManager.CheckCapsuleColliderWithDynamicObjects(cc, point0, point1, radius, moveDirection, layerCharacter) == true)
				{
					// The first overlapping step searches for a direction; later steps reuse the
					// chosen index so the push keeps one direction.
					if(fixDirection < 0)
					{
						countAngles = checkAngles.Length;
						// Up to 5 distances × 8 angles = 40 probes. The first free probe sets the
						// velocity and records the angle index; if all fail, nothing changes and
						// the search runs again next step.
						for (int posTries = 0; posTries < 5; posTries++)
						{
							for (int i = 0; i < countAngles; i++)
							{
								//Get Direction Angle
								angleRotation = checkAngles[i] + DIRECTION_BASE;

								moveDirection.z = Mathf.Cos(angleRotation);
								moveDirection.x = Mathf.Sin(angleRotation);

								//Check Colliders
								if (GameManager.CheckCapsuleColliderWithDynamicObjects(cc, point0, point1, radius, moveDirection * POSITION_DISTANCE, layerCharacter) == false)
								{
									// Velocity is the unit direction times KnockdownGetUpSpeed,
									// independent of the probe distance that found it.
									Owner.SetRigidBodyVelocityXZ(moveDirection * speed);
									fixDirection = i;
									return;
								}
							}

							POSITION_DISTANCE += POSITION_DISTANCE;
						}
					}
					else
					{
						//Get Direction Angle
						angleRotation = checkAngles[fixDirection] + DIRECTION_BASE;

						moveDirection.z = Mathf.Cos(angleRotation);
						moveDirection.x = Mathf.Sin(angleRotation);

						Owner.SetRigidBodyVelocityXZ(moveDirection * speed);
						return;
					}
				}
				
				// Reached once the capsule is clear, or when no free direction was found. If a
				// push had been chosen, its velocity is cleared; fixDirection stays set, so a
				// later overlap in this state reuses that direction.
				if(fixDirection >= 0)
				{
					Owner.ResetRigidBodyVelocity();
				}
			}
			else
			{
				Owner.ResetBodyCollider();
				Owner.ResetCharacterCollider();
			}
		}

		/// <summary>
		/// Does not call base OnEnter: it resets its own search and timer, applies the three get-up
		/// staggers, and holds the ignore-push buff until one of the break checks removes it.
		/// </summary>
		public override void OnEnter()
		{
			fixDirection = -1;
			timer = 0.0f;

			StartAnimation();

			Owner.SetStaggerMove(Owner.KnockdownGetUpMoveStagger);
			Owner.SetStaggerAttack(Owner.KnockdownGetUpAttackStagger);
			Owner.SetStaggerEvade(Owner.KnockdownGetUpEvadeStagger);
			Owner.RefreshStagger();

			AddIgnoreAttackPush();
		}

		/// <summary>
		/// Undoes everything the state may have changed: the buff, any push velocity, both
		/// colliders and the knockdown physics.
		/// </summary>
		public override void OnExit()
		{
			RemoveIgnoreAttackPush();

			if(fixDirection >= 0)
			{
				Owner.ResetRigidBodyVelocity();
			}

			Owner.ResetCharacterCollider();
			Owner.ResetBodyCollider();
			Owner.ResetKnockdownPhysics();
		}
		
		public override bool CanAddStamina()
		{
			return true;
		}

		public override bool Air()
		{
			// Airborne only while above knockdown height.
			return !Owner.IsUnderKnockDownHeight();
		}

		/// <summary>
		/// Once the timer passes KnockdownGetUpAttackStagger, removes the ignore-push buff and
		/// returns true.
		/// </summary>
		protected bool TryBreakKnockdownGetUp_Knockdown()
		{
			if (timer >= Owner.KnockdownGetUpAttackStagger)
			{
				RemoveIgnoreAttackPush();
				return true;
			}
			return false;
		}

		protected bool TryBreakKnockdownGetUp_Attack()
		{
			TryBreakKnockdownGetUp_Knockdown();

			if (timer >= Owner.KnockdownGetUpAttackStagger)
			{
				RemoveIgnoreAttackPush();
				return true;
			}
			return false;
		}

		/// <summary>
		/// Movement ends the get-up only when stick input reaches Evade_StickDeadzone and the timer
		/// has passed KnockdownGetUpMoveStagger. Example: move stagger 0.3, timer 0.35 and input
		/// above the deadzone return true.
		/// </summary>
		public bool TryBreakKnockdownGetUp(float MoveValue)
		{
			TryBreakKnockdownGetUp_Knockdown();

			if (MoveValue < Owner.Evade_StickDeadzone)
			{
				return false;
			}

			if (timer >= Owner.KnockdownGetUpMoveStagger)
			{
				RemoveIgnoreAttackPush();
				return true;
			}

			return false;
		}

		/// <summary>
		/// Three windows: hit animations are allowed before KnockdownGetUpAllowLandHit, blocked
		/// from there until KnockdownGetUpAllowHit, and allowed again after it. Example with 0.1
		/// and 0.5: timer 0.05 gives true, 0.3 false, 0.6 true.
		/// </summary>
		public override bool CanStartHitAnimation()
		{
			if (timer < Owner.KnockdownGetUpAllowLandHit)
			{
				return true;
			}

			if (timer < Owner.KnockdownGetUpAllowHit)
			{
				return false;
			}
			return true;
		}
		
		/// <summary>
		/// Interrupts only strictly after KnockdownGetUpAllowHit and drops the buff then;
		/// InterruptOnHit then switches to walk.
		/// </summary>
		public override bool CanInterruptOnHit()
		{
			TryBreakKnockdownGetUp_Knockdown();

			if (timer > Owner.KnockdownGetUpAllowHit)
			{
				RemoveIgnoreAttackPush();
				return true;
			}
			return false;
		}
		
		public override bool InterruptOnHit()
		{
			StopRunStateHit();
			return true;
		}

		public override void OnUpdate(float time)
		{
			// Input is sampled before base.OnUpdate, which advances the timer and may already
			// start walk once KnockdownGetUpTime is reached.
			float MoveValue = Owner.MoveValue;
			base.OnUpdate(time);

			TryBreakKnockdownGetUp_Knockdown();

			if (TryBreakKnockdownGetUp(MoveValue) == true)
			{
				StopRunStateWalk();
			}
		}

		/// <summary>
		/// With IgnoreStaggers the attack is allowed at any time; otherwise only after the timer
		/// passes KnockdownGetUpAttackStagger. In either case the check drops the buff once that
		/// window has passed.
		/// </summary>
		public override bool CanBeginBuferedAttack(int _attackId, float _attackAngle, bool IgnoreStaggers = false)
		{
			bool CheckAttackEnd = TryBreakKnockdownGetUp_Attack();
			if (IgnoreStaggers == true)
			{
				TryBreakKnockdownGetUp_Attack();
			}
			else
			{
				if (CheckAttackEnd == false)
				{
					return false;
				}
			}
			return true;
		}

		/// <summary>
		/// Releasing guard or an active move stagger returns false and stays in get-up; otherwise
		/// the state switches to walk and reports the guard as handled.
		/// </summary>
		public override bool GuardHold(bool on)
		{
			if (on == false)
			{
				return false;
			}
			if (Owner.IsStaggerMove() == true)
			{
				return false;
			}
			StopRunStateIdle();
			return true;
		}

		/// <summary>
		/// Each exit helper starts walk with its own argument and discards the result.
		/// </summary>
		private void StopRunStateIdle()
		{
			bool temp = Owner.StartLocomotionStateWalk(0);
		}

		private void StopRunStateHit()
		{
			bool temp = Owner.StartLocomotionStateWalk(0);
		}

		private void StopRunStateWalk()
		{
			bool temp = Owner.StartLocomotionStateWalk(10);
		}
	}

	/// <summary>
	/// The four get-up variants differ only in their animation and crossfade, plus KnockdownBack on
	/// the Back ones.
	/// </summary>
	public class LocomotionStateKnockdownGetUpLaunchFront : LocomotionStateKnockdownGetUp
	{
		public override void StartAnimation()
		{
			Owner.StartKnockdownLaunchFrontGetUpAnimation(Owner.ToKnockdownGetUpLaunchFrontCrossfade, 0.0f);
		}
	}

	public class LocomotionStateKnockdownGetUpLaunchBack : LocomotionStateKnockdownGetUp
	{
		public override bool KnockdownBack()
		{
			return true;
		}

		public override void StartAnimation()
		{
			Owner.StartKnockdownLaunchBackGetUpAnimation(Owner.ToKnockdownGetUpLaunchBackCrossfade, 0.0f);
		}
	}

	public class LocomotionStateKnockdownGetUpFront : LocomotionStateKnockdownGetUp
	{
		public override void StartAnimation()
		{
			Owner.StartKnockdownFrontGetUpAnimation(Owner.ToKnockdownGetUpFrontCrossfade, 0.0f);
		}
	}

	public class LocomotionStateKnockdownGetUpBack : LocomotionStateKnockdownGetUp
	{
		public override bool KnockdownBack()
		{
			return true;
		}

		public override void StartAnimation()
		{
			Owner.StartKnockdownBackGetUpAnimation(Owner.ToKnockdownGetUpBackCrossfade, 0.0f);
		}
	}

	/// <summary>
	/// Lying phase after a fall. For AirTimer seconds it counts as airborne and shrinks the body
	/// collider; it then holds the shrunk size with the ignore-push and damage-resistance buffs
	/// until KnockdownStay + KnockdownStayTime, and then goes to get-up or death.
	/// </summary>
	public abstract class LocomotionStateKnockdownLand : LocomotionStateKnockdown
	{
		/// <summary>
		/// Skips base OnEnter, so no empty hit animation or forced rotation; OnKnockdownLand runs
		/// after the animation starts.
		/// </summary>
		public override void OnEnter()
		{
			timer = 0.0f;

			StartAnimation();

			Owner.OnKnockdownLand();
		}
		
		public override bool CanStartHitAnimation()
		{
			return true;
		}

		/// <summary>
		/// Land animations start at time 0 unless a subclass overrides this.
		/// </summary>
		public virtual float GetAnimationTime()
		{
			return 0.0f;
		}

		public virtual float GetCrossfadeTime()
		{
			return 0.0f;
		}

		public override bool IsFinished()
		{
			// Example: KnockdownStay 1 and KnockdownStayTime 0.5 finish once the scaled timer
			// reaches 1.5.
			return timer >= (Owner.KnockdownStay + Owner.KnockdownStayTime);
		}

		public override bool CanStartHit(WeaponHitbox LastDamageHitbox)
		{
			return base.CanStartHit(LastDamageHitbox);
		}

		public abstract float AirTimer();
		
		public override bool CanAddStamina()
		{
			return true;
		}

		public override bool Air()
		{
			// Counts as airborne for the first AirTimer seconds whatever the height, and
			// afterwards only while above knockdown height.
			if (timer < AirTimer())
			{
				return true;
			}
			return !Owner.IsUnderKnockDownHeight();
		}

		public override void OnFixedUpdate(float time)
		{
			// Once finished, nothing is changed here; the switch to the next state happens in
			// OnUpdate.
			if (IsFinished() == false)
			{
				float airTimer = AirTimer();
				// An AirTimer of zero or less goes straight to the landed branch and avoids
				// dividing by zero. Example: air time 0.2 and timer 0.1 shrink the body collider
				// halfway to the land size.
				if (timer >= airTimer || airTimer <= 0.0f)
				{
					// Called every fixed step, but each Add creates a buff only when none is held.
					AddIgnoreAttackPush();
					AddCutDamageResistance();

					Owner.SetBodyColliderSize(Owner.KnockdownLandBodyColliderResize);
				}
				else
				{
					Owner.SetBodyColliderSize(Vector3.Lerp(Vector3.one, Owner.KnockdownLandBodyColliderResize, timer / airTimer));
				}
			}
		}
		/// <summary>
		/// Both buffs are removed whenever the state is left, at any point in its timer.
		/// </summary>
		public override void OnExit()
		{
			base.OnExit();
			RemoveIgnoreAttackPush();
			RemoveCutDamageResistance();
		}
	}
	
	public class LocomotionStateKnockdownLandLaunchFront : LocomotionStateKnockdownLand
	{
		public override float AirTimer()
		{
			return Owner.KnockdownLandLaunchFrontAirTime;
		}

		public override void StartAnimation()
		{
			Owner.StartKnockdownLaunchFrontLandAnimation(GetCrossfadeTime(), GetAnimationTime());
		}

		public override float GetCrossfadeTime()
		{
			return Owner.ToKnockdownLandLaunchFrontCrossfade;
		}

		public override bool StartNextState()
		{
			// A pending death takes priority over getting up.
			if (Owner.IsDeathState() == true)
			{
				return Owner.StartLocomotionStateKnockdownDeath();
			}
			return Owner.StartLocomotionStateKnockdownGetUpLaunchFront();
		}

		public override void SynchronizeSkinCutPiece(SkinCut_Piece skinCut_Piece, bool isGrounded, bool positive)
		{
			skinCut_Piece.SynchronizeLocomotionStateKnockdownLandLaunchFront();
		}
	}

	public class LocomotionStateKnockdownLandLaunchBack : LocomotionStateKnockdownLand
	{
		public override bool KnockdownBack()
		{
			return true;
		}

		public override float AirTimer()
		{
			return Owner.KnockdownLandLaunchBackAirTime;
		}

		public override void StartAnimation()
		{
			Owner.StartKnockdownLaunchBackLandAnimation(GetCrossfadeTime(), GetAnimationTime());
		}

		public override float GetCrossfadeTime()
		{
			return Owner.ToKnockdownLandLaunchBackCrossfade;
		}

		public override bool StartNextState()
		{
			if (Owner.IsDeathState() == true)
			{
				return Owner.StartLocomotionStateKnockdownDeath();
			}
			return Owner.StartLocomotionStateKnockdownGetUpLaunchBack();
		}

		public override void SynchronizeSkinCutPiece(SkinCut_Piece skinCut_Piece, bool isGrounded, bool positive)
		{
			skinCut_Piece.SynchronizeLocomotionStateKnockdownLandLaunchBack();
		}
	}

	public class LocomotionStateKnockdownLandFront : LocomotionStateKnockdownLand
	{
		public override float AirTimer()
		{
			return Owner.KnockdownLandFrontAirTime;
		}

		public override void StartAnimation()
		{
			Owner.StartKnockdownFrontLandAnimation(GetCrossfadeTime(), GetAnimationTime());
		}

		public override float GetCrossfadeTime()
		{
			return Owner.ToKnockdownLandFrontCrossfade;
		}

		public override bool StartNextState()
		{
			if (Owner.IsDeathState() == true)
			{
				return Owner.StartLocomotionStateKnockdownDeath();
			}
			return Owner.StartLocomotionStateKnockdownGetUpFront();
		}

		public override void SynchronizeSkinCutPiece(SkinCut_Piece skinCut_Piece, bool isGrounded, bool positive)
		{
			skinCut_Piece.SynchronizeLocomotionStateKnockdownLandFront();
		}
	}

	public class LocomotionStateKnockdownLandBack : LocomotionStateKnockdownLand
	{
		public override bool KnockdownBack()
		{
			return true;
		}

		public override float AirTimer()
		{
			return Owner.KnockdownLandBackAirTime;
		}

		public override void StartAnimation()
		{
			Owner.StartKnockdownBackLandAnimation(GetCrossfadeTime(), GetAnimationTime());
		}

		public override float GetCrossfadeTime()
		{
			return Owner.ToKnockdownLandBackCrossfade;
		}

		public override bool StartNextState()
		{
			if (Owner.IsDeathState() == true)
			{
				return Owner.StartLocomotionStateKnockdownDeath();
			}
			return Owner.StartLocomotionStateKnockdownGetUpBack();
		}

		public override void SynchronizeSkinCutPiece(SkinCut_Piece skinCut_Piece, bool isGrounded, bool positive)
		{
			skinCut_Piece.SynchronizeLocomotionStateKnockdownLandBack();
		}
	}
	
	/// <summary>
	/// Launch phase without a separate fall: clears horizontal velocity, shrinks the body collider,
	/// sets knockdown physics and launches upward at Owner.ForceUp, then goes straight to the
	/// matching land state.
	/// </summary>
	public class LocomotionStateKnockdownTwirl : LocomotionStateKnockdown
	{
		protected float KnockdownForceUp;

		public override void OnEnter()
		{
			Owner.ResetRigidBodyVelocityXZ();
			Owner.SetBodyColliderSize(Owner.KnockdownBodyColliderResize);
			Owner.SetKnockdownPhysics();
			// Stored so UpdateAnimation scales flight against the launch speed even if ForceUp
			// changes later.
			KnockdownForceUp = Owner.ForceUp;
			// Keeps x and z, already zeroed above, and sets y to the launch speed.
			Owner.SetRigidBodyVelocityY(new Vector3(Owner.RigBody.velocity.x, KnockdownForceUp, Owner.RigBody.velocity.z));
			Owner.StartKnockdownAction();
			// Base OnEnter runs last, after the physics setup, and it resets the timer and starts
			// the animation.
			base.OnEnter();
		}
		
		public virtual float GetAnimationTime()
		{
			return 0.0f;
		}

		public override void UpdateAnimation(float _animationTime)
		{
			// Maps vertical velocity to 0..1: +KnockdownForceUp gives 0, zero gives 0.5 and
			// -KnockdownForceUp gives 1. Example: force 10 and velocity -5 give 0.5 × (0.5 + 1) =
			// 0.75.
			float vert = Mathf.Clamp01((0.5f) * ((-Owner.RigBody.velocity.y / KnockdownForceUp) + 1.0f));
			Owner.SetFlight(vert);
		}

		public override bool IsFinished()
		{
			// Requires time running, velocity no longer rising and the owner under knockdown
			// height.
			return Owner.StopFrameMultiply > 0.0f && Owner.RigBody.velocity.y <= 0.0001f && Owner.IsUnderKnockDownHeight();
		}

		public override bool IsKnockdownStarted()
		{
			return true;
		}
	}

	public class LocomotionStateKnockdownTwirlLaunchFront : LocomotionStateKnockdownTwirl
	{
		public override void StartAnimation()
		{
			Owner.StartKnockdownLaunchFrontTwirlAnimation(0.0f, GetAnimationTime());
		}
		
		public override bool StartNextState()
		{
			return Owner.StartLocomotionStateKnockdownLandLaunchFront();
		}

		public override void SynchronizeSkinCutPiece(SkinCut_Piece skinCut_Piece, bool isGrounded, bool positive)
		{
			skinCut_Piece.SynchronizeLocomotionStateKnockdownTwirlLaunchFront();
		}
	}

	public class LocomotionStateKnockdownTwirlLaunchBack : LocomotionStateKnockdownTwirl
	{
		public override bool KnockdownBack()
		{
			return true;
		}

		public override void StartAnimation()
		{
			Owner.StartKnockdownLaunchBackTwirlAnimation(0.0f, GetAnimationTime());
		}

		public override bool StartNextState()
		{
			return Owner.StartLocomotionStateKnockdownLandLaunchBack();
		}

		public override void SynchronizeSkinCutPiece(SkinCut_Piece skinCut_Piece, bool isGrounded, bool positive)
		{
			skinCut_Piece.SynchronizeLocomotionStateKnockdownTwirlLaunchBack();
		}
	}

	public class LocomotionStateKnockdownTwirlFront : LocomotionStateKnockdownTwirl
	{
		public override void StartAnimation()
		{
			Owner.StartKnockdownFrontFlyTwirlAnimation(0.0f, GetAnimationTime());
		}

		public override bool StartNextState()
		{
			return Owner.StartLocomotionStateKnockdownLandFront();
		}

		public override void SynchronizeSkinCutPiece(SkinCut_Piece skinCut_Piece, bool isGrounded, bool positive)
		{
			skinCut_Piece.SynchronizeLocomotionStateKnockdownTwirlFront();
		}
	}

	public class LocomotionStateKnockdownTwirlBack : LocomotionStateKnockdownTwirl
	{
		public override bool KnockdownBack()
		{
			return true;
		}

		public override void StartAnimation()
		{
			Owner.StartKnockdownBackFlyTwirlAnimation(0.0f, GetAnimationTime());
		}

		public override bool StartNextState()
		{
			return Owner.StartLocomotionStateKnockdownLandBack();
		}

		public override void SynchronizeSkinCutPiece(SkinCut_Piece skinCut_Piece, bool isGrounded, bool positive)
		{
			skinCut_Piece.SynchronizeLocomotionStateKnockdownTwirlBack();
		}
	}

	/// <summary>
	/// Rising phase: zeroes jump force and horizontal velocity, launches at ForceUp, and scrubs the
	/// up animation by the current vertical speed until the peak, then hands to the matching down
	/// state.
	/// </summary>
	public class LocomotionStateKnockdownUp : LocomotionStateKnockdown
	{
		protected float KnockdownForceUp;

		private const float ANIMATION_TIME = 1.2f;

		public override void OnEnter()
		{
			Owner.SetJumpForce(0.0f);

			Owner.ResetRigidBodyVelocityXZ();
			Owner.SetBodyColliderSize(Owner.KnockdownBodyColliderResize);
			Owner.SetKnockdownPhysics();
			KnockdownForceUp = Owner.ForceUp;
			Owner.SetRigidBodyVelocityY(new Vector3(Owner.RigBody.velocity.x, KnockdownForceUp, Owner.RigBody.velocity.z));
			Owner.StartKnockdownAction();
			base.OnEnter();
		}
		
		public virtual float GetAnimationTime()
		{
			// Animation time runs from 0 at launch speed to 1.2 at zero velocity, and Lerp clamps
			// it so falling speeds stay at 1.2. Example: ForceUp 10 and velocity 5 give 0.6.
			return Mathf.Lerp(ANIMATION_TIME, 0.0f, Owner.RigBody.velocity.y / Owner.ForceUp);
		}

		public override bool IsFinished()
		{
			// Finishes at the peak, once vertical velocity stops rising and time is not frozen.
			return Owner.StopFrameMultiply > 0.0f && Owner.RigBody.velocity.y <= 0.0001f;
		}

		public override bool IsKnockdownStarted()
		{
			return true;
		}
	}

	public class LocomotionStateKnockdownUpLaunchFront : LocomotionStateKnockdownUp
	{
		public override void StartAnimation()
		{
			// RandomizeKnockdown(false) runs before the first animation call; the launch-back
			// variant does not call it.
			Owner.RandomizeKnockdown(false);
			Owner.StartKnockdownLaunchFrontUpAnimation(0.0f, GetAnimationTime());
		}

		/// <summary>
		/// Calls the start method every frame with the velocity-derived time so the pose follows
		/// the rise.
		/// </summary>
		public override void UpdateAnimation(float time)
		{
			Owner.StartKnockdownLaunchFrontUpAnimation(0.0f, GetAnimationTime());
		}

		public override bool StartNextState()
		{
			return Owner.StartLocomotionStateKnockdownDownLaunchFront();
		}

		public override void SynchronizeSkinCutPiece(SkinCut_Piece skinCut_Piece, bool isGrounded, bool positive)
		{
			skinCut_Piece.SynchronizeLocomotionStateKnockdownUpLaunchFront();
		}
	}

	public class LocomotionStateKnockdownUpLaunchBack : LocomotionStateKnockdownUp
	{
		public override bool KnockdownBack()
		{
			return true;
		}

		public override void StartAnimation()
		{
			Owner.StartKnockdownLaunchBackUpAnimation(0.0f, GetAnimationTime());
		}

		public override void UpdateAnimation(float time)
		{
			Owner.StartKnockdownLaunchBackUpAnimation(0.0f, GetAnimationTime());
		}

		public override bool StartNextState()
		{
			return Owner.StartLocomotionStateKnockdownDownLaunchBack();
		}

		public override void SynchronizeSkinCutPiece(SkinCut_Piece skinCut_Piece, bool isGrounded, bool positive)
		{
			skinCut_Piece.SynchronizeLocomotionStateKnockdownUpLaunchBack();
		}
	}

	public class LocomotionStateKnockdownUpFront : LocomotionStateKnockdownUp
	{
		public override void StartAnimation()
		{
			Owner.RandomizeKnockdown(false);
			Owner.StartKnockdownFrontFlyUpAnimation(0.0f, GetAnimationTime());
		}

		public override void UpdateAnimation(float time)
		{
			Owner.StartKnockdownFrontFlyUpAnimation(0.0f, GetAnimationTime());
		}

		public override bool StartNextState()
		{
			return Owner.StartLocomotionStateKnockdownDownFront();
		}

		public override void SynchronizeSkinCutPiece(SkinCut_Piece skinCut_Piece, bool isGrounded, bool positive)
		{
			skinCut_Piece.SynchronizeLocomotionStateKnockdownUpFront();
		}
	}

	public class LocomotionStateKnockdownUpBack : LocomotionStateKnockdownUp
	{
		public override bool KnockdownBack()
		{
			return true;
		}

		public override void StartAnimation()
		{
			Owner.RandomizeKnockdown(false);
			Owner.StartKnockdownBackFlyUpAnimation(0.0f, GetAnimationTime());
		}

		public override void UpdateAnimation(float time)
		{
			Owner.StartKnockdownBackFlyUpAnimation(0.0f, GetAnimationTime());
		}

		public override bool StartNextState()
		{
			return Owner.StartLocomotionStateKnockdownDownBack();
		}

		public override void SynchronizeSkinCutPiece(SkinCut_Piece skinCut_Piece, bool isGrounded, bool positive)
		{
			skinCut_Piece.SynchronizeLocomotionStateKnockdownUpBack();
		}
	}
}
