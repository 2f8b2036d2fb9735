/*
 * Serves as the base for a character's locomotion states: most action hooks (jump, move, evade,
 * attack, guard, parry, knockdown, idle wait, idle turn) either refuse by default or forward to
 * the owning GameCharacter, which performs the actual state switch, so subclasses override only
 * what they permit. Incoming weapon hits enter through DoTriggerEnter, which registers the hitbox
 * with WeaponHitboxOwnerHitSystem, and are resolved through CheckHit, whose numbered checks cover
 * repeat detection, hitbox overrides, parry, guard and damage. Parry and guard outcomes are
 * applied locally and then mirrored through the owner's network character when it is networked.
 * Per-frame upkeep is bundled in UpdateStandardParameters and FixedUpdateStandardParameters for
 * subclasses to call, and move input is cleared after every late update.
 */
using UnityEngine;
using Mirror;

namespace SolvaVo.FreeBlades
{
    public abstract class GameCharacterLocomotionState : GameCharacterState
    {
        /// <summary>
        /// Records the Coop argument exactly as StartKnockdown received it, before that method
        /// clears its local copy for grounded characters, so it can read true even when the
        /// standard knockdown path was taken.
        /// </summary>
        public bool IsKnockdownCoop = false;
        /// <summary>
        /// Lazily created copy of the active GUI skin, used only by GetGUITextWidth and kept for
        /// reuse across calls.
        /// </summary>
        private GUISkin nodeSkin;

        // startJumping

        public virtual bool StartJumping()
        {
            return false;
        }

        public virtual bool HoldJumping()
        {
            return false;
        }

        // stopJumping

        public virtual bool StopJumping()
        {
            return false;
        }

        // move

        public virtual bool Move()
        {
            // Movement is the one action this base allows by default; the other action hooks here
            // return false until a subclass overrides them.
            return true;
        }

        // air

        public virtual bool Air()
        {
            return false;
        }

        // evade

        public virtual bool Evade()
        {
            return false;
        }

        public virtual bool CanStartEvadeState()
        {
            // An evade is refused while either the evade stagger or the move stagger is running.
            return !Owner.IsStaggerEvade()
                && !Owner.IsStaggerMove();
        }

        public virtual bool CanResetWalkLerp()
        {
            // The walk lerp may be reset only while the owner is staggered in some way.
            return Owner.IsStagger();
        }

        public virtual bool StartEvadeState(Vector3 _gameMoveVector)
        {
            // The owner's state switch is attempted only after the stagger check passes, so a
            // staggered character never reaches StartLocomotionStateEvade.
            return CanStartEvadeState() && Owner.StartLocomotionStateEvade(_gameMoveVector);
        }

        public virtual bool CanStartEvadeAirRecoveryState()
        {
            // Unlike CanStartEvadeState, only the evade stagger blocks air recovery; a running
            // move stagger does not.
            return !Owner.IsStaggerEvade();
        }

        public virtual bool StartEvadeAirRecoveryState()
        {
            return CanStartEvadeAirRecoveryState() && Owner.StartLocomotionStateAirRecovery();
        }

        public virtual bool StartEvadeStateToPositionWithSpeed(Vector3 targetPosition, float speed)
        {
            // Uses the same stagger gate as a directional evade, but moves toward a fixed position
            // at the given speed.
            return CanStartEvadeState() && Owner.StartLocomotionStateEvadeToPositionWithSpeed(targetPosition, speed);
        }

        /// <summary>
        /// Empty hooks that states which take a direction, a target or custom values override; in
        /// this base the values are discarded.
        /// </summary>
        public virtual void SetDirectionVector(Vector3 _gameMoveVector)
        {

        }

        public virtual void SetTargetPositionAndSpeed(Vector3 targetPosition, float speed)
        {

        }

        public virtual void SetCustomParameters(float _parameter1, float _parameter2 = 0, float _parameter3 = 0, float _parameter4 = 0, float _parameter5 = 0)
        {

        }

        // attack

        public virtual bool CanBeginBuferedAttack(int _attackId, float _attackAngle, bool IgnoreStaggers = false)
        {
            // Passing IgnoreStaggers skips both the attack stagger and the per-attack cooldown
            // check, so the attack is always allowed; the angle is not examined here.
            if (!IgnoreStaggers)
            {
                if (Owner.IsStaggerAttack() || Owner.IsActiveAttackCooldown(_attackId))
                {
                    return false;
                }
            }

            return true;
        }

        public virtual bool BeginBuferedAttack(int _attackId, float _attackAngle, bool IgnoreStaggers, bool continuedAttack)
        {
            // Starts the fight state directly without calling CanBeginBuferedAttack, so callers
            // are expected to check that first.
            return Owner.StartLocomotionStateFight(_attackId, _attackAngle, IgnoreStaggers, continuedAttack);
        }

        public virtual void StartAttack(int _attackId, float _attackAngle, bool continuedAttack)
        {

        }

        // Knockdown

        public virtual bool CanStartKnockdown()
        {
            // Knockdown becomes possible once stamina drops to zero or below; any positive stamina
            // blocks it.
            return Owner.Stamina <= 0 ;
        }

        public virtual bool IsKnockdownStarted()
        {
            return false;
        }

        public virtual bool StartKnockdown(bool Coop = false)
        {
            // The flag is stored before Coop is rewritten, so IsKnockdownCoop keeps the caller's
            // request.
            IsKnockdownCoop = Coop;

            // A coop knockdown only stays coop when the current state reports being airborne;
            // because the base Air returns false, the base class always clears it.
            if (Coop && !Air())
            {
                Coop = false;
            }

            // Knockdown with pose
            if ((IsKnockdownStarted() && !Coop))
            {
                // Keeps only the vertical velocity so the pose knockdown starts without horizontal
                // drift; for example a velocity of (4, -2, 1) becomes (0, -2, 0).
                Owner.SetRigidBodyVelocity(Vector3.up * Owner.RigBody.velocity.y);
                // A negative direction maps to the front variants and a positive one to the back
                // variants; within each, the twirl variant is tried first and the upright variant
                // is the fallback when twirl is off or fails to start.
                if (!Owner.KnockdownPositiveDir)
                {
                    if (Owner.KnockdownTwirl)
                    {
                        if (Owner.StartLocomotionStateKnockdownTwirlFront()) 
                        {
                            return true;
                        }
                    }
                    if (Owner.StartLocomotionStateKnockdownUpFront())
                    {
                        return true;
                    }
                }
                else
                {
                    if (Owner.KnockdownTwirl)
                    {
                        if (Owner.StartLocomotionStateKnockdownTwirlBack())
                        {
                            return true;
                        }
                    }
                    if (Owner.StartLocomotionStateKnockdownUpBack())
                    {
                        return true;
                    }
                }
            }
            // Knockdown standard
            else
            {
                // A launch tries the launch variants first, using the same direction mapping; if
                // none of them starts, control falls through to the non-launch variants below
                // instead of giving up.
                if (Owner.KnockdownLaunch)
                {
                    if (Owner.KnockdownPositiveDir)
                    {
                        if (Owner.KnockdownTwirl)
                        {
                            if (Owner.StartLocomotionStateKnockdownTwirlLaunchBack())
                            {
                                return true;
                            }
                        }
                        if (Owner.StartLocomotionStateKnockdownUpLaunchBack())
                        {
                            return true;
                        }
                    }
                    else
                    {
                        if (Owner.KnockdownTwirl)
                        {
                            if (Owner.StartLocomotionStateKnockdownTwirlLaunchFront())
                            {
                                return true;
                            }
                        }
                        if (Owner.StartLocomotionStateKnockdownUpLaunchFront())
                        {
                            return true;
                        }
                    }
                }

                if (!Owner.KnockdownPositiveDir)
                {
                    if (Owner.KnockdownTwirl)
                    {
                        if (Owner.StartLocomotionStateKnockdownTwirlFront())
                        {
                            return true;
                        }
                    }
                    if (Owner.StartLocomotionStateKnockdownUpFront())
                    {
                        return true;
                    }
                }
                else
                {
                    if (Owner.KnockdownTwirl)
                    {
                        if (Owner.StartLocomotionStateKnockdownTwirlBack())
                        {
                            return true;
                        }
                    }
                    if (Owner.StartLocomotionStateKnockdownUpBack())
                    {
                        return true;
                    }
                }
            }

            // Reached only when every candidate state refused to start, telling the caller no
            // knockdown began.
            return false;
        }

        // Hit

        public virtual bool CanStartHit(WeaponHitbox LastDamageHitbox)
        {
            // A hitbox with no owner can never hit, and the null check also guards the owner calls
            // below.
            if (LastDamageHitbox.Owner == null)
            {
                return false;
            }

            // A character is never hit by its own weapon.
            if (Owner == LastDamageHitbox.Owner)
            {
                return false;
            }

            // The attacker gets a veto through CanBeHitByWeaponHitbox before this character's own
            // checks run.
            if (!LastDamageHitbox.Owner.CanBeHitByWeaponHitbox(Owner, LastDamageHitbox))
            {
                return false;
            }

            // Even a valid hit is refused while the owner ignores hits or is no longer alive.
            return !Owner.IgnoreTakeHit && Owner.IsAlive();
        }

        public virtual bool CanParryHit(WeaponHitbox LastDamageHitbox)
        {
            // Despite the local names, these are the parry window bounds measured in attack time;
            // an empty or inverted window, where open is not less than close, makes the hit
            // unparryable.
            float hitDamage = LastDamageHitbox.ParryWindow_Open;
            float hitDamageBlock = LastDamageHitbox.ParryWindow_Close;
            if (hitDamage >= hitDamageBlock)
            {
                return false;
            }

            float parryControlTime = Owner.lastParryControlTime;
            // A non-positive parry control time makes parrying impossible.
            if (parryControlTime <= 0)
            {
                return false;
            }

            float hitTime = LastDamageHitbox.Owner.GetAttackTimerFromAttackStart();
            hitTime -= LastDamageHitbox.HitTime;
            float gameTime = Owner.GetGameTime();
            // The timer is the attack's progress relative to the hit moment, shifted back by how
            // long ago parry control began. Example: open 0.1, close 0.3, attack timer 0.6,
            // HitTime 0.2, game time 5.2, control time 5.0 gives 0.4 - 0.2 = 0.2, inside the
            // window, so the parry succeeds.
            float timer = hitTime - (gameTime - parryControlTime);
            return timer >= hitDamage && timer <= hitDamageBlock;
        }

        public virtual bool CheckHit(WeaponHitbox LastDamageHitbox, int checkNumber)
        {
            // Each checkNumber selects one independent stage of hit resolution; the caller decides
            // the order and reads the bool per stage, and any unknown number returns false.
            switch (checkNumber)
            {
                // WasHited
                case 0:
                    // Only a hitbox that has not already hit this object and passes CanStartHit is
                    // recorded, and the stage then returns whatever AddToHitted reports; every
                    // other case, including a null Owner or a repeat hit, returns true.
                    if (Owner != null && !LastDamageHitbox.WasHited(Owner.gameObject))
                    {
                        if (CanStartHit(LastDamageHitbox))
                        {
                            return Owner.AddToHitted(LastDamageHitbox);
                        }
                    }
                    return true;

                // HitboxOverides
                case 1:
                    // When both the hitbox and its owner exist, the overrides and hit direction
                    // are applied and the break leads to the false at the end of the method; a
                    // missing hitbox or owner returns true without changes.
                    if (LastDamageHitbox != null && LastDamageHitbox.Owner != null)
                    {
                        Owner.HitboxOverides(LastDamageHitbox);
                        Owner.UpdateHitDirection(LastDamageHitbox);
                        break;
                    }
                    return true;

                // ParryWindow
                case 2:
                    // ForceParryFinisher
                    if (CanStartForceParryFinisherStagger() && LastDamageHitbox.BuffAttackHasBoolParameter(BuffElement.PARAMETER_BOOL_FORCE_PARRY_STATE_ON_HIT))
                    {
                        SynchronizeStartForceParryFinisherStagger(LastDamageHitbox);
                        LastDamageHitbox.ShowFxHit(Owner.gameObject);
                        return true;
                    }

                    if (CanParryHit(LastDamageHitbox))
                    {
                        // Within a successful parry the finisher is preferred; both this state and
                        // the attacker must agree, and the owner must have finishers at all.
                        if (Owner.HasParryFinishers() && CanStartParryFinisher() && LastDamageHitbox.Owner.CanStartParryFinisherStagger(Owner))
                        {
                            Owner.StartParryFinisherHitFx(LastDamageHitbox);

                            // The finisher is applied locally first and then sent through the
                            // network character when the owner is networked, so the two sides get
                            // the same outcome.
                            SynchronizeStartParryFinisher(LastDamageHitbox);

                            if (Owner.IsNetworkGameCharacter())
                            {
                                Owner.networkGameCharacter.NetworkGameCharacterStartParryFinisher(LastDamageHitbox);
                            }

                            LastDamageHitbox.ShowFxHit(Owner.gameObject);
                            return true;
                        }

                        // The standard parry is only the fallback when the finisher did not start;
                        // if neither starts, the stage returns false even though the timing
                        // matched.
                        if (CanStartParryStandard() && LastDamageHitbox.Owner.CanStartParryStandardStagger(Owner))
                        {
                            Owner.StartParryStandardHitFx(LastDamageHitbox);

                            SynchronizeStartParryStandard(LastDamageHitbox);

                            if (Owner.IsNetworkGameCharacter())
                            {
                                Owner.networkGameCharacter.NetworkGameCharacterStartParryStandard(LastDamageHitbox);
                            }

                            LastDamageHitbox.ShowFxHit(Owner.gameObject);
                            return true;
                        }
                    }

                    return false;

                // Guard
                case 3:

                    if (Owner.CanGuardHit(LastDamageHitbox))
                    {
                        // The guard damage computed here is reused for the stamina cost, the
                        // attacker's event and the network message, so all of them see the same
                        // amount.
                        float hitDamage2 = Owner.AddGuardDamage(LastDamageHitbox);
                        Owner.RemoveGuardStamina(hitDamage2);

                        // Depleted guard stamina turns the block into a guard break; otherwise a
                        // guard hit state starts with a forced push direction and hit effects.
                        if (!Owner.IsGuardStamina())
                        {
                            Owner.ShowGuardBreakFx(LastDamageHitbox, false);

                            Owner.StartGuardBreakState();

                            Owner.ActionGuardBlock(LastDamageHitbox, LastDamageHitbox.Owner, hitDamage2);
                        }
                        else
                        {
                            Owner.SetForcePositiove(LastDamageHitbox);

                            Owner.StartGuardHitState();

                            Owner.ActionGuardBlock(LastDamageHitbox, LastDamageHitbox.Owner, hitDamage2);

                            Owner.StartGuardHitFx(LastDamageHitbox);
                        }

                        // The attacker is notified and the hit effect is shown in both the break
                        // and the hold cases.
                        LastDamageHitbox.Owner.EventGuardHitTarget(Owner, hitDamage2);

                        LastDamageHitbox.ShowFxHit(Owner.gameObject);

                        if (Owner.IsNetworkGameCharacter())
                        {
                            // Guard stamina is read after the deduction, so the remote side learns
                            // whether this block broke the guard.
                            Owner.networkGameCharacter.NetworkGameCharacterStartGuard(LastDamageHitbox, hitDamage2, Owner.IsGuardStamina(), Owner.ForcePositive, Owner.KnockdownPositiveDir);
                        }
                        return true;
                    }

                    return false;

                // Hit
                case 4:
                    {
                        // Recording starts before damage is applied, using the direction set in
                        // earlier stages.
                        Owner.StartRecordingHit(Owner.GetHitDirection());

                        float hitDamage = Owner.AddDamage(LastDamageHitbox);
                        // The stagger, force, blood, hit state and stopframe steps run only when
                        // AddDamage reports positive damage; a zero-damage hit still shows its hit
                        // effect below and returns true.
                        if (hitDamage > 0)
                        {
                            // A hit that ignores guard and lands while the state is guarding shows
                            // the guard-break effect, but no guard stamina is touched.
                            if (Guard() && LastDamageHitbox.IgnoreGuard)
                            {
                                Owner.ShowGuardBreakFx(LastDamageHitbox, false);
                            }

                            // Airborne targets lose stamina by the hitbox's air knockdown value
                            // and grounded ones by its normal knockdown value.
                            Owner.RemoveStamina(LastDamageHitbox, (Owner.Air() ? LastDamageHitbox.KnockDownAir : LastDamageHitbox.KnockDown));
                            Owner.SetForcePositiove(LastDamageHitbox);

                            Owner.SetDamageForce(LastDamageHitbox, hitDamage);

                            Owner.ShowHitFxBlood(LastDamageHitbox);

                            Owner.SetHitStagger(LastDamageHitbox);

                            Owner.StartHitState(LastDamageHitbox);  // Dont remove, By remove it should be called from network side

                            Owner.SetHitStopframe(LastDamageHitbox);

                            Owner.RecordStartFsmStateStagger();

                            Owner.StopRecordingHit(LastDamageHitbox.Owner);
                        }

                        LastDamageHitbox.ShowFxHit(Owner.gameObject);
                        return true;
                    }

                default:
                    return false;
            }

            // Reached only through the break in the hitbox override stage.
            return false;
        }

        public virtual bool CanInterruptOnHit()
        {
            return false;
        }

        public virtual bool InterruptOnHit()
        {
            return false;
        }

        public virtual bool CanStartHitAnimation()
        {
            return Owner.CanStartHitAnimation();
        }

        public virtual void CheckHealth()
        {

        }

        // TriggerEnter

        public override void DoTriggerEnter(Collider other)
        {
            // Only colliders tagged HitCollider are considered; every other trigger contact is
            // ignored.
            if (other.gameObject.CompareTag("HitCollider"))
            {
                if (!Owner.IsBodyColliderEnabled())
                {  // Also on server
                    return;
                }

                // Objects with the tag but no WeaponHitbox component are skipped, so registration
                // always receives a real hitbox.
                WeaponHitbox weaponHitbox = other.gameObject.GetComponent<WeaponHitbox>();

                if (!weaponHitbox)
                {
                    return;
                }

                // Contacts are only registered here; resolving them into hits happens later
                // through CheckHit.
                WeaponHitboxOwnerHitSystem.Register(Owner, weaponHitbox);
            }
        }

        // Update

        public virtual void UpdateStandardParameters(float time)
        {
            // Subclasses call this from their update so stopframe, stagger, stamina and collider
            // progress advance with the same frame time.
            Owner.UpdateStopframe(time);

            Owner.UpdateStagger(time);

            Owner.UpdateStamina(time);

            Owner.UpdateCharacterColliderProgress(time);
        }

        // Physics Update

        public virtual void FixedUpdateStandardParameters(float time)
        {
            Owner.UpdateAnticipation(time);
        }

        // stamina

        public virtual bool CanAddStamina()
        {
            // Stamina refills only when the owner is neither staggered nor under a physics force.
            return !Owner.IsStagger() && !Owner.IsPhysicsForce();
        }

        public virtual bool CanAddGuardStamina()
        {
            return Owner.CanAddGuardStamina();
        }

        // move

        public virtual float GetActiveGameMoveValue(Vector3 _gameMoveVector, float _gameMoveValue)
        {
            if (!CanChangeFacingDuringMove())
            {
                // When facing is locked and the input points away from the facing, the move value
                // is forced negative with a magnitude between MaxBackSpeed and 1. Example with
                // MaxBackSpeed 0.5: input -0.8 stays -0.8, input -0.3 becomes -0.5, input 0.4
                // becomes -0.5.
                if (GameCharacter.IsVectorFacingLeft(_gameMoveVector) != Owner.IsFacingLeft())
                {
                    _gameMoveValue = -Mathf.Clamp(-_gameMoveValue, Owner.MaxBackSpeed, 1);
                    return _gameMoveValue;
                }
            }
            return _gameMoveValue;
        }

        public virtual float GetMovementSpeedValue(Vector3 _gameMoveVector, float _gameMoveValue)
        {
            if (!CanChangeFacingDuringMove())
            {
                if (GameCharacter.IsVectorFacingLeft(_gameMoveVector) != Owner.IsFacingLeft())
                {
                    // Moving against a locked facing uses the walk-back speed curve; all other
                    // moves use the normal walk curve.
                    return Owner.WalkBackMovement.Speed(_gameMoveValue);
                }
            }
            return Owner.WalkMovement.Speed(_gameMoveValue);
        }

        public virtual float GetMovementSpeedValueMax()
        {
            return Owner.WalkMovement.SpeedMax();
        }

        public virtual bool CanChangeFacingDuringMove()
        {
            // Facing may change while moving unless the owner has its move direction locked.
            return !Owner.MoveDirectionLocked;
        }

        // Guard

        public virtual bool Guard()
        {
            return false;
        }

        public virtual bool CanParry()
        {
            return true;
        }

        public virtual bool ParryControl(bool on)
        {
            // Always forwards the parry control change with this state's CanParry answer and then
            // returns false, whatever the owner did with it.
            Owner.UpdateParryControlTime(on, CanParry());
            return false;
        }

        public virtual bool GuardHold(bool on)
        {
            return false;
        }

        public virtual float GetActiveWalkSpeedMax()
        {
            return Owner.WalkMovement.SpeedMax();
        }

        public virtual float GetActiveWalkSpeedMinPercent()
        {
            return Owner.WalkMovement.SpeedMinPrecent();
        }

        // Knockdown

        public virtual bool Knockdown()
        {
            return false;
        }

        public virtual bool KnockdownBack()
        {
            return false;
        }

        public virtual bool KnockdownGetUp()
        {
            return false;
        }

        public virtual bool CanStartGuardBreak()
        {
            return true;
        }

        public virtual bool StartGuardBreak()
        {
            return Owner.StartLocomotionStateGuardBreak();
        }

        public virtual void SynchronizeStartGuardState(LocomotionStateWalk.GuardState _guardState)
        {

        }

        public virtual bool Fight()
        {
            return false;
        }

        // Experimental

        public virtual bool UpdateWalkSpeedAnimation(float _walkLerp, float _updatePhysicsTime)
        {
            return false;
        }

        //
        // stagger
        //

        public virtual bool CanStartParryStandard()
        {
            return false;
        }

        public virtual bool StartParryStandard()
        {
            return Owner.StartLocomotionStateParryStandard();
        }

        public virtual void SynchronizeStartParryStandard(WeaponHitbox LastDamageHitbox)
        {
            // The defender enters its parry state, then the attacker is staggered, then the
            // defender turns to face the attacker and the parry action is fired with the facing
            // result.
            StartParryStandard();

            LastDamageHitbox.Owner.StartParryStandardStagger(Owner);

            bool forceFaceTarget = Owner.FaceTarget(LastDamageHitbox.Owner);
            
            Owner.ActionParryStandard(LastDamageHitbox.Owner, forceFaceTarget);
        }

        // parryFinisher

        public virtual bool CanStartParryFinisher()
        {
            return false;
        }

        public virtual bool StartParryFinisher()
        {
            return Owner.StartLocomotionStateParryFinisher();
        }

        public virtual void SynchronizeStartParryFinisher(WeaponHitbox LastDamageHitbox)
        {
            // Same order as the standard parry: defender state, attacker finisher stagger, facing,
            // then the action.
            StartParryFinisher();

            LastDamageHitbox.Owner.StartParryFinisherStagger(Owner);

            bool forceFaceTarget = Owner.FaceTarget(LastDamageHitbox.Owner);
            
            Owner.ActionParryFinisher(LastDamageHitbox.Owner, forceFaceTarget);
        }

        public virtual void SynchronizeStartForceParryFinisherStagger(WeaponHitbox LastDamageHitbox)
        {
            // Unlike the other synchronize methods, this staggers the owner itself, since the
            // forced finisher is placed on the character being hit.
            Owner.StartParryFinisherStagger(LastDamageHitbox.Owner);
        }

        // heavyAttack

        public virtual bool CanStartHeavyAttack()
        {
            return false;
        }

        public virtual bool StartHeavyAttack()
        {
            return Owner.StartLocomotionStateHeavyAttack();
        }

        // parryFinisher

        public virtual int ParryFinisher()
        {
            return 0;
        }

        // standard parry

        public virtual bool CanStartParryStandardStagger()
        {
            return false;
        }

        public virtual bool StartParryStandardStagger(IWeaponHitboxOwner DamageDealer)
        {
            return Owner.StartLocomotionStateParryStandardStagger();
        }

        // parry finisher

        public virtual bool CanStartParryFinisherStagger()
        {
            return false;
        }

        // parry finisher force

        public virtual bool CanStartForceParryFinisherStagger()
        {
            return false;
        }

        public virtual bool StartParryFinisherStagger(IWeaponHitboxOwner DamageDealer)
        {
            return Owner.StartLocomotionStateParryFinisherStagger();
        }

        // External Action

        public virtual bool CanStartExternalAction(IExternalAction externalAction)
        {
            return true;
        }

        /// <summary>
        /// Move input is cleared after every late update, so it has to be supplied again each frame
        /// to keep the character moving.
        /// </summary>
        public override void OnLateUpdate(float time)
        {
            Owner.ResetMoveInput();
        }

        // IMGUI

        public float GetGUITextWidth(string text)
        {
            // The skin is copied once and cached, so later calls reuse the same copy.
            if (nodeSkin == null)
            {
                nodeSkin = GameObject.Instantiate(GUI.skin);
            }

            float minTextWidth;
            float textWidth;
            // Only the maximum label width is returned; the minimum width is computed and
            // discarded.
            nodeSkin.label.CalcMinMaxWidth(new GUIContent(text), out minTextWidth, out textWidth);

            return textWidth;
        }

        public virtual void OnGUI()
        {

        }

        // Idle wait (aka ready stance)

        public virtual bool IsIdleWait()
        {
            return false;
        }

        public virtual bool CanStartIdleWait()
        {
            return false;
        }

        public virtual bool StartIdleWait(float crossfadeDuration)
        {
            return false;
        }

        public virtual bool CanStopIdleWait()
        {
            return false;
        }

        public virtual bool StopIdleWait(float crossfadeDuration)
        {
            return false;
        }

        // Idle turn

        public virtual bool IsIdleTurn()
        {
            return false;
        }

        public virtual bool CanStartIdleTurn()
        {
            return false;
        }

        public virtual bool StartIdleTurn(float crossfadeDuration, bool clockwise)
        {
            return false;
        }

        public virtual bool CanStopIdleTurn()
        {
            return false;
        }

        public virtual bool StopIdleTurn(float crossfadeDuration)
        {
            return false;
        }

        public virtual void SynchronizeSkinCutPiece(SkinCut_Piece skinCut_Piece, bool isGrounded, bool positive)
        {
            // By default each cut piece takes its default synchronized state with the given
            // grounding and direction.
            skinCut_Piece.SynchronizeStateDefault(isGrounded, positive);
        }

        public virtual bool CanShowWeaponAnimation()
        {
            return true;
        }

        public virtual float GetAttackBufferTime(float attackBufferTime)
        {
            // The attack buffer time passes through unchanged unless a subclass adjusts it.
            return attackBufferTime;
        }

        public virtual bool CanSynchronizePosition()
        {
            return true;
        }

        public virtual bool CanFixSynchronizePosition()
        {
            return true;
        }

        public virtual void SynchronizeInterruptState()
        {

        }

        // Experimental: Speed shows

        public virtual bool IsWalkIdle()
        {
            return false;
        }

        // Experimental: Speed shows

        public virtual bool IsWalkRunningStop()
        {
            return false;
        }
    }
}
