/*
 * Builds the character's locomotion, action and weapon state objects and switches between them.
 * Each Init method creates one state object and sets its Owner to this character. Each Start
 * method hands that object to StartLocomotionState, StartActionState or StartWeaponState and, on
 * success, passes extra values into the newly active state, such as a walk type, fall type, evade
 * direction or attack id. Walk, jump, evade, fight and heavy attack have Synchronize variants that
 * start the same state without sending anything, and most of them first call
 * SynchronizeInterruptState on the current state. The remaining methods raise per-character and
 * static event delegates for evade, parry, guard block and collect.
 */
using System;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.UI;
using SolvaVo.Networking;
namespace SolvaVo.FreeBlades
{
    public partial class GameCharacter : MonoBehaviour, ITargetable, IWeaponHitboxOwner, IWeaponHitTarget, IFactionMember, IBuffTarget, INetworkChildBehaviour, IInitializer, IHudOffset, IInitializedFaction, IHpOwnerListener, IHPOwnerScore, IHpOwner, ExternalActionUser, ITalkTarget, ICollectableSpawner
    {
        public void InitLocomotionStateWalk(bool _isRunStopAvailable, bool _isGuardAvailable, bool _isIdleWaitAvailable, bool _isIdleTurnAvailable)
        {
            // Overwrites locomotionStateWalk with a plain walk state, passing the four flags
            // straight to the constructor. If a custom walk is installed,
            // locomotionStateWalkCustom keeps whatever it held before, so a later
            // RemoveLocomotionStateWalkCustom swaps that saved state back in over this new one.
            locomotionStateWalk = new LocomotionStateWalk(_isRunStopAvailable, _isGuardAvailable, _isIdleWaitAvailable, _isIdleTurnAvailable);
            locomotionStateWalk.Owner = this;
        }

        public void InitLocomotionStateWalkFlight(bool _isRunStopAvailable, bool _isGuardAvailable, bool _isIdleWaitAvailable, bool _isIdleTurnAvailable)
        {
            // Writes the same locomotionStateWalk field as the plain and spinning variants, so the
            // character holds only one walk variant at a time and the last Init call wins.
            locomotionStateWalk = new LocomotionStateWalkFlight(_isRunStopAvailable, _isGuardAvailable, _isIdleWaitAvailable, _isIdleTurnAvailable);
            locomotionStateWalk.Owner = this;
        }

        public void InitLocomotionStateWalkSpinning(bool _isRunStopAvailable, bool _isGuardAvailable, bool _isIdleWaitAvailable, bool _isIdleTurnAvailable)
        {
            // Same field again: choosing spinning replaces any plain or flight walk built earlier.
            locomotionStateWalk = new LocomotionStateWalkSpinning(_isRunStopAvailable, _isGuardAvailable, _isIdleWaitAvailable, _isIdleTurnAvailable);
            locomotionStateWalk.Owner = this;
        }

        /// <summary>
        /// locomotionStateWalkCustom holds the walk state that was displaced when a custom one was
        /// added, not the custom state itself. Removing swaps that saved state back into
        /// locomotionStateWalk. Returns true when a swap happened and false when nothing was saved.
        /// </summary>
        public bool RemoveLocomotionStateWalkCustom()
        {
            if (locomotionStateWalkCustom != null)
            {
                // When walk is the active state, the character is first moved to None so the
                // outgoing custom state is left before the field changes. The restored state is
                // then started with walk type 0, so the character stays in walk across the swap.
                // Otherwise only the reference changes, and the next StartLocomotionStateWalk
                // picks up the restored state.
                if (locomotionState == locomotionStateWalk)
                {

                    StartLocomotionStateNone();

                    locomotionStateWalk = locomotionStateWalkCustom;
                    locomotionStateWalkCustom = null;

                    // The result of this restart is not checked; the field swap has already
                    // happened either way.
                    StartLocomotionStateWalk(0);
                }
                else
                {
                    locomotionStateWalk = locomotionStateWalkCustom;
                    locomotionStateWalkCustom = null;
                }
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Calling RemoveLocomotionStateWalkCustom first keeps custom walks from stacking, so the
        /// saved slot always holds the walk that was in place before any custom one. Example:
        /// standard walk W, add A gives walk A and saved W; then add B restores W, and walk becomes
        /// B with W saved again, not A.
        /// </summary>
        public void AddLocomotionStateWalkCustom(GameCharacterLocomotionState _locomotionStateWalkCustom)
        {
            RemoveLocomotionStateWalkCustom();
            // If walk was active, the restore above has just restarted the standard walk, which is
            // again locomotionStateWalk. This branch then leaves it through None and starts the
            // new custom state with walk type 0.
            if (locomotionState == locomotionStateWalk)
            {

                StartLocomotionStateNone();

                locomotionStateWalkCustom = locomotionStateWalk;
                locomotionStateWalk = _locomotionStateWalkCustom;

                StartLocomotionStateWalk(0);
            }
            else
            {
                locomotionStateWalkCustom = locomotionStateWalk;
                locomotionStateWalk = _locomotionStateWalkCustom;
            }
        }

        /// <summary>
        /// The walk type is pushed into the state only after StartLocomotionState reports success,
        /// and the other four custom parameters are zero. Unlike jump or evade, no network message
        /// is sent from this method.
        /// </summary>
        public bool StartLocomotionStateWalk(int _startWalkType)
        {
            if (StartLocomotionState(locomotionStateWalk))
            {
                locomotionStateWalk.SetCustomParameters(_startWalkType, 0, 0, 0, 0);

                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Does nothing when walk is already active, so a repeated message does not restart the
        /// walk. locomotionState is dereferenced without a null check, so some state must have been
        /// started before this is called.
        /// </summary>
        public void SynchronizeStartLocomotionStateWalk(int _startWalkType)
        {
            if (locomotionState != locomotionStateWalk)
            {
                locomotionState.SynchronizeInterruptState();

                // The result of StartLocomotionState is not checked here, and the walk type is set
                // on the walk state in either case.
                StartLocomotionState(locomotionStateWalk);
                locomotionStateWalk.SetCustomParameters(_startWalkType, 0, 0, 0, 0);
            }
        }

        /// <summary>
        /// The guard state is forwarded only while walk is active; in any other state the value is
        /// dropped.
        /// </summary>
        public void SynchronizeStartGuardState(LocomotionStateWalk.GuardState _guardState)
        {
            if (locomotionState == locomotionStateWalk)
            {
                locomotionStateWalk.SynchronizeStartGuardState(_guardState);
            }
        }

        public bool IsLocomotionStateIdle()
        {
            // Null-safe: returns false before any locomotion state has been started, otherwise
            // asks the active state.
            return locomotionState != null && locomotionState.IsWalkIdle();
        }

        public bool IsLocomotionStateRunningStop()
        {
            return locomotionState != null && locomotionState.IsWalkRunningStop();
        }

        public bool IsLocomotionStateWalk()
        {
            // Compares references, so after AddLocomotionStateWalkCustom this reports the custom
            // state, which now sits in locomotionStateWalk.
            return locomotionState != null && locomotionState == locomotionStateWalk;
        }

        public bool IsLocomotionStateNone()
        {
            // Unlike the other checks, a null state counts as None, so this returns true before
            // the first state is started.
            return locomotionState == null || locomotionState == locomotionStateNone;
        }

        public static bool CanPlayIdleWaitAnimation(GameCharacter _gameCharacter)
        {
            // Both conditions must hold: the active state reports walk idle, and one of the two
            // animations checked by IsIdleAnimationPlaying is running.
            return _gameCharacter.IsLocomotionStateIdle() && _gameCharacter.IsIdleAnimationPlaying();
        }

        public bool IsIdleAnimationPlaying()
        {
            // True while either the walk animation or the idle-wait start animation is playing,
            // identified by their animator hashes.
            return IsAnimationPlaying(ANIMATION_WALK_HASH) || IsAnimationPlaying(ANIMATION_IDLE_WAIT_START_HASH);
        }

        public bool IsIdleWait()
        {
            return locomotionState != null && locomotionState.IsIdleWait();
        }

        public bool CanStartIdleWait()
        {
            return locomotionState != null && locomotionState.CanStartIdleWait();
        }

        public bool StartIdleWait(float CrossfadeDuration)
        {
            // Short-circuit evaluation means the state's StartIdleWait runs only when
            // CanStartIdleWait is true, which also covers a null state.
            return CanStartIdleWait() && locomotionState.StartIdleWait(CrossfadeDuration);
        }

        public bool CanStopIdleWait()
        {
            // Has no null check, unlike CanStartIdleWait, so it needs a started locomotion state.
            // StopIdleWait relies on this method and has the same requirement.
            return locomotionState.CanStopIdleWait();
        }

        public bool StopIdleWait(float CrossfadeDuration)
        {
            return CanStopIdleWait() && locomotionState.StopIdleWait(CrossfadeDuration); ;
        }


        public bool IsIdleTurn()
        {
            // Null-safe: false when no state is active.
            return locomotionState != null && locomotionState.IsIdleTurn();
        }

        public bool CanStartIdleTurn()
        {
            return locomotionState != null && locomotionState.CanStartIdleTurn();
        }
        /// <summary>
        /// Returns the direction saved by the most recent StartIdleTurn call, even if that turn did
        /// not start.
        /// </summary>
        public bool GetStartIdleTurnClockwise()
        {
            return startIdleTurnClockwise;
        }

        public bool GetIsTurnActive()
        {
            // True when the active and target rotation angles differ by more than 90 degrees.
            // Example: active 10 and target 120 differ by 110, which counts as a turn; active 10
            // and target 95 differ by 85, which does not. The difference is not wrapped, so 350
            // and 10 give 340 and also count.
            return Mathf.Abs(ActiveGameTransformRotationAngle - TargetGameTransformRotationAngle) > 90f; ;
        }
        public bool StartIdleTurn(float CrossfadeDuration, bool clockwise)
        {
            // The direction is stored before the check, so GetStartIdleTurnClockwise reflects the
            // request whether or not the turn starts.
            startIdleTurnClockwise = clockwise;
            return CanStartIdleTurn() && locomotionState.StartIdleTurn(CrossfadeDuration, clockwise);
        }

        public bool CanStopIdleTurn()
        {
            // No null check here either, so a started locomotion state is required.
            return locomotionState.CanStopIdleTurn();
        }

        public bool StopIdleTurn(float CrossfadeDuration)
        {
            // The state's StopIdleTurn runs only when CanStopIdleTurn is true.
            return CanStopIdleTurn() && locomotionState.StopIdleTurn(CrossfadeDuration);
        }




        // Jump
        public void InitLocomotionStateJump()
        {
            locomotionStateJump = new LocomotionStateJump();
            locomotionStateJump.Owner = this;
        }

        /// <summary>
        /// The network message is sent only after the local start succeeds, so a refused jump sends
        /// nothing.
        /// </summary>
        public bool StartLocomotionStateJump()
        {
            if (StartLocomotionState(locomotionStateJump))
            {
                if (IsNetworkGameCharacter())
                {
                    networkGameCharacter.NetworkStartLocomotionStateJump();
                }
                return true;
            }
            else
            {
                return false;
            }
        }

        public void SynchronizeStartLocomotionStateJump()
        {
            // Does nothing if the character is already jumping. Otherwise the current state is
            // interrupted before jump starts; locomotionState must not be null.
            if (locomotionState != locomotionStateJump)
            {
                locomotionState.SynchronizeInterruptState();

                StartLocomotionState(locomotionStateJump);
            }
        }

        // Fly Up
        public void InitLocomotionStateFlyUp()
        {
            locomotionStateFlyUp = new LocomotionStateFlyUp();
            locomotionStateFlyUp.Owner = this;
        }

        public bool StartLocomotionStateFlyUp()
        {
            // Returns the StartLocomotionState result unchanged; no network message is sent from
            // this method.
            if (StartLocomotionState(locomotionStateFlyUp))
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        public void SynchronizeStartLocomotionStateFlyUp()
        {
            // Same sync pattern as jump: interrupt the current state, then start fly-up unless it
            // is already active.
            if (locomotionState != locomotionStateFlyUp)
            {
                locomotionState.SynchronizeInterruptState();

                StartLocomotionState(locomotionStateFlyUp);
            }
        }

        // Fall
        public void InitLocomotionStateFall()
        {
            locomotionStateFall = new LocomotionStateFall();
            locomotionStateFall.Owner = this;
        }

        public bool StartLocomotionStateFall(int _fallType)
        {
            // The fall type is set after a successful start, with the other four parameters zero.
            if (StartLocomotionState(locomotionStateFall))
            {
                locomotionStateFall.SetCustomParameters(_fallType, 0, 0, 0, 0);
                return true;
            }
            else
            {
                return false;
            }
        }

        public void SynchronizeStartLocomotionStateFall(int _fallType)
        {
            if (locomotionState != locomotionStateFall)
            {
                locomotionState.SynchronizeInterruptState();

                // Here the fall type is set before StartLocomotionState, the reverse of
                // StartLocomotionStateFall, so the fall state already holds the type when it
                // starts. It is set even if the start then fails.
                locomotionStateFall.SetCustomParameters(_fallType, 0, 0, 0, 0);

                StartLocomotionState(locomotionStateFall);
            }
        }

        // Ghost Jump
        public void InitLocomotionStateGhostJump()
        {
            locomotionStateGhostJump = new LocomotionStateGhostJump();
            locomotionStateGhostJump.Owner = this;
        }

        public bool StartLocomotionStateGhostJump()
        {
            if (StartLocomotionState(locomotionStateGhostJump))
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        public void SynchronizeStartLocomotionStateGhostJump()
        {
            if (locomotionState != locomotionStateGhostJump)
            {
                // Same sync pattern: skipped when ghost jump is already active, otherwise the
                // current state is interrupted first.
                locomotionState.SynchronizeInterruptState();

                StartLocomotionState(locomotionStateGhostJump);
            }
        }

        // Land
        public void InitLocomotionStateLand()
        {
            locomotionStateLand = new LocomotionStateLand();
            locomotionStateLand.Owner = this;
        }

        public bool StartLocomotionStateLand()
        {
            return StartLocomotionState(locomotionStateLand);
        }

        public void SynchronizeStartLocomotionStateLand()
        {
            // Unlike the jump, fall and evade sync methods, this one does not call
            // SynchronizeInterruptState before starting land.
            if (locomotionState != locomotionStateLand)
            {
                StartLocomotionState(locomotionStateLand);
            }
        }

        // Air recovery
        public void InitLocomotionStateAirRecovery()
        {
            locomotionStateAirRecovery = new LocomotionStateAirRecovery();
            locomotionStateAirRecovery.Owner = this;
        }
        public bool StartLocomotionStateAirRecovery()
        {
            return StartLocomotionState(locomotionStateAirRecovery);
        }

        public void SynchronizeStartLocomotionStateAirRecovery()
        {
            // Like land, air recovery is started from a sync without interrupting the current
            // state first.
            if (locomotionState != locomotionStateAirRecovery)
            {
                StartLocomotionState(locomotionStateAirRecovery);
            }
        }

        // None
        public void InitLocomotionStateNone()
        {
            locomotionStateNone = new LocomotionStateNone();
            locomotionStateNone.Owner = this;
        }
        public bool StartLocomotionStateNone()
        {
            // The walk-custom swap methods above use this state to leave walk before changing
            // which object locomotionStateWalk refers to.
            return StartLocomotionState(locomotionStateNone);
        }

        // Evade
        public virtual void InitLocomotionStateEvade()
        {
            // The base version always passes true to the evade constructor; because the method is
            // virtual, a subclass can build the evade state differently.
            locomotionStateEvade = new LocomotionStateEvade(true);
            locomotionStateEvade.Owner = this;
        }

        public bool StartLocomotionStateEvade(Vector3 _gameMoveVector)
        {
            if (StartLocomotionState(locomotionStateEvade))
            {
                // When the stick input is shorter than Evade_StickDeadzone, the z component is
                // replaced with -1 or +1 based on facing, and x and y keep their small values.
                // Example: with a deadzone of 0.2, input (0.05, 0, 0.02) while facing left becomes
                // (0.05, 0, -1). Vector3 is a struct, so the caller's vector is not changed.
                if (_gameMoveVector.magnitude < Evade_StickDeadzone)
                {
                    if (IsFacingLeft())
                    {
                        _gameMoveVector.z = -1;
                    }
                    else
                    {
                        _gameMoveVector.z = 1;
                    }
                }
                locomotionStateEvade.SetDirectionVector(_gameMoveVector);

                // The adjusted vector is what gets sent, so the receiving side gets the final
                // direction and does not need to work out facing.
                if (IsNetworkGameCharacter())
                {
                    networkGameCharacter.NetworkStartLocomotionStateEvade(_gameMoveVector);
                }
                return true;
            }
            else
            {
                return false;
            }
        }

        public void SynchronizeStartLocomotionStateEvade(Vector3 _gameMoveVector)
        {
            // Does nothing while an evade is already running, so a second evade message during one
            // is dropped.
            if (locomotionState != locomotionStateEvade)
            {
                locomotionState.SynchronizeInterruptState();

                StartLocomotionState(locomotionStateEvade);
                // The sync path sets the vector as received and does not apply the deadzone again.
                locomotionStateEvade.SetDirectionVector(_gameMoveVector);
            }
        }

        public bool StartLocomotionStateEvadeToPositionWithSpeed(Vector3 targetPosition, float speed)
        {
            if (StartLocomotionState(locomotionStateEvade))
            {                
                // Uses the same evade state as the direction-based start but gives it a target
                // position and speed, and no deadzone is involved.
                locomotionStateEvade.SetTargetPositionAndSpeed(targetPosition, speed);

                if (IsNetworkGameCharacter())
                {
                    networkGameCharacter.NetworkStartLocomotionStateEvadeToPositionWithSpeed(targetPosition, speed);
                }
                return true;
            }
            else
            {
                return false;
            }
        }

        public void SynchronizeStartLocomotionStateEvadeToPositionWithSpeed(Vector3 targetPosition, float speed)
        {
            if (locomotionState != locomotionStateEvade)
            {
                locomotionState.SynchronizeInterruptState();

                StartLocomotionState(locomotionStateEvade);
                // Only applied when evade is not already active, like the direction-based sync.
                locomotionStateEvade.SetTargetPositionAndSpeed(targetPosition, speed);
            }
        }

        public void ActionEvade()
        {
            // Invokes every registered evade handler; with none registered the delegate is null
            // and nothing happens.
            if (actionEvade_ != null)
            {
                actionEvade_();
            }
        }

        public void RegisterActionEvade(Action _event)
        {
            // Removing before adding means a handler is held at most once, however many times it
            // is registered. Removing a handler that is not present does nothing.
            actionEvade_ -= _event;
            actionEvade_ += _event;
        }

        public void UnregisterActionEvade(Action _event)
        {
            actionEvade_ -= _event;
        }

        // Fight
        public void InitLocomotionStateFight(bool _isSnapAvailable)
        {
            // The snap flag is fixed when the state is built; changing it needs another Init call.
            locomotionStateFight = new LocomotionStateFight(_isSnapAvailable);
            locomotionStateFight.Owner = this;
        }

        public bool StartLocomotionStateFight(int _attackId, float _attackAngle, bool IgnoreStaggers, bool continuedAttack)
        {

            if (StartLocomotionState(locomotionStateFight))
            {
                // The attack starts only after the fight state is active, and the network message
                // follows the local start.
                locomotionStateFight.StartAttack(_attackId, _attackAngle, continuedAttack);
                if (IsNetworkGameCharacter())
                {
                    // The message carries the current Anticipation, position and rigidbody
                    // velocity, which the receiving sync method uses to realign this character.
                    networkGameCharacter.NetworkStartLocomotionStateFight(_attackId, _attackAngle, Anticipation, true, continuedAttack, GetPosition(), GetRigidBodyVelocity());
                }
                return true;
            }
            else
            {
                return false;
            }
        }

        public virtual void SynchronizeStartLocomotionStateFight(int _attackId, float _attackAngle, float anticipation, bool IgnoreStaggers, bool continuedAttack, Vector3 position, Vector3 velocity)
        {
            // Acts when fight is not active or the incoming attack id or angle differs from the
            // active one, and only if the current state accepts that attack as a buffered attack.
            // A message repeating the running attack is ignored.
            if ((locomotionState != locomotionStateFight || ActiveAttackId != _attackId || ActiveAttackAngle != _attackAngle) && locomotionState.CanBeginBuferedAttack(_attackId, _attackAngle, IgnoreStaggers))
            {
                // While already fighting, AttacksKonfig.ShouldSynchronizeAttack decides whether a
                // switch from the active attack id to the new one is applied; if it returns false
                // the message is dropped before any interrupt.
                if (locomotionState == locomotionStateFight && !AttacksKonfig.ShouldSynchronizeAttack(ActiveAttackId, _attackId))
                {
                    return;
                }

                locomotionState.SynchronizeInterruptState();

                if (StartLocomotionState(locomotionStateFight))
                {
                    // The position is corrected only when the squared distance exceeds
                    // attackPositionSyncSqrMagnitude, which avoids a square root. Example: a
                    // threshold of 0.25 allows up to 0.5 units of drift without a snap. Velocity
                    // is applied every time.
                    if ((position - GetPosition()).sqrMagnitude > attackPositionSyncSqrMagnitude)
                    {
                        SetPositionFromNetwork(position);
                    }
                    SetRigidBodyVelocity(velocity);

                    // Anticipation is set before StartAttack, so the attack starts with the
                    // sender's value.
                    Anticipation = anticipation;
                    locomotionStateFight.StartAttack(_attackId, _attackAngle, continuedAttack);
                }
            }
        }

        // Knockdown Up Launch Front
        public void InitLocomotionStateKnockdownUpLaunchFront()
        {
            // Each knockdown variant below has its own field and its own state object, so
            // initializing one does not change another. None of their Start methods sends a
            // network message.
            locomotionStateKnockdownUpLaunchFront = new LocomotionStateKnockdownUpLaunchFront();
            locomotionStateKnockdownUpLaunchFront.Owner = this;
        }

        public bool StartLocomotionStateKnockdownUpLaunchFront()
        {
            // Returns exactly what StartLocomotionState returns.
            if (StartLocomotionState(locomotionStateKnockdownUpLaunchFront))
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        // Knockdown Up Launch Back
        public void InitLocomotionStateKnockdownUpLaunchBack()
        {
            locomotionStateKnockdownUpLaunchBack = new LocomotionStateKnockdownUpLaunchBack();
            locomotionStateKnockdownUpLaunchBack.Owner = this;
        }

        public bool StartLocomotionStateKnockdownUpLaunchBack()
        {
            if (StartLocomotionState(locomotionStateKnockdownUpLaunchBack))
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        // Knockdown Up Front
        public void InitLocomotionStateKnockdownUpFront()
        {
            locomotionStateKnockdownUpFront = new LocomotionStateKnockdownUpFront();
            locomotionStateKnockdownUpFront.Owner = this;
        }

        public bool StartLocomotionStateKnockdownUpFront()
        {
            if (StartLocomotionState(locomotionStateKnockdownUpFront))
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        // Knockdown Up Back
        public void InitLocomotionStateKnockdownUpBack()
        {
            locomotionStateKnockdownUpBack = new LocomotionStateKnockdownUpBack();
            locomotionStateKnockdownUpBack.Owner = this;
        }

        public bool StartLocomotionStateKnockdownUpBack()
        {
            if (StartLocomotionState(locomotionStateKnockdownUpBack))
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        // Knockdown Down Launch Front
        public void InitLocomotionStateKnockdownDownLaunchFront()
        {
            locomotionStateKnockdownDownLaunchFront = new LocomotionStateKnockdownDownLaunchFront();
            locomotionStateKnockdownDownLaunchFront.Owner = this;
        }

        public bool StartLocomotionStateKnockdownDownLaunchFront()
        {
            // From here on the knockdown Start methods return the StartLocomotionState result
            // directly.
            return StartLocomotionState(locomotionStateKnockdownDownLaunchFront);
        }

        // Knockdown Down Launch Back
        public void InitLocomotionStateKnockdownDownLaunchBack()
        {
            locomotionStateKnockdownDownLaunchBack = new LocomotionStateKnockdownDownLaunchBack();
            locomotionStateKnockdownDownLaunchBack.Owner = this;
        }

        public bool StartLocomotionStateKnockdownDownLaunchBack()
        {
            return StartLocomotionState(locomotionStateKnockdownDownLaunchBack);
        }

        // Knockdown Down Front
        public void InitLocomotionStateKnockdownDownFront()
        {
            locomotionStateKnockdownDownFront = new LocomotionStateKnockdownDownFront();
            locomotionStateKnockdownDownFront.Owner = this;
        }

        public bool StartLocomotionStateKnockdownDownFront()
        {
            return StartLocomotionState(locomotionStateKnockdownDownFront);
        }

        // Knockdown Down Back
        public void InitLocomotionStateKnockdownDownBack()
        {
            locomotionStateKnockdownDownBack = new LocomotionStateKnockdownDownBack();
            locomotionStateKnockdownDownBack.Owner = this;
        }

        public bool StartLocomotionStateKnockdownDownBack()
        {
            return StartLocomotionState(locomotionStateKnockdownDownBack);
        }

        // Knockdown Twirl Launch Front
        public void InitLocomotionStateKnockdownTwirlLaunchFront()
        {
            locomotionStateKnockdownTwirlLaunchFront = new LocomotionStateKnockdownTwirlLaunchFront();
            locomotionStateKnockdownTwirlLaunchFront.Owner = this;
        }

        public bool StartLocomotionStateKnockdownTwirlLaunchFront()
        {
            return StartLocomotionState(locomotionStateKnockdownTwirlLaunchFront);
        }

        // Knockdown Twirl Launch Back
        public void InitLocomotionStateKnockdownTwirlLaunchBack()
        {
            locomotionStateKnockdownTwirlLaunchBack = new LocomotionStateKnockdownTwirlLaunchBack();
            locomotionStateKnockdownTwirlLaunchBack.Owner = this;
        }

        public bool StartLocomotionStateKnockdownTwirlLaunchBack()
        {
            return StartLocomotionState(locomotionStateKnockdownTwirlLaunchBack);
        }

        // Knockdown Twirl Front
        public void InitLocomotionStateKnockdownTwirlFront()
        {
            locomotionStateKnockdownTwirlFront = new LocomotionStateKnockdownTwirlFront();
            locomotionStateKnockdownTwirlFront.Owner = this;
        }

        public bool StartLocomotionStateKnockdownTwirlFront()
        {
            return StartLocomotionState(locomotionStateKnockdownTwirlFront);
        }

        // Knockdown Twirl Back
        public void InitLocomotionStateKnockdownTwirlBack()
        {
            locomotionStateKnockdownTwirlBack = new LocomotionStateKnockdownTwirlBack();
            locomotionStateKnockdownTwirlBack.Owner = this;
        }

        public bool StartLocomotionStateKnockdownTwirlBack()
        {
            return StartLocomotionState(locomotionStateKnockdownTwirlBack);
        }

        // Knockdown Land Launch Front
        public void InitLocomotionStateKnockdownLandLaunchFront()
        {
            locomotionStateKnockdownLandLaunchFront = new LocomotionStateKnockdownLandLaunchFront();
            locomotionStateKnockdownLandLaunchFront.Owner = this;
        }

        public bool StartLocomotionStateKnockdownLandLaunchFront()
        {
            return StartLocomotionState(locomotionStateKnockdownLandLaunchFront);
        }

        // Knockdown Land Launch Back
        public void InitLocomotionStateKnockdownLandLaunchBack()
        {
            locomotionStateKnockdownLandLaunchBack = new LocomotionStateKnockdownLandLaunchBack();
            locomotionStateKnockdownLandLaunchBack.Owner = this;
        }

        public bool StartLocomotionStateKnockdownLandLaunchBack()
        {
            return StartLocomotionState(locomotionStateKnockdownLandLaunchBack);
        }

        // Knockdown Land Front
        public void InitLocomotionStateKnockdownLandFront()
        {
            locomotionStateKnockdownLandFront = new LocomotionStateKnockdownLandFront();
            locomotionStateKnockdownLandFront.Owner = this;
        }

        public bool StartLocomotionStateKnockdownLandFront()
        {
            return StartLocomotionState(locomotionStateKnockdownLandFront);
        }

        // Knockdown Land Back
        public void InitLocomotionStateKnockdownLandBack()
        {
            locomotionStateKnockdownLandBack = new LocomotionStateKnockdownLandBack();
            locomotionStateKnockdownLandBack.Owner = this;
        }

        public bool StartLocomotionStateKnockdownLandBack()
        {
            return StartLocomotionState(locomotionStateKnockdownLandBack);
        }

        // Knockdown Get Up Launch Front
        public void InitLocomotionStateKnockdownGetUpLaunchFront()
        {
            locomotionStateKnockdownGetUpLaunchFront = new LocomotionStateKnockdownGetUpLaunchFront();
            locomotionStateKnockdownGetUpLaunchFront.Owner = this;
        }

        public bool StartLocomotionStateKnockdownGetUpLaunchFront()
        {
            return StartLocomotionState(locomotionStateKnockdownGetUpLaunchFront);
        }

        // Knockdown Get Up Launch Back
        public void InitLocomotionStateKnockdownGetUpLaunchBack()
        {
            locomotionStateKnockdownGetUpLaunchBack = new LocomotionStateKnockdownGetUpLaunchBack();
            locomotionStateKnockdownGetUpLaunchBack.Owner = this;
        }

        public bool StartLocomotionStateKnockdownGetUpLaunchBack()
        {
            return StartLocomotionState(locomotionStateKnockdownGetUpLaunchBack);
        }

        // Knockdown Get Up Front
        public void InitLocomotionStateKnockdownGetUpFront()
        {
            locomotionStateKnockdownGetUpFront = new LocomotionStateKnockdownGetUpFront();
            locomotionStateKnockdownGetUpFront.Owner = this;
        }

        public bool StartLocomotionStateKnockdownGetUpFront()
        {
            return StartLocomotionState(locomotionStateKnockdownGetUpFront);
        }

        // Knockdown Get Up Back
        public void InitLocomotionStateKnockdownGetUpBack()
        {
            locomotionStateKnockdownGetUpBack = new LocomotionStateKnockdownGetUpBack();
            locomotionStateKnockdownGetUpBack.Owner = this;
        }

        public bool StartLocomotionStateKnockdownGetUpBack()
        {
            return StartLocomotionState(locomotionStateKnockdownGetUpBack);
        }

        // Knockdown Death
        public void InitLocomotionStateKnockdownDeath()
        {
            locomotionStateKnockdownDeath = new LocomotionStateKnockdownDeath();
            locomotionStateKnockdownDeath.Owner = this;
        }

        public bool StartLocomotionStateKnockdownDeath()
        {
            return StartLocomotionState(locomotionStateKnockdownDeath);
        }

        public void InitLocomotionStateIdleDeath()
        {
            // Shares the locomotionStateIdleDeath field with the no-hit variant below, so
            // StartLocomotionStateIdleDeath starts whichever of the two was initialized last.
            locomotionStateIdleDeath = new LocomotionStateIdleDeath();
            locomotionStateIdleDeath.Owner = this;
        }

        public void InitLocomotionStateIdleDeathNoHit()
        {
            // Overwrites the same field as InitLocomotionStateIdleDeath.
            locomotionStateIdleDeath = new LocomotionStateIdleDeathNoHit();
            locomotionStateIdleDeath.Owner = this;
        }

        public bool StartLocomotionStateIdleDeath()
        {
            return StartLocomotionState(locomotionStateIdleDeath);
        }

        // Guard Break
        public void InitLocomotionStateGuardBreak(bool canBeInterruptedByHit)
        {
            // The interrupt-by-hit flag is fixed when the state is built.
            locomotionStateGuardBreak = new LocomotionStateGuardBreak(canBeInterruptedByHit);
            locomotionStateGuardBreak.Owner = this;
        }

        public bool StartLocomotionStateGuardBreak()
        {
            return StartLocomotionState(locomotionStateGuardBreak);
        }

        // Action
        public void ActionParryStandard(IWeaponHitboxOwner Target, bool Inverted)
        {
            // Parry type 0 is used for the standard parry and 1 for the finisher; handlers receive
            // this number.
            ActionParry(0, Target, Inverted);
        }

        public void ActionParryFinisher(IWeaponHitboxOwner Target, bool Inverted)
        {
            ActionParry(1, Target, Inverted);
        }

        private void ActionParry(int parryType, IWeaponHitboxOwner Target, bool Inverted)
        {
            // The static handlers shared by all characters run first, then this character's own
            // handlers. Only the per-character handlers receive the Inverted flag.
            GameCharacterActionParry(this, parryType, Target);

            if (actionParry_ != null)
            {
                actionParry_(parryType, Target, Inverted);
            }
        }

        public void RegisterActionParry(Action<int, IWeaponHitboxOwner, bool> _event)
        {
            // Remove-then-add keeps one copy of the handler, as with the other register methods.
            actionParry_ -= _event;
            actionParry_ += _event;
        }

        public void UnregisterActionParry(Action<int, IWeaponHitboxOwner, bool> _event)
        {
            actionParry_ -= _event;
        }

        /// <summary>
        /// gameCharacterActionParry_ is static, so its handlers hear parries from every character
        /// and stay registered until removed, independent of any one character's lifetime.
        /// </summary>
        public static void GameCharacterActionParry(GameCharacter gameCharacter, int parryType, IWeaponHitboxOwner Target)
        {
            if (gameCharacterActionParry_ != null)
            {
                gameCharacterActionParry_(gameCharacter, parryType, Target);
            }
        }

        public static void RegisterGameCharacterActionParry(Action<GameCharacter, int, IWeaponHitboxOwner> _event)
        {
            // Same remove-then-add rule as the per-character register methods.
            gameCharacterActionParry_ -= _event;
            gameCharacterActionParry_ += _event;
        }

        public static void UnregisterGameCharacterActionParry(Action<GameCharacter, int, IWeaponHitboxOwner> _event)
        {
            gameCharacterActionParry_ -= _event;
        }

        /// <summary>
        /// Virtual, so a subclass can change what a guard block does. The base version raises the
        /// static handlers first, then this character's own, each with the target and guard damage.
        /// </summary>
        public virtual void ActionGuardBlock(WeaponHitbox LastDamageHitbox, IWeaponHitboxOwner Target, float guardDamage)
        {
            GameCharacterActionGuardBlock(this, Target, guardDamage);

            if (actionGuardBlock_ != null)
            {
                actionGuardBlock_(Target, guardDamage);
            }
        }

        public void RegisterActionGuardBlock(Action<IWeaponHitboxOwner, float> _event)
        {
            actionGuardBlock_ -= _event;
            actionGuardBlock_ += _event;
        }

        public void UnregisterActionGuardBlock(Action<IWeaponHitboxOwner, float> _event)
        {
            actionGuardBlock_ -= _event;
        }

        public virtual void ActionStartGuardBlock()
        {
            // Invokes the start-guard handlers if any are registered; the method is virtual so
            // subclasses can add behaviour.
            if (actionStartGuardBlock_ != null)
            {
                actionStartGuardBlock_();
            }
        }

        public void RegisterActionStartGuardBlock(Action _event)
        {
            actionStartGuardBlock_ -= _event;
            actionStartGuardBlock_ += _event;
        }

        public void UnregisterActionStartGuardBlock(Action _event)
        {
            actionStartGuardBlock_ -= _event;
        }

        public virtual void ActionStopGuardBlock()
        {
            // Counterpart of ActionStartGuardBlock, also virtual and also a no-op with no
            // handlers.
            if (actionStopGuardBlock_ != null)
            {
                actionStopGuardBlock_();
            }
        }

        public void RegisterActionStopGuardBlock(Action _event)
        {
            actionStopGuardBlock_ -= _event;
            actionStopGuardBlock_ += _event;
        }

        public void UnregisterActionStopGuardBlock(Action _event)
        {
            actionStopGuardBlock_ -= _event;
        }

        /// <summary>
        /// Static and shared across characters, like the static parry event.
        /// </summary>
        public static void GameCharacterActionGuardBlock(GameCharacter gameCharacter, IWeaponHitboxOwner Target, float guardDamage)
        {
            if (gameCharacterActionGuardBlock_ != null)
            {
                gameCharacterActionGuardBlock_(gameCharacter, Target, guardDamage);
            }
        }

        public static void RegisterGameCharacterActionGuardBlock(Action<GameCharacter, IWeaponHitboxOwner, float> _event)
        {
            gameCharacterActionGuardBlock_ -= _event;
            gameCharacterActionGuardBlock_ += _event;
        }

        public static void UnregisterGameCharacterActionGuardBlock(Action<GameCharacter, IWeaponHitboxOwner, float> _event)
        {
            gameCharacterActionGuardBlock_ -= _event;
        }

        public void ActionCollect(GameCharacter gameCharacter, Collectable collectable)
        {
            // The character is passed in as an argument rather than taken from this, and only
            // per-character handlers exist for collect; there is no static collect event.
            if (actionCollect_ != null)
            {
                actionCollect_(gameCharacter, collectable);
            }
        }

        public void RegisterActionCollect(Action<GameCharacter, Collectable> _event)
        {
            actionCollect_ -= _event;
            actionCollect_ += _event;
        }

        public void UnregisterActionCollect(Action<GameCharacter, Collectable> _event)
        {
            actionCollect_ -= _event;
        }

        // Parry Standard
        public void InitLocomotionStateParryStandard()
        {
            locomotionStateParryStandard = new LocomotionStateParryStandard();
            locomotionStateParryStandard.Owner = this;
        }

        public bool StartLocomotionStateParryStandard()
        {
            // Returns the StartLocomotionState result with no extra setup.
            return StartLocomotionState(locomotionStateParryStandard);
        }

        // Parry Standard Stagger
        public void InitLocomotionStateParryStandardStagger(bool canBeInterruptedByHit)
        {
            // The interrupt-by-hit flag is fixed when the stagger state is built, as for guard
            // break.
            locomotionStateParryStandardStagger = new LocomotionStateParryStandardStagger(canBeInterruptedByHit);
            locomotionStateParryStandardStagger.Owner = this;
        }

        public bool StartLocomotionStateParryStandardStagger()
        {
            return StartLocomotionState(locomotionStateParryStandardStagger);
        }

        // Parry Finisher
        public void InitLocomotionStateParryFinisher()
        {
            locomotionStateParryFinisher = new LocomotionStateParryFinisher();
            locomotionStateParryFinisher.Owner = this;
        }

        public bool StartLocomotionStateParryFinisher()
        {
            return StartLocomotionState(locomotionStateParryFinisher);
        }

        // Parry Finisher Stagger
        public void InitLocomotionStateParryFinisherStagger(bool canBeInterruptedByHit)
        {
            // Same construction rule as the standard stagger.
            locomotionStateParryFinisherStagger = new LocomotionStateParryFinisherStagger(canBeInterruptedByHit);
            locomotionStateParryFinisherStagger.Owner = this;
        }

        public bool StartLocomotionStateParryFinisherStagger()
        {
            return StartLocomotionState(locomotionStateParryFinisherStagger);
        }

        // Heavy Attack
        public void InitLocomotionStateHeavyAttack()
        {
            locomotionStateHeavyAttack = new LocomotionStateHeavyAttack();
            locomotionStateHeavyAttack.Owner = this;
        }

        private void SetHeavyAttackConfigNumber(int heavyAttackConfigNumber)
        {
            // The field has a base state type, so the value is written only when the field is set
            // and actually holds a LocomotionStateHeavyAttack; otherwise the call does nothing.
            if(locomotionStateHeavyAttack != null)
            {
                LocomotionStateHeavyAttack locomotionStateHeavyAttackCasted = locomotionStateHeavyAttack as LocomotionStateHeavyAttack;
                if(locomotionStateHeavyAttackCasted != null)
                {
                    locomotionStateHeavyAttackCasted.heavyAttackConfigNumber = heavyAttackConfigNumber;
                }
            }
        }

        public bool StartLocomotionStateHeavyAttack()
        {
            // The random config is picked once here and sent, then the local start goes through
            // the same Synchronize method, so local and remote use the same number. The message is
            // sent before the local start, whatever its result.
            int heavyAttackConfigNumber = RandomHeavyAttack();
            if (IsNetworkGameCharacter())
            {
                networkGameCharacter.NetworkStartLocomotionStateHeavyAttack(heavyAttackConfigNumber);
            }
            return SynchronizeStartLocomotionStateHeavyAttack(heavyAttackConfigNumber);
        }

        public bool SynchronizeStartLocomotionStateHeavyAttack(int heavyAttackConfigNumber)
        {
            // The config number is written before the state starts, so the heavy attack sees it
            // from the moment it becomes active.
            SetHeavyAttackConfigNumber(heavyAttackConfigNumber);
            return StartLocomotionState(locomotionStateHeavyAttack);
        }

        protected virtual void InitActionStates()
        {
            // Clearing both fields means the first StartActionState call has no state to exit and
            // records null as previous.
            actionState = null;
            previousActionState = null;
            InitActionStateNone();
            InitActionStateExternalAction();
        }

        /// <summary>
        /// A null state returns false and leaves the current and previous states unchanged.
        /// Otherwise the old state's OnExit runs, it is saved as previous, and the new state's
        /// OnEnter runs. Starting the already active state runs OnExit then OnEnter on it and makes
        /// it its own previous state.
        /// </summary>
        protected virtual bool StartActionState(GameCharacterActionState _actionState)
        {
            if (_actionState == null)
            {
                return false;
            }
            else
            {
                if (actionState != null)
                {
                    actionState.OnExit();
                }

                previousActionState = actionState;
                actionState = _actionState;

                actionState.OnEnter();

                return true;
            }
        }

        public void InitActionStateNone()
        {
            actionStateNone = new ActionStateNone();
            actionStateNone.Owner = this;
        }

        public bool StartActionStateNone()
        {
            return StartActionState(actionStateNone);
        }

        // External Action
        public void InitActionStateExternalAction()
        {
            actionStateExternalAction = new ActionStateExternalAction();
            actionStateExternalAction.Owner = this;
        }

        public bool StartActionStateExternalAction(IExternalAction externalAction)
        {
            if (StartActionState(actionStateExternalAction))
            {
                // The external action is assigned after StartActionState, so the state's OnEnter
                // runs before activeExternalAction holds the new value.
                actionStateExternalAction.activeExternalAction = externalAction;
                return true;
            }
            else
            {
                return false;
            }
        }

        public bool IsExternalAction()
        {
            // Reference check against the external action state; false before any action state
            // starts or when that state was never initialized.
            return actionState != null && actionStateExternalAction != null && actionState == actionStateExternalAction;
        }

        public GameObject GetExternalGameObject()
        {
            // Returns the GameObject this component is attached to.
            return gameObject;
        }


        // Weapon States
        protected virtual void InitWeaponStates()
        {
            // Same reset as for action states: the first StartWeaponState has nothing to exit and
            // records null as previous.
            weaponState = null;
            previousWeaponState = null;
            InitWeaponStateActive();
            InitWeaponStateHidden();
        }

        public virtual bool StartWeaponStateDefault()
        {
            // Virtual, so a subclass can choose a different default weapon state; the base default
            // is the active state.
            return StartWeaponStateActive();
        }

        /// <summary>
        /// Same exit, record, enter order as StartActionState, with the same null and restart
        /// behaviour.
        /// </summary>
        protected virtual bool StartWeaponState(GameCharacterWeaponState _weaponState)
        {
            if (_weaponState == null)
            {
                return false;
            }
            else
            {
                if (weaponState != null)
                {
                    weaponState.OnExit();
                }

                previousWeaponState = weaponState;
                weaponState = _weaponState;

                weaponState.OnEnter();

                return true;
            }
        }

        public virtual void InitWeaponStateActive()
        {
            // The active state is a plain GameCharacterWeaponState; the method is virtual so a
            // subclass can supply its own type.
            weaponStateActive = new GameCharacterWeaponState();
            weaponStateActive.Owner = this;
        }

        public bool StartWeaponStateActive()
        {
            return StartWeaponState(weaponStateActive);
        }

        public void InitWeaponStateHidden()
        {
            // The hidden state uses its own WeaponStateHidden type.
            weaponStateHidden = new WeaponStateHidden();
            weaponStateHidden.Owner = this;
        }

        public bool StartWeaponStateHidden()
        {
            return StartWeaponState(weaponStateHidden);
        }

        public virtual bool CanHideWeapon()
        {
            // False until a weapon state has been started; after that, the active weapon state
            // decides.
            return weaponState != null && weaponState.CanHideWeapon();
        }
    }
}
