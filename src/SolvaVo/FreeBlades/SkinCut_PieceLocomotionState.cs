/*
 * Base for a SkinCut_Piece's locomotion states. Most queries and actions are declined by default
 * and are left to subclasses to allow. Knockdown, the hit animation, parry fail and guard stamina
 * are allowed by default. Trigger contacts with weapon hitboxes are registered with
 * WeaponHitboxOwnerHitSystem instead of being handled on the spot, and CheckHit is called with
 * numbered steps, step 0 filtering a hitbox and step 4 applying the hit. StartKnockdown chooses
 * among the owner's front, back and launch knockdown states from its knockdown flags.
 */
using BrataDor;
using UnityEngine;

namespace SolvaVo.FreeBlades
{
    public abstract class SkinCut_PieceLocomotionState : SkinCut_PieceState
    {

        public virtual bool StartJumping()
        {
            return false;
        }

        public virtual bool HoldJumping()
        {
            return false;
        }

        public virtual bool StopJumping()
        {
            return false;
        }

        public virtual bool Air()
        {
            return false;
        }

        public virtual bool CanStartEvadeState()
        {
            return false;
        }

        public virtual bool CanResetWalkLerp()
        {
            return false;
        }

        public virtual bool StartEvadeState(Vector3 _gameMoveVector)
        {
            return false;
        }

        public virtual void SetDirectionVector(Vector3 _gameMoveVector)
        {
        }

        public virtual bool CanBeginBuferedAttack(int _attackId, float _attackAngle, bool IgnoreStaggers = false)
        {
            return false;
        }

        public virtual bool BeginBuferedAttack(int _attackId, float _attackAngle)
        {
            return false;
        }

        public virtual void StartAttack(int _attackId, float _attackAngle)
        {
        }

        public virtual bool CanStartKnockdown()
        {
            return true;
        }

        public virtual bool IsKnockdownStarted()
        {
            return false;
        }

        /// <summary>
        /// Has three branches. If a knockdown has already started, horizontal velocity is cleared
        /// and front or back is chosen from KnockdownPositiveDir. A launch knockdown picks a launch
        /// state. Otherwise front or back is chosen without touching velocity. Returns false if the
        /// chosen state does not start.
        /// </summary>
        public virtual bool StartKnockdown()
        {
            if (IsKnockdownStarted())
            {
                // Keeps only the vertical velocity, so (3, -2, 1) becomes (0, -2, 0).
                Owner.SetRigidBodyVelocity(Vector3.up * Owner.RigBody.velocity.y);
                if (!Owner.KnockdownPositiveDir)
                {
                    if (Owner.StartLocomotionStateKnockdownUpFront())
                    {
                        return true;
                    }
                }
                else
                {
                    if (Owner.StartLocomotionStateKnockdownUpBack())
                    {
                        return true;
                    }
                }
            }
            else if (Owner.KnockdownLaunch)
            {
                if (Owner.KnockdownPositiveDir)
                {
                    // Both flags are flipped before the launch-back state is tried, and they stay
                    // flipped even if that state refuses to start.
                    Owner.ForcePositive = !Owner.ForcePositive;
                    Owner.KnockdownPositiveDir = !Owner.KnockdownPositiveDir;
                    if (Owner.StartLocomotionStateKnockdownUpLaunchBack())
                    {
                        return true;
                    }
                }
                else
                {
                    if (Owner.StartLocomotionStateKnockdownUpLaunchFront())
                    {
                        return true;
                    }
                }
            }
            else
            {
                if (!Owner.KnockdownPositiveDir)
                {
                    if (Owner.StartLocomotionStateKnockdownUpFront())
                    {
                        return true;
                    }
                }
                else
                {
                    if (Owner.StartLocomotionStateKnockdownUpBack())
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        public virtual bool CheckHit(WeaponHitbox LastDamageHitbox, int checkNumber)
        {
            // Step 0 returns false after recording a new enemy hitbox, and true if the hitbox has
            // already hit this owner or CanStartHit refuses. Steps 1 to 3 and unknown steps return
            // false. Step 4 applies the hit and returns true.
            switch (checkNumber)
            {
                case 0:
                    if (!LastDamageHitbox.WasHited(Owner.gameObject))
                    {
                        if (CanStartHit(LastDamageHitbox))
                        {
                            LastDamageHitbox.AddToHited(Owner.gameObject);
                            return false;
                        }
                    }
                    return true;
                case 1:
                    return false;
                case 2:
                    return false;
                case 3:
                    return false;
                case 4:
                    StartHit(LastDamageHitbox);
                    return true;
                default:
                    return false;
            }
        }

        /// <summary>
        /// By default, only a hitbox whose owner the piece treats as an enemy can start a hit.
        /// </summary>
        public virtual bool CanStartHit(WeaponHitbox LastDamageHitbox)
        {
            if (!Owner.IsEnemy(LastDamageHitbox.Owner))
            {
                return false;
            }
            return true;
        }

        public virtual bool StartHit(WeaponHitbox LastDamageHitbox)
        {
            // The damage force and ForcePositive are set from the hitbox before the blood effect
            // and the hit state start.
            Owner.SetDamageForce(LastDamageHitbox);
            Owner.SetForcePositiove(LastDamageHitbox);
            Owner.ShowHitFxBlood(LastDamageHitbox);
            Owner.StartHitState();
            return true;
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
            return true;
        }

        public virtual void CheckHealth()
        {
        }

        public override void DoTriggerEnter(Collider other)
        {
            // Only colliders tagged HitCollider that carry a WeaponHitbox are registered. Others
            // are ignored.
            if (other.gameObject.CompareTag("HitCollider"))
            {
                WeaponHitbox component = other.gameObject.GetComponent<WeaponHitbox>();
                if (!component)
                {
                    return;
                }
                WeaponHitboxOwnerHitSystem.Register(Owner, component);
            }
        }

        public virtual void UpdateStandardParameters(float time)
        {
        }

        public virtual bool CanAddStamina()
        {
            return false;
        }

        public virtual bool CanAddGuardStamina()
        {
            return true;
        }

        public virtual float GetActiveGameMoveValue(Vector3 _gameMoveVector, float _gameMoveValue)
        {
            // When facing cannot change and the input points away from the current facing,
            // positive values become 0 and negative values are clamped to the range -1 to 0. For
            // example, 0.7 becomes 0, -0.4 stays -0.4 and -1.5 becomes -1.
            if (!CanChangeFacingDuringMove() && GameCharacter.IsVectorFacingLeft(_gameMoveVector) != Owner.IsFacingLeft())
            {
                _gameMoveValue = -Mathf.Clamp(-_gameMoveValue, 0f, 1f);
            }
            return _gameMoveValue;
        }

        public virtual bool CanChangeFacingDuringMove()
        {
            // By default, facing may change while moving unless the owner's move direction is
            // locked.
            return !Owner.MoveDirectionLocked;
        }

        public virtual bool Guard()
        {
            return false;
        }

        public virtual bool GuardHold(bool on)
        {
            return false;
        }

        public virtual float GetActiveWalkSpeedMax()
        {
            return 0f;
        }

        public virtual float GetActiveWalkSpeedMinPercent()
        {
            return 0f;
        }

        public virtual bool Knockdown()
        {
            return false;
        }

        public virtual bool CanStartParryFail()
        {
            return true;
        }

        public virtual bool StartParryFail()
        {
            return false;
        }

        public virtual bool Fight()
        {
            return false;
        }

        public virtual bool UpdateWalkSpeedAnimation(float _walkLerp, float _updatePhysicsTime)
        {
            return false;
        }

        public virtual void SynchronizeSkinCutPiece(SkinCut_Piece skinCut_Piece, bool isGrounded, bool positive)
        {
            // The default synchronization just passes grounding and direction to the piece's
            // default state handling.
            skinCut_Piece.SynchronizeStateDefault(isGrounded, positive);
        }

        public virtual void ForceSynchronizeSkinCutPiece(SkinCut_Piece skinCut_Piece, bool isGrounded, bool positive)
        {
            skinCut_Piece.ForceSynchronizeStateDefault(isGrounded, positive);
        }
    }
}
