using UnityEngine;

namespace SolvaVo.FreeBlades 
{
    public class GameEnemyPmzDeckHand : GameEnemy
    {
        public enum SpinningAttackType
        {
            Invalid,
            NoHit,
            Hit,
            Parried
        };

        [Tooltip("Czy istnieje warstwa dla palców")]
        public bool enableFingersLayer = false;

        public const string ANIMATION_FINGERS_LAYER_NAME = "Fingers";
        public static int ANIMATION_FINGERS_LAYER = -1;

        [Tooltip("Czy mechanika dla midgeta dla dragonworm")]
        [SerializeField]
        private bool dragonworm = false;

        //Inicjalizacja stanów lkomocji, każdy stan może mieć różne wariacje (Różne damage, Stun typem ataku Fight jest Punch, Power itp.)
        protected override void InitLocomotionStates()
        {
            // Both references are cleared first so no state from a previous setup is carried into
            // the new set.
            locomotionState = null;
            previousLocomotionState = null;

            //------------ Walk-----------
            if (dragonworm)
            {
                // The rider uses its own reduced set of states (no jump, evade or parry staggers)
                // and returns early, so the fingers layer weight is never set on this path.
                InitLocomotionStatesDragonworm();
                return;
            }
            else
            {
                InitLocomotionStateWalk(isRunStopAvailable,
                    isGuardAvailable, isIdleWaitAvailable, isIdleTurnAvailable);
                //-----------Jump--------
                InitLocomotionStateJump();
                InitLocomotionStateFlyUp();
                InitLocomotionStateFall();
                InitLocomotionStateGhostJump();
                InitLocomotionStateLand();

                //-----------Other-------
                InitLocomotionStateNone();
                InitLocomotionStateEvade();
                //---------- Fight-------
                InitLocomotionStateFight(isAttackSnapAvailable);

                //Upjack --> Up |on stamina or impact
                InitLocomotionStateKnockdownUpLaunchFront();

                //Upjack --> On back |on stamina or impact 
                InitLocomotionStateKnockdownUpLaunchBack();

                //End of Upjack --> Up |on stamina or impact
                InitLocomotionStateKnockdownUpFront();

                //End of Upjack --> On back |on stamina or impact
                InitLocomotionStateKnockdownUpBack();

                //Downjack --> Up |on stamina or impact
                InitLocomotionStateKnockdownDownLaunchFront();

                //Downjack --> On back |on stamina or impact
                InitLocomotionStateKnockdownDownLaunchBack();

                //End of Downjack --> Up |on stamina or impact
                InitLocomotionStateKnockdownDownFront();

                //End of Downjack --> On back |on stamina or impact
                InitLocomotionStateKnockdownDownBack();

                //Spin attack --> Up - forward |on stamina or impact
                InitLocomotionStateKnockdownTwirlLaunchFront();

                //Spin attack --> Up - back |on stamina or impact
                InitLocomotionStateKnockdownTwirlLaunchBack();

                //End of Spin attack --> On back
                InitLocomotionStateKnockdownTwirlBack();

                //End of Spin attack --> Up - forward
                InitLocomotionStateKnockdownTwirlFront();

                //Impact/Dull hit air --> Up - forward |on impact
                InitLocomotionStateKnockdownLandLaunchFront();
                
                //Impact/Dull hit air --> Up - back |on impact
                InitLocomotionStateKnockdownLandLaunchBack();

                //Impact/Dull hit air --> Up - forward |on stamina
                InitLocomotionStateKnockdownLandFront();

                //Impact/Dull hit air --> Up - back |on stamina
                InitLocomotionStateKnockdownLandBack();

                //Upjack/Spin Attack --> Up - forward
                InitLocomotionStateKnockdownGetUpLaunchFront();

                //Upjack/Spin Attack --> Up - back
                InitLocomotionStateKnockdownGetUpLaunchBack();

                //Downjack --> Up - forward
                InitLocomotionStateKnockdownGetUpFront();

                //Downjack --> Up - back
                InitLocomotionStateKnockdownGetUpBack();

                //Knockdown on death --> Nothing
                InitLocomotionStateKnockdownDeath();

                //Knockdown on death --> End state (death)
                InitLocomotionStateIdleDeath();

                //Forms: 
                InitLocomotionStateParryStandardStagger(true);
                InitLocomotionStateParryFinisherStagger(true);
            }
            // Only reached on the normal path; the layer weight is reapplied on every init from
            // the serialized flag.
            EnableFingersLayer(enableFingersLayer);
        }

        /// <summary>
        /// Replaces the base evade with the forward variant.
        /// </summary>
        public override void InitLocomotionStateEvade()
        {
            locomotionStateEvade = new LocomotionStateEvadeForward();
            locomotionStateEvade.Owner = this;
        }

        /// <summary>
        /// The layer index is stored in a static shared by every instance, so each call overwrites
        /// it for all of them.
        /// </summary>
        public void EnableFingersLayer(bool enable)
        {
            //Levels of weight: 0, 1 - weight of FINGERS animation layer
            ANIMATION_FINGERS_LAYER = GetAnimatorLayerHash(ANIMATION_FINGERS_LAYER_NAME);
            // Weight is either 0 or 1; there is no partial blend.
            SetAnimationLayerWeight(ANIMATION_FINGERS_LAYER, (enable) ? 1 : 0);
        }

        private void InitLocomotionStatesDragonworm(){
            //------------ Walk-----------
            InitLocomotionStateWalkDragonwormMidget();
            
            //-----------Other-------
            InitLocomotionStateNone();

            //---------- Fight-------
            InitLocomotionStateFight(isAttackSnapAvailable);

            //Upjack --> Up |on stamina or impact
            InitLocomotionStateKnockdownUpLaunchFront();

            //Upjack --> On back |on stamina or impact 
            InitLocomotionStateKnockdownUpLaunchBack();

            //End of Upjack --> Up |on stamina or impact
            InitLocomotionStateKnockdownUpFront();

            //End of Upjack --> On back |on stamina or impact
            InitLocomotionStateKnockdownUpBack();

            //Downjack --> Up |on stamina or impact
            InitLocomotionStateKnockdownDownLaunchFront();

            //Downjack --> On back |on stamina or impact
            InitLocomotionStateKnockdownDownLaunchBack();

            //End of Downjack --> Up |on stamina or impact
            InitLocomotionStateKnockdownDownFront();

            //End of Downjack --> On back |on stamina or impact
            InitLocomotionStateKnockdownDownBack();

            //Spin attack --> Up - forward |on stamina or impact
            InitLocomotionStateKnockdownTwirlLaunchFront();

            //Spin attack --> Up - back |on stamina or impact
            InitLocomotionStateKnockdownTwirlLaunchBack();

            //End of Spin attack --> On back
            InitLocomotionStateKnockdownTwirlBack();

            //End of Spin attack --> Up - forward
            InitLocomotionStateKnockdownTwirlFront();

            //Impact/Dull hit air --> Up - forward |on impact
            InitLocomotionStateKnockdownLandLaunchFront();
            
            //Impact/Dull hit air --> Up - back |on impact
            InitLocomotionStateKnockdownLandLaunchBack();

            //Impact/Dull hit air --> Up - forward |on stamina
            InitLocomotionStateKnockdownLandFront();

            //Impact/Dull hit air --> Up - back |on stamina
            InitLocomotionStateKnockdownLandBack();

            //Upjack/Spin Attack --> Up - forward
            InitLocomotionStateKnockdownGetUpLaunchFront();

            //Upjack/Spin Attack --> Up - back
            InitLocomotionStateKnockdownGetUpLaunchBack();

            //Downjack --> Up - forward
            InitLocomotionStateKnockdownGetUpFront();

            //Downjack --> Up - back
            InitLocomotionStateKnockdownGetUpBack();

            //Knockdown on death --> Nothing
            InitLocomotionStateKnockdownDeath();

            //Knockdown on death --> End state (death)
            InitLocomotionStateIdleDeath();
        }

        /// <summary>
        /// Replaces the walk state with one that stays idle on the mount model.
        /// </summary>
        public void InitLocomotionStateWalkDragonwormMidget()
        {
            //Walk - Idle with dragon model
            locomotionStateWalk = new LocomotionStateWalkDragonwormMidget();
            locomotionStateWalk.Owner = this;
        }

        /// <summary>
        /// Maps spin action keys to how the spin ended. Any id outside these lists is Invalid, and
        /// Invalid never blocks a new attack in the fight sync.
        /// </summary>
        public static SpinningAttackType GetSpinningAttackType(int _attackId)
        {
            switch(_attackId)
            {
                case (int)ActionKeys.ACTION_PARRIED_FIRE_NECK_SPIN_HIT:
                case (int)ActionKeys.ACTION_PARRIED_DRY_NECK_SPIN_HIT:
                case (int)ActionKeys.ACTION_PARRIED_NECK_SPIN_HIT:
                case (int)ActionKeys.ACTION_PARRIED_FIRE_NECK_SPIN_NO_HIT:
                    return SpinningAttackType.Parried;
                case (int)ActionKeys.ACTION_FIRE_NECK_SPIN_HIT_ALT:
                case (int)ActionKeys.ACTION_DRY_NECK_SPIN_HIT_ALT:
                case (int)ActionKeys.ACTION_NECK_SPIN_HIT_ALT:
                    return SpinningAttackType.Hit;
                case (int)ActionKeys.ACTION_FIRE_NECK_SPIN_HIT_FRONT:
                case (int)ActionKeys.ACTION_DRY_NECK_SPIN_HIT_FRONT:
                case (int)ActionKeys.ACTION_NECK_SPIN_HIT_FRONT:
                    return SpinningAttackType.NoHit;
                default:
                    return SpinningAttackType.Invalid;
            }
        }

        //połączenie akcji ze wszystkich komputerów, dopasowuje postacie jeśli nie wykonują akcji na danej maszynie
        //Funkcja synchronizacji ataków zanim atakuje bo jak atakuje to chuck
        public override void SynchronizeStartLocomotionStateFight(int _attackId, float _attackAngle, float anticipation, bool IgnoreStaggers, bool continuedAttack, Vector3 position, Vector3 velocity)
        {
            // Re-syncing the same attack at the same angle while already fighting is skipped, so
            // repeated network messages for one attack never restart it.
            if (locomotionState != locomotionStateFight || ActiveAttackId != _attackId || ActiveAttackAngle != _attackAngle)
            {
                // The current state decides whether a buffered attack may begin; when it refuses,
                // the message is dropped and neither position nor velocity is applied.
                if(locomotionState.CanBeginBuferedAttack(_attackId, _attackAngle, IgnoreStaggers))
                {
                    bool SyncPosition = false;
                    
                    // Spinning continuation rules only matter when a fight is already running;
                    // from any other state the attack always starts and position syncs only by
                    // distance.
                    if (locomotionState == locomotionStateFight)
                    {
                        //if attack should not be synched, do not sync. For example some of the priority attacks
                        if(!AttacksKonfig.ShouldSynchronizeAttack(ActiveAttackId, _attackId))
                        {
                            return;
                        }

                        // Both ids are indexes into AttacksKonfig.Attacks, and the spin type is
                        // read from each entry's UnicalId rather than from the index itself.
                        SpinningAttackType activeType = GetSpinningAttackType(AttacksKonfig.Attacks[ActiveAttackId].UnicalId);
                        SpinningAttackType newType = GetSpinningAttackType(AttacksKonfig.Attacks[_attackId].UnicalId);

                        //Continuation of PARRIED in order: Hit, No Hit
                        if (activeType == SpinningAttackType.Parried)
                        {
                            // Once a parried spin is playing, any later spin stage (Parried, Hit
                            // or NoHit) is treated as its continuation and ignored, so the running
                            // animation is not restarted.
                            if(newType == SpinningAttackType.Parried || newType == SpinningAttackType.Hit || newType == SpinningAttackType.NoHit)
                            {
                                //return, don't sync, do not begin attack animation
                                return;
                            }
                        }
                        //Continuation of HIT in order: Attack HIT, Attack No HIT
                        else if(activeType == SpinningAttackType.Hit)
                        {
                            // A Hit spin ignores a following Hit or NoHit for the same reason; a
                            // Parried spin arriving after a Hit still starts, because it ranks
                            // higher.
                            if(newType == SpinningAttackType.Hit || newType == SpinningAttackType.NoHit)
                            {
                                //return, don't sync, do not begin attack animation
                                return;
                            }
                        }

                        //Sync position on end and beginning of SPINNING ATTACK (PARRIED OR HIT) - synchronize positions only between hit + parried or parried + parried
                        if(newType == SpinningAttackType.Parried || newType == SpinningAttackType.Hit)
                        {
                            // Snapping at the start and end of a Parried or Hit spin keeps every
                            // machine agreeing on where the spin lands, even when the drift is
                            // below the usual threshold.
                            SyncPosition = true;
                        }
                    }

                    // The current state is interrupted before the fight state starts, so its exit
                    // logic runs first.
                    locomotionState.SynchronizeInterruptState();
                    if (StartLocomotionState(locomotionStateFight))
                    {
                        //magnitude nie uzywamy bo jest wolne, zastepujemy sprawdzajac czy distance jest wiekszy od designerowego sprawdzenia
                        if ((position - GetPosition()).sqrMagnitude > attackPositionSyncSqrMagnitude || SyncPosition)
                        {
                            SetPositionFromNetwork(position);
                        }
                        // Velocity is always applied on a successful start, even when the position
                        // is left unchanged.
                        SetRigidBodyVelocity(velocity);
                        // Anticipation must be set before StartAttack so the new attack reads the
                        // synced value.
                        Anticipation = anticipation;
                        locomotionStateFight.StartAttack(_attackId, _attackAngle, continuedAttack);
                    }
                }
            }
        }

    }

    /// <summary>
    /// Walk state for a small enemy carried by a dragonworm: the body is kinematic and has no
    /// gravity while it rides, and it only leaves the mount through a knockdown.
    /// </summary>
    public class LocomotionStateWalkDragonwormMidget : GameCharacterLocomotionState
    {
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

        private int startType_ = 0;

        protected float timer = 0.0f;
        private float timerMax = 0.0f;

        protected int walkCounter = 0;
        protected int runStopCounter = 0;

        public LocomotionStateWalkDragonwormMidget()
        {

        }

        public override void OnEnter()
        {
            // Kinematic with gravity off, so physics does not pull the rider off the parent it
            // moves with.
            Owner.RigBody.isKinematic = true;
            Owner.RigBody.useGravity = false;
            Owner.ResetActiveAttackTimer();
            Owner.ResetCharacterCollider();
            Owner.ResetBodyCollider();
            Owner.ParryWindowInactive();
            timer = 0.0f;
            Owner.StopFreezePosition();
        }

        public override void SetCustomParameters(float _parameter1, float _parameter2 = 0.0f, float _parameter3 = 0.0f, float _parameter4 = 0.0f, float _parameter5 = 0.0f)
        {
            // The local transform is zeroed on every parameter set, snapping the rider back to its
            // mount's origin.
            Owner.transform.localPosition = Vector3.zero;
            Owner.transform.localScale = Vector3.one;
            Owner.transform.localRotation = Quaternion.identity;

            // The start type is passed as a float and truncated, so a value like 30.9 becomes 30
            // (FIGHT).
            startType_ = (int)(_parameter1);

            switch (startType_)
            {
                // Only NONE and RESET change the animation; the other start types, and any unknown
                // value, leave it as it is.
                case START_TYPE_NONE:
                    Owner.StartWalkAnimation(Owner.ToWalkCrossfade, 0.0f);
                    break;
                case START_TYPE_WALK:
                case START_TYPE_EVADE:
                case START_TYPE_FIGHT:
                case START_TYPE_KNOCKDOWN_GET_UP:
                case START_TYPE_LAND:
                case START_TYPE_PARRY_STAGGER:
                    break;
                case START_TYPE_RESET:
                    Owner.ResetWalkAnimation();
                    break;
                default:
                    break;
            }
        }

        public override bool IsWalkIdle()
        {
            // Always idle, which is why the rider never fixes its synced position.
            return true;
        }

        public override void OnUpdate(float time)
        {
            var move = Owner.MoveValue;

            UpdateStandardParameters(time);
        }

        public override void OnFixedUpdate(float time)
        {

        }

        public override bool UpdateWalkSpeedAnimation(float _walkLerp, float _updatePhysicsTime)
        {
            return true;
        }

        public override bool CanFixSynchronizePosition()
        {
            return (IsWalkIdle() == false);
        }

        public override bool CanStartKnockdown()
        {
            // Hits never knock the rider down while it still has HP; a knockdown is allowed only
            // at 0 HP or below.
            return Owner.GetHp() <= 0;
        }

        public override bool StartKnockdown(bool Coop = false)
        {
            // Detaches from the mount and gives physics back control so the body can fall.
            Owner.transform.SetParent(null);
            Owner.RigBody.isKinematic = false;
            Owner.RigBody.useGravity = true;
            Owner.transform.localScale = Vector3.one;
            Owner.transform.localRotation = Quaternion.identity;
            // Once detached it stays a root object of its mount's scene and unloads with it.
            return base.StartKnockdown(Coop);
        }
    }

}
