/*
 * Drives one severed body piece as a rigidbody and animator object that takes over the state of
 * the character or piece it was cut from and then plays its own knockdown sequence. A SynchPiece
 * call resets the piece and copies movement, force, facing, height and rigidbody data from the
 * source. It then snaps the rotation to one of two yaw angles and lets the source choose a
 * knockdown, grounded or None locomotion state for the piece. Each frame, Update samples the
 * position into Velocity, refreshes the cached ground height and ticks the current locomotion
 * state, which calls back into the movement, force-decay and animation helpers here. Locomotion
 * states are created when first started and reused after that, and StartLocomotionState exits the
 * old state before it enters the new one. Buff and networking components are looked up on first
 * access and cached.
 */
using System;
using UnityEngine;
using UnityEngine.SceneManagement;
namespace SolvaVo.FreeBlades
{
    /// <summary>
    /// Takes on the hit, faction, buff and network-child contracts so that a severed piece can be
    /// addressed by the same systems as a character; most per-frame behaviour is handed to
    /// whichever SkinCut_PieceLocomotionState is current.
    /// </summary>
    public class SkinCut_Piece : MonoBehaviour, IWeaponHitTarget, IFactionMember, IBuffTarget, SolvaVo.Networking.INetworkChildBehaviour
    {
        /// <summary>
        /// Rate at which Force decays per unit of physics-scaled time in
        /// UpdateMovementPhysicsForceAnimationSpeed; with a value of 2 and a step of 0.5, Force
        /// drops by 1.
        /// </summary>
        public float Physics_Drag;
        /// <summary>
        /// When true, SynchronizeStateDefault returns at once, so the default path starts no
        /// grounded or knockdown state and the piece keeps whatever animation it already has.
        /// </summary>
        public bool LeaveSourceAnimation;

        #region LocomotionState
        /// <summary>
        /// Fallback state, created on demand and entered by StartStateMachine, StartGrounded and
        /// ForceSynchronizeStateDefault.
        /// </summary>
        protected SkinCut_PieceLocomotionState locomotionStateNone;
        /// <summary>
        /// The one active state. Air, Knockdown, CheckHit and every per-frame or collision dispatch
        /// go through it; while it is null the piece counts as not airborne, not knocked down and
        /// always hittable.
        /// </summary>
        protected SkinCut_PieceLocomotionState locomotionState;
        /// <summary>
        /// Set by StartLocomotionState to the state that was current just before the last
        /// successful switch; it is null until the first switch.
        /// </summary>
        protected SkinCut_PieceLocomotionState previousLocomotionState;

        #region LocomotionStateKnockdown
        /// <summary>
        /// Each knockdown state field below stays null until its Start method is first called. That
        /// call creates the state, assigns this piece as Owner, and later starts reuse the same
        /// instance.
        /// </summary>
        protected SkinCut_PieceLocomotionState locomotionStateKnockdownUpLaunchFront;

        protected SkinCut_PieceLocomotionState locomotionStateKnockdownUpLaunchBack;

        protected SkinCut_PieceLocomotionState locomotionStateKnockdownUpFront;

        protected SkinCut_PieceLocomotionState locomotionStateKnockdownUpBack;

        protected SkinCut_PieceLocomotionState locomotionStateKnockdownDownLaunchFront;

        protected SkinCut_PieceLocomotionState locomotionStateKnockdownDownLaunchBack;

        protected SkinCut_PieceLocomotionState locomotionStateKnockdownDownFront;

        protected SkinCut_PieceLocomotionState locomotionStateKnockdownDownBack;

        protected SkinCut_PieceLocomotionState locomotionStateKnockdownTwirlLaunchFront;

        protected SkinCut_PieceLocomotionState locomotionStateKnockdownTwirlLaunchBack;

        protected SkinCut_PieceLocomotionState locomotionStateKnockdownTwirlFront;

        protected SkinCut_PieceLocomotionState locomotionStateKnockdownTwirlBack;

        protected SkinCut_PieceLocomotionState locomotionStateKnockdownLandLaunchFront;

        protected SkinCut_PieceLocomotionState locomotionStateKnockdownLandLaunchBack;

        protected SkinCut_PieceLocomotionState locomotionStateKnockdownLandFront;

        protected SkinCut_PieceLocomotionState locomotionStateKnockdownLandBack;

        protected SkinCut_PieceLocomotionState locomotionStateKnockdownGetUpLaunchFront;

        protected SkinCut_PieceLocomotionState locomotionStateKnockdownGetUpLaunchBack;

        protected SkinCut_PieceLocomotionState locomotionStateKnockdownGetUpFront;

        protected SkinCut_PieceLocomotionState locomotionStateKnockdownGetUpBack;

        protected SkinCut_PieceLocomotionState locomotionStateKnockdownDeath;

        protected SkinCut_PieceLocomotionState locomotionStateIdleDeath;

        #endregion
        #endregion
        #region Animations List
        // Bool
        // Trigger
        // Bool Other
        // Float
        public const string ANIMATION_FLOAT_KNOCKDOWN_TYPE = "KnockdownType";
        /// <summary>
        /// Animator parameter hashes are computed once, at type initialization, through
        /// GameCharacter's helper, so each string constant and its hash must be changed together.
        /// </summary>
        public static readonly int ANIMATION_FLOAT_KNOCKDOWN_TYPE_HASH = GameCharacter.GetAnimatorParameterHash(ANIMATION_FLOAT_KNOCKDOWN_TYPE);
        // Float Other
        public const string ANIMATION_FLOAT_KNOCKDOWN_TYPE_CUT = "KnockdownCut";

        /// <summary>
        /// Hash for the KnockdownCut float, resolved the same way as the knockdown type hash.
        /// </summary>
        public static readonly int ANIMATION_FLOAT_KNOCKDOWN_TYPE_CUT_HASH = GameCharacter.GetAnimatorParameterHash(ANIMATION_FLOAT_KNOCKDOWN_TYPE_CUT);
        // Float Player
        // Int
        // Other
        public const string ANIMATION_WALK = "Walk";

        public const string ANIMATION_RUN_STOP = "Run_Stop";

        public const string ANIMATION_SNAP = "Snap";

        public const string ANIMATION_JUMP_UP = "jump_up";

        public const string ANIMATION_JUMP_FLY_DOWN = "jump_fly_down";

        public const string ANIMATION_JUMP_LAND = "jump_land";

        public const string ANIMATION_EVADE_START = "dash_start";

        public const string ANIMATION_EVADE_END = "dash_end";

        /// <summary>
        /// Played instantly on layer 0 by StartGrounded when a piece is put straight onto the
        /// ground.
        /// </summary>
        public const string ANIMATION_DIE_IDLE = "DIE_IDLE";

        public const string ANIMATION_KNOCKDOWN_LAUNCH_FRONT_UP = "knockdown_launch_front_up";

        public const string ANIMATION_KNOCKDOWN_LAUNCH_BACK_UP = "knockdown_launch_back_up";

        public const string ANIMATION_KNOCKDOWN_BACK_FLY_UP = "knockdown_back_fly_up";

        public const string ANIMATION_KNOCKDOWN_LAUNCH_FRONT_DOWN = "knockdown_launch_front_down";

        public const string ANIMATION_KNOCKDOWN_LAUNCH_BACK_DOWN = "knockdown_launch_back_down";

        public const string ANIMATION_KNOCKDOWN_FRONT_FLY_UP = "knockdown_front_fly_up";

        public const string ANIMATION_KNOCKDOWN_BACK_FLY_DOWN = "knockdown_back_fly_down";

        public const string ANIMATION_KNOCKDOWN_FRONT_FLY_DOWN = "knockdown_front_fly_down";

        public const string ANIMATION_KNOCKDOWN_LAUNCH_FRONT_TWIRL = "Knockdown_launch_twirl_front";

        public const string ANIMATION_KNOCKDOWN_LAUNCH_BACK_TWIRL = "Knockdown_launch_twirl_back";

        public const string ANIMATION_KNOCKDOWN_BACK_FLY_TWIRL = "Knockdown_twirl_back";

        public const string ANIMATION_KNOCKDOWN_FRONT_FLY_TWIRL = "Knockdown_twirl_front";

        public const string ANIMATION_KNOCKDOWN_LAUNCH_FRONT_LAND = "knockdown_launch_front_land";

        public const string ANIMATION_KNOCKDOWN_LAUNCH_BACK_LAND = "knockdown_launch_back_land";

        public const string ANIMATION_KNOCKDOWN_BACK_LAND = "knockdown_back_land";

        public const string ANIMATION_KNOCKDOWN_FRONT_LAND = "knockdown_front_land";

        public const string ANIMATION_KNOCKDOWN_LAUNCH_FRONT_GETUP = "knockdown_launch_front_getup";

        public const string ANIMATION_KNOCKDOWN_LAUNCH_BACK_GETUP = "knockdown_launch_back_getup";

        public const string ANIMATION_KNOCKDOWN_BACK_GETUP = "knockdown_back_getup";

        public const string ANIMATION_KNOCKDOWN_FRONT_GETUP = "knockdown_front_getup";

        /// <summary>
        /// Played on the Hit layer with no crossfade during every sync, which replaces any hit
        /// reaction the animator was showing on that layer.
        /// </summary>
        public const string ANIMATION_HIT_EMPTY = "New State";

        public const string ANIMATION_PARRY_STAGGER_START = "parry_hit_start";

        public const string ANIMATION_PARRY_STAGGER_END = "parry_hit_to_idle";

        #endregion
        #region Params Base
        // Base Animation Params
        [Header("Params (Auto)")]
        public GameCharacter.PlayerMood Mood;
        /// <summary>
        /// Ground layers for the height raycast while the current state is not a knockdown;
        /// CheckKnockdownGround is used instead while it is.
        /// </summary>
        public LayerMask CheckGround;
        public LayerMask CheckKnockdownGround;
        public float WalkSpeed;
        /// <summary>
        /// Height above ground beyond which SetDamageForce takes the air push values instead of the
        /// ground ones.
        /// </summary>
        public float LandHeight;
        /// <summary>
        /// Time scale for the walk-speed smoothing in UpdateMovementWalkAnimationSpeed;
        /// AddStopframe sets it to 0 and RemoveStopframe sets it back to 1.
        /// </summary>
        public float StopFrameMultiply;
        /// <summary>
        /// Time scale for force decay and force-driven translation; AddStopframe zeroes it only
        /// when StopframeIgnorePhysics is set.
        /// </summary>
        public float StopFramePhysicsMultiply;
        public float Physics_DragUp;
        // Force
        private bool ForcePositive_;
        /// <summary>
        /// Horizontal push magnitude. Any value above zero counts as an active push
        /// (IsPhysicsForce); it decays by Physics_Drag and is capped by ForceMax when applied.
        /// </summary>
        public float Force;
        public float ForceUp;
        /// <summary>
        /// Upper bound on the speed actually applied from Force; Force itself may be larger and
        /// still decays from its full value.
        /// </summary>
        public float ForceMax;
        /// <summary>
        /// Stopframe duration recorded by AddStopframe and cleared by RemoveStopframe.
        /// </summary>
        public float Stopframe;
        public float StopframeWait;
        /// <summary>
        /// Decides whether a stopframe also freezes the physics push and not only the animation.
        /// </summary>
        public bool StopframeIgnorePhysics;
        // Movement
        public float MoveVelocity = 0f;
        /// <summary>
        /// Velocity estimated from sampled positions in SetVelocity, not read from the rigidbody.
        /// </summary>
        public Vector3 Velocity;
        public Vector3 LastPos;
        // Knockdown
        #endregion
        #region Params Knockdown
        // Knockdown Animation Params
        [Header("Knockdown (Auto)")]
        public float KnockdownStay;
        /// <summary>
        /// Set to the source's get-up time when syncing from a GameCharacter, and copied as is when
        /// syncing from another piece.
        /// </summary>
        public float KnockdownStandUpBefore;
        /// <summary>
        /// Ground height below which IsUnderKnockDownHeight reports true.
        /// </summary>
        public float KnockDownLandHeight = 0f;
        /// <summary>
        /// Mirrors ForcePositive when a knockdown starts; true selects the Back state variants in
        /// StartKnockdown and SynchKnockdown.
        /// </summary>
        public bool KnockdownPositiveDir;
        public bool KnockdownLaunch;
        /// <summary>
        /// Set from the hitbox or the source; SynchKnockdown acts only while it is true, and it
        /// clears the flag when it does.
        /// </summary>
        public bool KnockdownTwirl;
        public float KnockdownStayTime;
        #endregion
        #region Params Objects
        // Base Objects
        [Header("Objects")]
        [Space(10)]
        public Animator Anim;
        /// <summary>
        /// Rigidbody that force pushes, walk velocity and synchronization write to; OnEnable and
        /// OnDisable check it before use.
        /// </summary>
        public Rigidbody RigBody;
        /// <summary>
        /// SkinCut used by ShowHitFxBlood to spawn hit effects.
        /// </summary>
        public SkinCut SkinCuter;
        #endregion
        #region Params

        [Header("Config")]
        public Vector2 MultiplyLaunchForce_Stay = Vector2.one;
        public Vector2 MultiplyLaunchForce_Cutoff = Vector2.one;
        public Vector2 MultiplyLaunchForceUp_Stay = Vector2.one;
        public Vector2 MultiplyLaunchForceUp_Cutoff = Vector2.one;
        /// <summary>
        /// Knockdown multiplier ranges; the non-launch Up sync methods always use the Stay pair,
        /// whatever IsStay is.
        /// </summary>
        public Vector2 MultiplyKnockdownForce_Stay = Vector2.one;
        public Vector2 MultiplyKnockdownForce_Cutoff = Vector2.one;
        public Vector2 MultiplyKnockdownForceUp_Stay = Vector2.one;
        public Vector2 MultiplyKnockdownForceUp_Cutoff = Vector2.one;
        /// <summary>
        /// Ranges from which StartKnockdown rolls absolute Force and ForceUp values; they do not
        /// multiply existing values.
        /// </summary>
        public Vector2 MultiplyIdleForce = Vector2.one;
        public Vector2 MultiplyIdleForceUp = Vector2.one;
        /// <summary>
        /// Absolute ranges used by StartGrounded; with the default zero vectors, a grounded piece
        /// gets a Force of 0 and therefore no push.
        /// </summary>
        public Vector2 MultiplyIdleGroundedForce = Vector2.zero;
        public Vector2 MultiplyIdleGroundedForceUp = Vector2.zero;
        public Vector2 MultiplyLegsCutoffForce = Vector2.zero;
        /// <summary>
        /// Becomes ForceMax in StartKnockdown and SynchKnockdown.
        /// </summary>
        public float IdleMaxSpeed = 1f;
        /// <summary>
        /// Becomes ForceMax in StartGrounded.
        /// </summary>
        public float IdleMaxSpeedGrounded = 1f;
        public float KnockdownCrossfades = 0.2f;
        #endregion

        #region Methods Animations
        /// <summary>
        /// Reports true only when layer 0 is not blending, the current animator state has reached
        /// at least 90% of its normalized length, and the current locomotion state is not airborne.
        /// During any transition it is false.
        /// </summary>
        public bool DeathAnimationFinished()
        {
            if (!Anim.IsInTransition(0))
            {
                // normalizedTime goes past 1 on looping states, so a looping clip also passes this
                // check after its first cycle.
                if (Anim.GetCurrentAnimatorStateInfo(0).normalizedTime >= 0.9f)
                {
                    // A piece still in the air is not treated as finished, even if its clip has
                    // ended.
                    return !Air();
                }
            }
            return false;
        }
        #endregion
        #region Movement Methods
        public bool Air()
        {
            // With no current state, the piece reports that it is not in the air.
            return this.locomotionState != null && this.locomotionState.Air();
        }

        public bool Knockdown()
        {
            return this.locomotionState != null && this.locomotionState.Knockdown();
        }
        #endregion
        #region Implements IGameCharacter
        public bool ForcePositive
        {
            get { return ForcePositive_; }
            set { ForcePositive_ = value; }
        }

        /// <summary>
        /// A push counts as active only while Force is strictly above zero; zero and negative
        /// values both mean no push.
        /// </summary>
        public bool IsPhysicsForce()
        {
            return Force > 0;
        }
        #endregion
        #region Freeblade PlayerControls

        /// <summary>
        /// Input vector.
        /// </summary>
        public Vector3 GameMoveVector { get; set; }

        /// <summary>
        /// Move power/speed.
        /// </summary>
        public float MoveValue { get; set; }

        /// <summary>
        /// If true, movement direction is locked, 
        /// which prevents changing the active movement
        /// direction until new move vector input is non-zero.
        /// </summary>
        public bool MoveDirectionLocked { get; set; }
        #endregion

        #region Override OverridePlayer
        /// <summary>
        /// Called by ResetPlayer on Start and on each SynchPiece variant. It reaches only the
        /// InitLocomotionStates hook, which is empty in this class, so states are otherwise built
        /// when first started.
        /// </summary>
        protected virtual void InitStateMachine()
        {
            this.InitLocomotionStates();
        }

        protected virtual void StartStateMachine()
        {
            // Enters the None state and creates it first if needed.
            this.StartLocomotionStateNone();
        }
        #endregion

        #region Base Methods
        /// <summary>
        /// When the object becomes enabled and active.
        /// </summary>
        private void OnEnable()
        {
            if (this.RigBody)
            {
                // Clears linear and angular motion and puts the body to sleep, so a re-enabled
                // piece does not keep velocity from its previous use.
                this.RigBody.velocity = Vector3.zero;
                this.RigBody.angularVelocity = Vector3.zero;
                RigBody.Sleep();
            }
        }

        /// <summary>
        /// When the object becomes disabled or inactive.
        /// </summary>
        private void OnDisable()
        {
            if (this.RigBody&& this.gameObject)
            {
                // Same reset as OnEnable, applied when the piece is switched off.
                this.RigBody.velocity = Vector3.zero;
                this.RigBody.angularVelocity = Vector3.zero;
                RigBody.Sleep();
            }
        }
        #endregion

        #region Unity MonoBehaviorMethods

        /// <summary>
        /// At the first frame, when the component is being initialized.
        /// </summary>
        private void Start()
        {
            // Only builds the state machine and buffs; no locomotion state is entered here, so
            // locomotionState stays null until a sync or knockdown call starts one.
            this.ResetPlayer();
        }

        private void ResetPlayer()
        {
            // Reinitialization does not clear locomotionState, so the SynchPiece variants that
            // call this keep any state already running until their sync step replaces it.
            this.InitStateMachine();
            this.InitBuffs();
        }

        private string TestAnimation = "";

        /// <summary>
        /// Every frame.
        /// </summary>
        private void Update()
        {
            // Set velocity
            this.SetVelocity(Time.deltaTime);
            // Check ground
            this.UpdateHeight();
            // Implement OnUpdate in Current state.
            this.OnUpdateStateMachine(Time.deltaTime);
        }

        /// <summary>
        /// Every frame after processing all Update() methods.
        /// </summary>
        private void LateUpdate()
        {
            // Runs the current state's late step after every Update has run, including this
            // piece's own velocity and height refresh.
            this.OnLateUpdateStateMachine(Time.deltaTime);
            if (!string.IsNullOrEmpty(this.TestAnimation))
            {
                string anim = TestAnimation;
                if (!this.IsAnimationPlaying(anim))
                {
                    this.StartAnimation(anim, 0, 0);
                }
                else
                    TestAnimation = "";
            }
        }

        /// <summary>
        /// Every frame for all states for the object.
        /// </summary>
        /// <param name="time"></param>
        protected virtual void OnUpdateStateMachine(float time)
        {
            // Implement OnUpdate in Current State.
            if (this.locomotionState != null)
            {
                // With no current state, per-frame logic is skipped entirely.
                this.locomotionState.OnUpdate(time);
            }
        }

        protected virtual void OnLateUpdateStateMachine(float time)
        {
            // Implement OnLateUpdate in Current State.
            if (this.locomotionState != null)
            {
                this.locomotionState.OnLateUpdate(time);
            }
        }

        protected virtual void OnFixedUpdateStateMachine(float time)
        {
            // Implement OnFixedUpdate in Current State.
            if (this.locomotionState != null)
            {
                // Fixed-step dispatch follows the same rule: forward to the current state, or do
                // nothing.
                this.locomotionState.OnFixedUpdate(time);
            }
        }

        /// <summary>
        /// When this collider/rigidbody has begun touching another rigidbody/collider.
        /// </summary>
        /// <param name="collisionInfo"></param>
        protected virtual void DoCollisionEnterStateMachine(Collision collisionInfo)
        {
            if (this.locomotionState != null)
            {
                // All the collision and trigger dispatchers in this region follow the same rule:
                // forward to the current state, or drop the event when there is none.
                this.locomotionState.DoCollisionEnter(collisionInfo);
            }
        }

        /// <summary>
        /// When this collider/rigidbody has stopped touching another rigidbody/collider.
        /// </summary>
        /// <param name="collisionInfo"></param>
        protected virtual void DoCollisionExitStateMachine(Collision collisionInfo)
        {
            if (this.locomotionState != null)
            {
                this.locomotionState.DoCollisionExit(collisionInfo);
            }
        }

        /// <summary>
        /// When this collider/rigidbody has touched another rigidbody/collider until exit.
        /// </summary>
        /// <param name="collisionInfo"></param>
        protected virtual void DoCollisionStayStateMachine(Collision collisionInfo)
        {
            if (this.locomotionState != null)
            {
                this.locomotionState.DoCollisionStay(collisionInfo);
            }
        }

        /// <summary>
        /// When the CharacterController hits a collider while performing a Move.
        /// </summary>
        /// <param name="collider"></param>
        protected virtual void DoControllerColliderHitStateMachine(ControllerColliderHit collider)
        {
            if (this.locomotionState != null)
            {
                this.locomotionState.DoControllerColliderHit(collider);
            }
        }
        protected virtual void DoTriggerEnterStateMachine(Collider other)
        {
            if (this.locomotionState != null)
            {
                this.locomotionState.DoTriggerEnter(other);
            }
        }
        protected virtual void DoTriggerExitStateMachine(Collider other)
        {
            if (this.locomotionState != null)
            {
                this.locomotionState.DoTriggerExit(other);
            }
        }
        protected virtual void DoTriggerStayStateMachine(Collider other)
        {
            if (this.locomotionState != null)
            {
                this.locomotionState.DoTriggerStay(other);
            }
        }
        #endregion

        #region State Machine

        #region LocomotionState StateMachine

        /// <summary>
        /// Inits locomotion state machines.
        /// </summary>
        protected virtual void InitLocomotionStates()
        {

        }

        /// <summary>
        /// Rejects a null target and returns false without touching the current state.
        /// </summary>
        protected virtual bool StartLocomotionState(SkinCut_PieceLocomotionState _locomotionState)
        {
            if (_locomotionState == null)
            {
                return false;
            }
            if (this.locomotionState != null)
            {
                // The old state exits before the new one enters, so OnExit always runs before the
                // next OnEnter; passing the already-current state exits and then re-enters that
                // same instance.
                this.locomotionState.OnExit();
            }
            // Previous is recorded only on a successful switch, so a rejected null start leaves it
            // unchanged.
            this.previousLocomotionState = this.locomotionState;
            this.locomotionState = _locomotionState;
            this.locomotionState.OnEnter();
            return true;
        }

        #region Method None
        /// <summary>
        /// Inits LocomotionStateNone.
        /// </summary>
        public void InitLocomotionStateNone()
        {
            // Creates a fresh state and wires its Owner; calling this again replaces the cached
            // instance and drops the old one.
            this.locomotionStateNone = new SkinCut_LocomotionStateNone();
            this.locomotionStateNone.Owner = this;
        }
        /// <summary>
        /// Starts default state.
        /// </summary>
        public bool StartLocomotionStateNone()
        {
            // The state is built on the first start and reused afterwards; every knockdown Start
            // method below uses the same pattern.
            if (this.locomotionStateNone == null)
            {
                this.InitLocomotionStateNone();
            }
            return this.StartLocomotionState(this.locomotionStateNone);
        }
        #endregion
        #region Method KnockdownUpFront
        /// <summary>
        /// Inits LocomotionStateKnockdownUpFront.
        /// </summary>
        public void InitLocomotionStateKnockdownUpFront()
        {
            this.locomotionStateKnockdownUpFront = new SkinCut_LocomotionStateKnockdownUpFront();
            this.locomotionStateKnockdownUpFront.Owner = this;
        }

        /// <summary>
        /// Starts LocomotionStateKnockdownUpFront.
        /// </summary>
        public bool StartLocomotionStateKnockdownUpFront()
        {
            if (this.locomotionStateKnockdownUpFront == null)
            {
                this.InitLocomotionStateKnockdownUpFront();
            }
            // The state is non-null at this point, so the result is true and the previous state
            // has been exited.
            return this.StartLocomotionState(this.locomotionStateKnockdownUpFront);
        }
        #endregion
        #region Method KnockdownUpBack
        /// <summary>
        /// Inits LocomotionStateKnockdownUpBack.
        /// </summary>
        public void InitLocomotionStateKnockdownUpBack()
        {
            this.locomotionStateKnockdownUpBack = new SkinCut_LocomotionStateKnockdownUpBack();
            this.locomotionStateKnockdownUpBack.Owner = this;
        }

        /// <summary>
        /// Starts LocomotionStateKnockdownUpBack.
        /// </summary>
        public bool StartLocomotionStateKnockdownUpBack()
        {
            if (this.locomotionStateKnockdownUpBack == null)
            {
                this.InitLocomotionStateKnockdownUpBack();
            }
            return this.StartLocomotionState(this.locomotionStateKnockdownUpBack);
        }
        #endregion
        #region Method KnockdownUpLaunchFront
        /// <summary>
        /// Inits LocomotionStateKnockdownUpLaunchFront.
        /// </summary>
        public void InitLocomotionStateKnockdownUpLaunchFront()
        {
            this.locomotionStateKnockdownUpLaunchFront = new SkinCut_LocomotionStateKnockdownUpLaunchFront();
            this.locomotionStateKnockdownUpLaunchFront.Owner = this;
        }

        /// <summary>
        /// Starts LocomotionStateKnockdownUpLaunchFront.
        /// </summary>
        public bool StartLocomotionStateKnockdownUpLaunchFront()
        {
            if (this.locomotionStateKnockdownUpLaunchFront == null)
            {
                this.InitLocomotionStateKnockdownUpLaunchFront();
            }
            return this.StartLocomotionState(this.locomotionStateKnockdownUpLaunchFront);
        }
        #endregion
        #region Method KnockdownUpLaunchBack
        /// <summary>
        /// Inits LocomotionStateKnockdownUpLaunchBack.
        /// </summary>
        public void InitLocomotionStateKnockdownUpLaunchBack()
        {
            this.locomotionStateKnockdownUpLaunchBack = new SkinCut_LocomotionStateKnockdownUpLaunchBack();
            this.locomotionStateKnockdownUpLaunchBack.Owner = this;
        }

        /// <summary>
        /// Starts LocomotionStateKnockdownUpLaunchBack.
        /// </summary>
        public bool StartLocomotionStateKnockdownUpLaunchBack()
        {
            if (this.locomotionStateKnockdownUpLaunchBack == null)
            {
                this.InitLocomotionStateKnockdownUpLaunchBack();
            }
            return this.StartLocomotionState(this.locomotionStateKnockdownUpLaunchBack);
        }
        #endregion
        #region Method KnockdownDownLaunchFront
        /// <summary>
        /// Inits LocomotionStateKnockdownDownLaunchFront.
        /// </summary>
        public void InitLocomotionStateKnockdownDownLaunchFront()
        {
            this.locomotionStateKnockdownDownLaunchFront = new SkinCut_LocomotionStateKnockdownDownLaunchFront();
            this.locomotionStateKnockdownDownLaunchFront.Owner = this;
        }

        /// <summary>
        /// Starts LocomotionStateKnockdownDownLaunchFront.
        /// </summary>
        public bool StartLocomotionStateKnockdownDownLaunchFront()
        {
            if (this.locomotionStateKnockdownDownLaunchFront == null)
            {
                this.InitLocomotionStateKnockdownDownLaunchFront();
            }
            return this.StartLocomotionState(this.locomotionStateKnockdownDownLaunchFront);
        }
        #endregion
        #region Method KnockdownDownLaunchBack
        /// <summary>
        /// Inits LocomotionStateKnockdownDownLaunchBack.
        /// </summary>
        public void InitLocomotionStateKnockdownDownLaunchBack()
        {
            this.locomotionStateKnockdownDownLaunchBack = new SkinCut_LocomotionStateKnockdownDownLaunchBack();
            this.locomotionStateKnockdownDownLaunchBack.Owner = this;
        }

        /// <summary>
        /// Starts LocomotionStateKnockdownDownLaunchBack.
        /// </summary>
        public bool StartLocomotionStateKnockdownDownLaunchBack()
        {
            if (this.locomotionStateKnockdownDownLaunchBack == null)
            {
                this.InitLocomotionStateKnockdownDownLaunchBack();
            }
            return this.StartLocomotionState(this.locomotionStateKnockdownDownLaunchBack);
        }
        #endregion
        #region Method KnockdownDownFront
        /// <summary>
        /// Inits LocomotionStateKnockdownDownFront.
        /// </summary>
        public void InitLocomotionStateKnockdownDownFront()
        {
            this.locomotionStateKnockdownDownFront = new SkinCut_LocomotionStateKnockdownDownFront();
            this.locomotionStateKnockdownDownFront.Owner = this;
        }

        /// <summary>
        /// Starts LocomotionStateKnockdownDownFront.
        /// </summary>
        public bool StartLocomotionStateKnockdownDownFront()
        {
            if (this.locomotionStateKnockdownDownFront == null)
            {
                this.InitLocomotionStateKnockdownDownFront();
            }
            return this.StartLocomotionState(this.locomotionStateKnockdownDownFront);
        }
        #endregion
        #region Method KnockdownDownBack
        /// <summary>
        /// Inits LocomotionStateKnockdownDownBack.
        /// </summary>
        public void InitLocomotionStateKnockdownDownBack()
        {
            this.locomotionStateKnockdownDownBack = new SkinCut_LocomotionStateKnockdownDownBack();
            this.locomotionStateKnockdownDownBack.Owner = this;
        }

        /// <summary>
        /// Starts LocomotionStateKnockdownDownBack.
        /// </summary>
        public bool StartLocomotionStateKnockdownDownBack()
        {
            if (this.locomotionStateKnockdownDownBack == null)
            {
                this.InitLocomotionStateKnockdownDownBack();
            }
            return this.StartLocomotionState(this.locomotionStateKnockdownDownBack);
        }
        #endregion
        #region Method KnockdownTwirllLaunchFront
        /// <summary>
        /// Inits LocomotionStateKnockdownTwirlLaunchFront.
        /// </summary>
        public void InitLocomotionStateKnockdownTwirlLaunchFront()
        {
            this.locomotionStateKnockdownTwirlLaunchFront = new SkinCut_LocomotionStateKnockdownTwirlLaunchFront();
            this.locomotionStateKnockdownTwirlLaunchFront.Owner = this;
        }

        /// <summary>
        /// Starts LocomotionStateKnockdownTwirlLaunchFront.
        /// </summary>
        public bool StartLocomotionStateKnockdownTwirlLaunchFront()
        {
            if (this.locomotionStateKnockdownTwirlLaunchFront == null)
            {
                this.InitLocomotionStateKnockdownTwirlLaunchFront();
            }
            return this.StartLocomotionState(this.locomotionStateKnockdownTwirlLaunchFront);
        }
        #endregion
        #region Method KnockdownTwirllLaunchBack
        /// <summary>
        /// Inits LocomotionStateKnockdownTwirlLaunchBack.
        /// </summary>
        public void InitLocomotionStateKnockdownTwirlLaunchBack()
        {
            this.locomotionStateKnockdownTwirlLaunchBack = new SkinCut_LocomotionStateKnockdownTwirlLaunchBack();
            this.locomotionStateKnockdownTwirlLaunchBack.Owner = this;
        }

        /// <summary>
        /// Starts LocomotionStateKnockdownTwirlLaunchBack.
        /// </summary>
        public bool StartLocomotionStateKnockdownTwirlLaunchBack()
        {
            if (this.locomotionStateKnockdownTwirlLaunchBack == null)
            {
                this.InitLocomotionStateKnockdownTwirlLaunchBack();
            }
            return this.StartLocomotionState(this.locomotionStateKnockdownTwirlLaunchBack);
        }
        #endregion
        #region Method KnockdownTwirlFront
        /// <summary>
        /// Inits LocomotionStateKnockdownTwirlFront.
        /// </summary>
        public void InitLocomotionStateKnockdownTwirlFront()
        {
            this.locomotionStateKnockdownTwirlFront = new SkinCut_LocomotionStateKnockdownTwirlFront();
            this.locomotionStateKnockdownTwirlFront.Owner = this;
        }

        /// <summary>
        /// Starts LocomotionStateKnockdownTwirlFront.
        /// </summary>
        public bool StartLocomotionStateKnockdownTwirlFront()
        {
            if (this.locomotionStateKnockdownTwirlFront == null)
            {
                this.InitLocomotionStateKnockdownTwirlFront();
            }
            return this.StartLocomotionState(this.locomotionStateKnockdownTwirlFront);
        }
        #endregion
        #region Method KnockdownTwirlBack
        /// <summary>
        /// Inits LocomotionStateKnockdownTwirlBack.
        /// </summary>
        public void InitLocomotionStateKnockdownTwirlBack()
        {
            this.locomotionStateKnockdownTwirlBack = new SkinCut_LocomotionStateKnockdownTwirlBack();
            this.locomotionStateKnockdownTwirlBack.Owner = this;
        }

        /// <summary>
        /// Starts LocomotionStateKnockdownTwirlBack.
        /// </summary>
        public bool StartLocomotionStateKnockdownTwirlBack()
        {
            if (this.locomotionStateKnockdownTwirlBack == null)
            {
                this.InitLocomotionStateKnockdownTwirlBack();
            }
            return this.StartLocomotionState(this.locomotionStateKnockdownTwirlBack);
        }
        #endregion
        #region Method KnockdownLandLaunchFront
        /// <summary>
        /// Inits LocomotionStateKnockdownLandLaunchFront.
        /// </summary>
        public void InitLocomotionStateKnockdownLandLaunchFront()
        {
            this.locomotionStateKnockdownLandLaunchFront = new SkinCut_LocomotionStateKnockdownLandLaunchFront();
            this.locomotionStateKnockdownLandLaunchFront.Owner = this;
        }

        /// <summary>
        /// Starts LocomotionStateKnockdownLandLaunchFront.
        /// </summary>
        public bool StartLocomotionStateKnockdownLandLaunchFront()
        {
            if (this.locomotionStateKnockdownLandLaunchFront == null)
            {
                this.InitLocomotionStateKnockdownLandLaunchFront();
            }
            return this.StartLocomotionState(this.locomotionStateKnockdownLandLaunchFront);
        }
        #endregion
        #region Method KnockdownLandLaunchBack
        /// <summary>
        /// Inits LocomotionStateKnockdownLandLaunchBack.
        /// </summary>
        public void InitLocomotionStateKnockdownLandLaunchBack()
        {
            this.locomotionStateKnockdownLandLaunchBack = new SkinCut_LocomotionStateKnockdownLandLaunchBack();
            this.locomotionStateKnockdownLandLaunchBack.Owner = this;
        }

        /// <summary>
        /// Starts LocomotionStateKnockdownLandLaunchBack.
        /// </summary>
        public bool StartLocomotionStateKnockdownLandLaunchBack()
        {
            if (this.locomotionStateKnockdownLandLaunchBack == null)
            {
                this.InitLocomotionStateKnockdownLandLaunchBack();
            }
            return this.StartLocomotionState(this.locomotionStateKnockdownLandLaunchBack);
        }
        #endregion
        #region Method KnockdownLandFront
        /// <summary>
        /// Inits LocomotionStateKnockdownLandFront.
        /// </summary>
        public void InitLocomotionStateKnockdownLandFront()
        {
            this.locomotionStateKnockdownLandFront = new SkinCut_LocomotionStateKnockdownLandFront();
            this.locomotionStateKnockdownLandFront.Owner = this;
        }

        /// <summary>
        /// Starts LocomotionStateKnockdownLandFront.
        /// </summary>
        public bool StartLocomotionStateKnockdownLandFront()
        {
            if (this.locomotionStateKnockdownLandFront == null)
            {
                this.InitLocomotionStateKnockdownLandFront();
            }
            return this.StartLocomotionState(this.locomotionStateKnockdownLandFront);
        }
        #endregion
        #region Method KnockdownLandBack
        /// <summary>
        /// Inits LocomotionStateKnockdownLandBack.
        /// </summary>
        public void InitLocomotionStateKnockdownLandBack()
        {
            this.locomotionStateKnockdownLandBack = new SkinCut_LocomotionStateKnockdownLandBack();
            this.locomotionStateKnockdownLandBack.Owner = this;
        }

        /// <summary>
        /// Starts LocomotionStateKnockdownLandBack.
        /// </summary>
        public bool StartLocomotionStateKnockdownLandBack()
        {
            if (this.locomotionStateKnockdownLandBack == null)
            {
                this.InitLocomotionStateKnockdownLandBack();
            }
            return this.StartLocomotionState(this.locomotionStateKnockdownLandBack);
        }
        #endregion
        #endregion
        #endregion

        #region Implements IFactionMember
        /// <summary>
        /// The faction is the Mood copied from the source during synchronization.
        /// </summary>
        public GameCharacter.PlayerMood Faction()
        {
            return this.Mood;
        }

        public virtual bool IsEnemy(IFactionMember _factionMember)
        {
            // Enemy status is decided by GameCharacter.IsEnemy from this piece's Mood and the
            // other member.
            return GameCharacter.IsEnemy(this.Mood, _factionMember);
        }
        #endregion

        public bool CheckHit(WeaponHitbox WeaponHitBox, int checkNumber)
        {
            // With no current state the piece is always hittable; otherwise the state decides for
            // this hitbox and check number.
            return this.locomotionState == null || this.locomotionState.CheckHit(WeaponHitBox, checkNumber);
        }

        #region NetworkObject
        private NetworkObject networkObject_;

        public NetworkObject GetNetworkObject()
        {
            // The first access triggers the shared component lookup; later calls return the cached
            // reference, which may be null.
            if (!this.initializedComponents)
            {
                this.InitializeComponents();
            }
            return this.networkObject_;
        }
        #endregion
        #region Methods ForceRotation

        public void ForceRotationEnd()
        {
        }

        /// <summary>
        /// Facing flag copied from the source; ForceRotation turns it into a yaw of 0 degrees
        /// (right) or 180 degrees (left).
        /// </summary>
        private bool FacingLeft;

        public bool IsFacingLeft()
        {
            return this.FacingLeft;
        }

        public bool IsFacingRight()
        {
            return !this.FacingLeft;
        }

        public bool StartFacingRight()
        {
            // Returns true only if the facing actually changed; a piece already facing right gets
            // false and no change.
            if (!this.IsFacingRight())
            {
                this.FacingLeft = false;
                return true;
            }
            return false;
        }

        public bool StartFacingLeft()
        {
            // Same rule for the left side: true only when the flag flips.
            if (!this.IsFacingLeft())
            {
                this.FacingLeft = true;
                return true;
            }
            return false;
        }

        public void InvertPlayer()
        {
            // Flips only the flag; the transform does not rotate until ForceRotation runs.
            if (this.IsFacingLeft())
            {
                this.StartFacingRight();
            }
            else
            {
                this.StartFacingLeft();
            }
        }
        #endregion

        #region Base Properties
        #region Methos Raycast
        /// <summary>
        /// Max search length raycast.
        /// </summary>
		private const float GroundSearchDistance = 15f;
        /// <summary>
        /// Begin raycast search length.
        /// </summary>
		private const float GroundSearchBegin = 0.1f;
        /// <summary>
		/// Gets the height.
		/// </summary>
		/// <returns>The height.</returns>
		public float GetHeight()
        {
            // LastHeightCheck starts at -2 to mark that no height has been measured yet, and any
            // value below -1 forces a fresh raycast. UpdateHeight itself only ever writes values
            // from 0 to 15.
            if (this.LastHeightCheck < -1f)
            {
                this.UpdateHeight();
            }
            return LastHeightCheck;
        }
        /// <summary>
        /// Cached ground height. A sync copies the source's value, which is used until the next
        /// refresh.
        /// </summary>
        public float LastHeightCheck = -2f;
        Vector3 previousUpdateHeightPosition;
        bool previousUpdateHeightState;
        /// <summary>
        /// Starts far in the past so that the first UpdateHeight is never throttled.
        /// </summary>
        float previousUpdateHeightTime = -100;
        /// <summary>
        /// Shortest realtime gap between raycasts while neither position nor knockdown state has
        /// changed.
        /// </summary>
        const float updateHeightTime = 0.1f;
        // Update height...
        private void UpdateHeight()
        {
            // Works from the pivot position and the current knockdown flag, because each of them
            // changes which cached result is still valid.
            Vector3 position = transform.position;
            bool knockdown = this.Knockdown();
            float ctime = Time.realtimeSinceStartup;
            // Skips the raycast only when the knockdown flag, the exact position and a realtime
            // window under 0.1 s all match the last check; any movement or state change forces a
            // new cast. Realtime is used, so Time.timeScale does not stretch the window.
            if (previousUpdateHeightState == knockdown && previousUpdateHeightPosition.x == position.x && previousUpdateHeightPosition.y == position.y && previousUpdateHeightPosition.z == position.z &&
                Mathf.Abs(previousUpdateHeightTime - ctime) <  updateHeightTime)
            {
                return;
            }
            // The throttle inputs are stored before the cast, so a miss is cached as well.
            previousUpdateHeightPosition = position;
            previousUpdateHeightState = knockdown;
            previousUpdateHeightTime = ctime;
            RaycastHit raycastHit;
            // Knocked-down pieces probe CheckKnockdownGround and not CheckGround.
            if (knockdown)
            {
                // The ray starts 0.1 above the pivot and searches 15 down. The height is the
                // pivot's y minus the hit's y minus 0.1, clamped to 0..15: a pivot at y 2.0 with a
                // hit at y 0.5 gives 2.0 - 0.5 - 0.1 = 1.4, and a hit above pivot y - 0.1 clamps
                // to 0.
                if (Physics.Raycast(position + Vector3.up * GroundSearchBegin, Vector3.down, out raycastHit, SkinCut_Piece.GroundSearchDistance, this.CheckKnockdownGround))
                {
                    LastHeightCheck = Mathf.Clamp(position.y - raycastHit.point.y - SkinCut_Piece.GroundSearchBegin, 0f, SkinCut_Piece.GroundSearchDistance);
                    return;
                }
            }
            else if (Physics.Raycast(position + Vector3.up * GroundSearchBegin, Vector3.down, out raycastHit, SkinCut_Piece.GroundSearchDistance, this.CheckGround))
            {
                // Same formula as the knockdown case, using the normal ground mask.
                LastHeightCheck = Mathf.Clamp(position.y - raycastHit.point.y - SkinCut_Piece.GroundSearchBegin, 0f, SkinCut_Piece.GroundSearchDistance);
                return;
            }
            // No ground within range counts as the maximum height of 15.
            LastHeightCheck = SkinCut_Piece.GroundSearchDistance;
        }

        public bool IsOverLandHeight()
        {
            // Reads the height measured by the last Update rather than casting again; the
            // comparison is strict, so a height equal to LandHeight counts as not over it.
            return GetHeight() > LandHeight;
        }

        public bool IsUnderKnockDownHeight()
        {
            // Strictly below, so a height equal to KnockDownLandHeight does not count.
            return GetHeight() < KnockDownLandHeight;
        }
        #endregion
        #region Methods Damage
        public void SetDamageForce(WeaponHitbox LastDamageHitbox)
        {
            // Copies the launch and twirl flags and the speed cap, then picks air or ground push
            // values by whether the last measured height exceeds LandHeight.
            this.KnockdownLaunch = LastDamageHitbox.Knockdown_Launch;
            this.KnockdownTwirl = LastDamageHitbox.Knockdown_Twirl;
            this.ForceMax = LastDamageHitbox.Push_MaxSpeed;
            if (IsOverLandHeight())
            {
                this.Force = LastDamageHitbox.PushAir_Knockdown;
                this.ForceUp = LastDamageHitbox.PushUpAir_Knockdown;
            }
            else
            {
                // Ground push values apply at or below LandHeight, so a height exactly equal to
                // LandHeight uses these.
                this.Force = LastDamageHitbox.Push_Knockdown;
                this.ForceUp = LastDamageHitbox.PushUp_Knockdown;
            }
        }

        public void SetForcePositiove(WeaponHitbox LastDamageHitbox)
        {
            // The push direction is positive when the hitbox direction matches the facing. A
            // positive hitbox with a right-facing piece gives true, and so does a negative hitbox
            // with a left-facing one; a positive hitbox with a left-facing piece gives false.
            if (LastDamageHitbox.PositiveDir != this.IsFacingRight())
            {
                this.ForcePositive = false;
                this.KnockdownPositiveDir = false;
            }
            else
            {
                this.ForcePositive = true;
                this.KnockdownPositiveDir = true;
            }
        }

        public void ShowHitFxBlood(WeaponHitbox LastDamageHitbox)
        {
            // The effect is placed at the hit point that SkinCut computes from the hitbox and this
            // piece's position, and it is oriented along the hitbox's forward axis with world up.
            this.SkinCuter.RunFxAction(LastDamageHitbox.HitFxType, LastDamageHitbox.HitFxBloodId, SkinCut.GetHitboxHitPoint(LastDamageHitbox, transform.position), Quaternion.LookRotation(LastDamageHitbox.gameObject.transform.forward, Vector3.up));
        }

        public void StartHitState()
        {
            // Knockdown takes priority; if the state refuses it, an interrupt is tried instead,
            // and if both are refused the hit changes no state. A current state is required here.
            if (this.locomotionState.CanStartKnockdown())
            {
                this.locomotionState.StartKnockdown();
            }
            else
            {
                if (this.locomotionState.CanInterruptOnHit())
                {
                    this.locomotionState.InterruptOnHit();
                }
            }
        }
        #endregion
        #region Methods Controls
        public static Vector3 GetGameMoveVector(Vector2 _moveVector)
        {
            // Maps input (x, y) to world (y, 0, x), swapping the axes: an input of (0.3, 0.7)
            // becomes (0.7, 0, 0.3).
            return new Vector3(_moveVector.y, 0, _moveVector.x);
        }

        public void ResetMoveInput()
        {
            // Clears input on every update, so it must be supplied again before the next one; a
            // locked direction is released as well.
            this.GameMoveVector = GetGameMoveVector(Vector2.zero);
            this.MoveValue = 0;
            this.MoveDirectionLocked = false;
        }
        #endregion
        #region Methods Translate
        #region Methods Movement Animation
        private float GetActiveWalkSpeedMinPercent()
        {
            if (this.locomotionState == null)
            {
                // No state means no minimum, so any smoothed speed above zero is kept.
                return 0;
            }
            return this.locomotionState.GetActiveWalkSpeedMinPercent();
        }
        #endregion

        #region Methods Translate
        /// <summary>
        /// Offsets the rigidbody position by speed times time through MovePosition; a speed of (0,
        /// 0, 3) over 0.5 s moves the body 1.5 along z.
        /// </summary>
        public void TranslatePlayer(Vector3 _speed, float _time)
        {
            // Translate via rigidbody.
            this.RigBody.MovePosition(this.RigBody.position + _speed * _time);
        }
        #endregion

        #region Methods Movement
        public void UpdateMovementWalkAnimationSpeed(float _time)
        {
            // Walk smoothing uses stopframe-scaled time and force decay uses physics-scaled time,
            // so a stopframe can freeze one without the other.
            float updateTime = _time * this.StopFrameMultiply;
            float updatePhysicsTime = _time * this.StopFramePhysicsMultiply;
            // Lerps toward horizontal speed divided by WalkSpeed, with a factor of 10 times the
            // scaled time, which Lerp clamps to at most 1. For Velocity (3, y, 4) and WalkSpeed 5
            // the target is 1; at time 0.02 the factor is 0.2, so 0 becomes 0.2. A
            // StopFrameMultiply of 0 freezes the value.
            this.MoveVelocity = Mathf.Lerp(this.MoveVelocity, new Vector3(this.Velocity.x, 0, this.Velocity.z).magnitude / this.WalkSpeed, 10.0f * updateTime);
            float minimumSpeed = GetActiveWalkSpeedMinPercent();
            // Values below the state's minimum percent snap to zero, so a small leftover speed
            // reads as fully stopped.
            if (this.MoveVelocity < minimumSpeed)
            {
                this.MoveVelocity = 0;
            }
            // The force push runs after the smoothing in the same call, so every walk or knockdown
            // update also advances any active push.
            UpdateMovementPhysicsForceAnimationSpeed(updatePhysicsTime);
        }

        public bool UpdateMovementPhysicsForceAnimationSpeed(float _updatePhysicsTime)
        {
            // Decays Force and either clears it or pushes the body. The result is true whenever a
            // push was active on entry, including the step that ends it.
            if (this.IsPhysicsForce())
            {
                // Force 5 with a drag of 2 over a step of 0.5 becomes 4.
                this.Force -= Physics_Drag * _updatePhysicsTime;
                if (!this.IsPhysicsForce())
                {
                    // An overshoot lands on exactly zero: Force 0.5 minus 1 becomes 0 rather than
                    // -0.5, and no push is applied on that step.
                    this.Force = 0;
                }
                else
                {
                    // Only the z component of the facing survives, so after ForceRotation (yaw 0
                    // or 180) the push runs along world +z or -z; a forward vector with no z part
                    // normalizes to zero and gives no push.
                    Vector3 vforce = transform.forward;
                    vforce.y = 0;
                    vforce.x = 0;
                    vforce.Normalize();
                    // ForcePositive pushes along the facing and otherwise against it, at a speed
                    // of min(Force, ForceMax): Force 4 with ForceMax 3 over a step of 0.5 moves
                    // the body 1.5 units.
                    if (this.ForcePositive)
                    {
                        this.TranslatePlayer(vforce * Mathf.Min(this.Force, this.ForceMax), _updatePhysicsTime);
                    }
                    else
                    {
                        this.TranslatePlayer(-vforce * Mathf.Min(this.Force, this.ForceMax), _updatePhysicsTime);
                    }
                }
                return true;
            }
            // No active push: nothing moves and Force is left as it is.
            return false;
        }

        private void UpdateMovementWalkAnimationDirection(float _time)
        {
        }
        #endregion

        #region Player Transform
        /// <summary>
        /// Visible active/desired in-game transform rotation.
        /// </summary>
        public Quaternion ActiveGameRotation { get; set; }

        /// <summary>
        /// Target in-game rotation, based on last input.
        /// </summary>
        public Quaternion TargetGameRotation { get; set; }

        private float ActiveGameRotationSlowDownSpeed;

        private void SetTargetGameRotation(Vector3 _gameMoveVector)
        {
            this.TargetGameRotation = Quaternion.LookRotation(_gameMoveVector);
        }

        private void SetTargetGameRotation(Quaternion _gameRotation)
        {
            this.TargetGameRotation = _gameRotation;
        }

        public float ActiveGameMoveValue { get; set; } = 0;

        public float TargetGameMoveValue { get; set; } = 0;

        public bool IsActiveGameMove()
        {
            // Any nonzero value, including a negative one, counts as active movement.
            return this.ActiveGameMoveValue != 0;
        }

        private float GetActiveGameMoveValue()
        {
            return this.ActiveGameMoveValue;
        }

        /// <summary>
        /// Visible vertical transform rotation.
        /// </summary>
        public Quaternion ActiveGameTransformRotation { get; set; }

        /// <summary>
        /// Visible vertical transform angle.
        /// </summary>
        public float ActiveGameTransformRotationAngle { get; set; } = 0;

        /// <summary>
        /// Target vertical transform angle, determined by slope limit.
        /// </summary>
        public float TargetGameTransformRotationAngle { get; set; } = 0;

        /// <summary>
		/// Rotates in-game avatar.
		/// </summary>
		/// <param name="_time">Time.</param>
		public void UpdateMovementWalkRotation(float _time)
        {
            // Use conditions to reduce renderer bounds update.
            if (this.transform.rotation != this.ActiveGameTransformRotation)
            {
                this.transform.rotation = this.ActiveGameTransformRotation;
            }
        }
        #endregion
        #endregion

        #region Methods Movement
        /// <summary>
        /// Simulates movement update.
        /// </summary>
        /// <param name="_time">Time.</param>
        public void UpdateMovementWalk(float _time, bool _updateWalkAnimationDirection = true)
        {
            // Reset after each frame.
            this.ResetMoveInput();

            // Order matters. Input is cleared first, then velocity, rotation and animation speed
            // are updated from the stored Active values and not from this frame's input.
            this.UpdateMovementWalkTransform(_time);

            this.UpdateMovementWalkRotation(_time);

            this.UpdateMovementWalkAnimationSpeed(_time);

            this.UpdateMovementWalkAnimationDirection(_time);
        }

        public bool UpdateMovementKnockdown(float _time)
        {
            // Captured before the reset because ResetMoveInput zeroes MoveValue; the return value
            // reports whether any input arrived since the last update.
            bool _HaveImpulse = this.MoveValue != 0;
            // Reset after each frame.
            this.ResetMoveInput();

            // The knockdown update skips walk velocity and rotation, leaving only the walk-speed
            // smoothing and the force push.
            this.UpdateMovementWalkAnimationSpeed(_time);

            this.UpdateMovementWalkAnimationDirection(_time);
            return _HaveImpulse;
        }

        public void UpdateMovementWalkTransform(float _time)
        {
            // Only the XZ velocity is set, so gravity and any vertical speed on the rigidbody are
            // kept. The speed is the rotation's forward vector times the move value times the
            // current state's max walk speed, so this path needs a current state.
            if (this.IsActiveGameMove())
            {
                // Use separate vertical velocity, or RigidBody.
                Vector3 velocity = this.ActiveGameRotation * Vector3.forward * this.GetActiveGameMoveValue() * this.locomotionState.GetActiveWalkSpeedMax();

                this.SetRigidBodyVelocityXZ(velocity);
            }
        }
        #endregion

        public bool IsAnimationPlaying(string animationName)
        {
            // Checks only the current state of layer 0, not a state being blended into.
            return this.Anim.GetCurrentAnimatorStateInfo(0).IsName(animationName);
        }
        public int GetAnimatorLayerHash(string name)
        {
            // Returns the animator layer index for the name, which Unity gives as -1 when no such
            // layer exists.
            return this.Anim.GetLayerIndex(name);
        }
        public void StartAnimation(string animationName, float CrossfadeDuration, float normalizedTime)
        {
            // Normalized time is clamped to 0..1 only on this path; the Hit layer path passes it
            // through unchanged.
            normalizedTime = Mathf.Clamp01(normalizedTime);
            this.StartLayerAnimation(0, animationName, CrossfadeDuration, normalizedTime);
        }

        public void StartAnimationHitLayer(string animationName, float CrossfadeDuration, float normalizedTime)
        {
            // The layer is looked up by the name Hit on every call.
            int _layer = this.GetAnimatorLayerHash("Hit");
            this.StartLayerAnimation(_layer, animationName, CrossfadeDuration, normalizedTime);
        }

        public void SetLayerAnimationWeight(int _layer, float _weight)
        {
            this.Anim.SetLayerWeight(_layer, _weight);
        }

        public void StartLayerAnimation(int _layer, string animationName, float CrossfadeDuration, float normalizedTime)
        {
            // A positive duration crossfades, using normalizedTime as the start offset; zero or
            // negative switches instantly with Play.
            if (CrossfadeDuration > 0)
            {
                this.Anim.CrossFade(animationName, CrossfadeDuration, _layer, normalizedTime);
            }
            else
            {
                this.Anim.Play(animationName, _layer, normalizedTime);
            }
        }

        /// <summary>
        /// Sets a float value on update input.
        /// </summary>
        /// <param name="nameHash">Parameter hash.</param>
        /// <param name="value">Value.</param>
        public void AnimationSetFloat(int nameHash, float value)
        {
            this.Anim.SetFloat(nameHash, value);
        }

        /// <summary>
        /// Gets a float value.
        /// </summary>
        /// <param name="nameHash">Parameter hash.</param>
        public float AnimationGetFloat(int nameHash)
        {
            // Reads back whatever value was last written for the hash, including values set by a
            // sync.
            return this.Anim.GetFloat(nameHash);
        }

        // Meel attack... Pause animation...
        /// <summary>
        /// Sets the animation speed.
        /// </summary>
        /// <param name="_speed">Speed.</param>
        public void SetAnimationSpeed(float _speed)
        {
            // Writes the animation speed float defined by GameCharacter; stopframes set it to 0
            // and 1 through this method.
            this.AnimationSetFloat(GameCharacter.ANIMATION_FLOAT_ANIMATION_SPEED_HASH, _speed);
        }
        #endregion
        #region Stopframe
        private void AddStopframe(float time)
        {
            // Pauses the animation and the walk smoothing; the physics push pauses only when
            // StopframeIgnorePhysics is set.
            this.Stopframe = time;
            this.SetAnimationSpeed(0);
            this.StopFrameMultiply = 0;
            if (this.StopframeIgnorePhysics)
            {
                this.StopFramePhysicsMultiply = 0;
            }
        }

        private void RemoveStopframe()
        {
            // Restores normal speed and clears both stopframe timers; every sync calls this, so a
            // new piece never starts paused.
            this.SetAnimationSpeed(1);
            this.StopFrameMultiply = 1;
            this.StopFramePhysicsMultiply = 1;
            this.Stopframe = 0;
            this.StopframeWait = 0;
        }
        #endregion
        #region Training values
        /// <summary>
        /// Rolling position buffer from GameCharacter; Velocity is taken from its samples and not
        /// from the rigidbody.
        /// </summary>
        GameCharacter.FixedMediumArray mediumArray = new GameCharacter.FixedMediumArray(150, 0.016666668f);
        public void SetVelocity(float _time)
        {
            // Called first in Update, so the states see this frame's velocity.
            mediumArray.AddFixed(transform.position, _time);
            this.Velocity = mediumArray.GetVelocity();
        }
        #endregion
        #region RigidBody Methods

        /// <summary>
        /// Gets the velocity of a rigidbody that is attached to this player.
        /// </summary>
        /// <returns>The rigid body velocity.</returns>
        public Vector3 GetRigidBodyVelocity()
        {
            return this.RigBody.velocity;
        }

        /// <summary>
        /// Sets the velocity of a rigidbody that is attached to this player.
        /// </summary>
        /// <param name="_velocity">Velocity.</param>
        public void SetRigidBodyVelocity(Vector3 _velocity)
        {
            this.RigBody.velocity = _velocity;
        }

        /// <summary>
        /// Sets the velocity of a rigidbody that is attached to this player.
        /// </summary>
        /// <param name="_velocity2">Velocity.</param>
        public void SetRigidBodyVelocityXZ(Vector3 _velocity2)
        {
            // Keeps the current vertical velocity and replaces only x and z.
            Vector3 velocity = this.GetRigidBodyVelocity();

            velocity.x = _velocity2.x;
            velocity.z = _velocity2.z;

            this.SetRigidBodyVelocity(velocity);
        }

        /// <summary>
        /// Adds to the velocity of a rigidbody that is attached to this player.
        /// </summary>
        /// <param name="_velocity">Velocity.</param>
        public void AddRigidBodyVelocity(Vector3 _velocity)
        {
            this.RigBody.velocity += _velocity;
        }

        /// <summary>
        /// Resets the velocity of a rigidbody that is attached to this player.
        /// </summary>
        public void ResetRigidBodyVelocity()
        {
            // Stops the body completely, vertical speed included.
            this.SetRigidBodyVelocity(Vector3.zero);
        }

        /// <summary>
        /// Resets the velocity of a rigidbody that is attached to this player.
        /// </summary>
        public void ResetRigidBodyVelocityXZ()
        {
            Vector3 velocity = this.GetRigidBodyVelocity();

            // Stops horizontal motion while keeping any falling speed.
            velocity.x = 0;
            velocity.z = 0;
            this.SetRigidBodyVelocity(velocity);
        }

        /// <summary>
        /// Resets the Y velocity of a rigidbody that is attached to this player.
        /// </summary>
        public void ResetRigidBodyVelocityY()
        {
            Vector3 velocity = this.GetRigidBodyVelocity();

            // Zeroes only the vertical speed, keeping horizontal motion.
            velocity.y = 0;
            this.SetRigidBodyVelocity(velocity);
        }
        #endregion

        public void SetKnockdownPhysics()
        {
            // Moves the whole GameObject to the knockdown layer, which changes what it collides
            // with according to the project's layer collision settings.
            this.gameObject.layer = this.GetKnockdownLayer();
        }

        public virtual int GetKnockdownLayer()
        {
            // NameToLayer returns -1 when no layer named Neutral exists; overrides can choose
            // another layer.
            return LayerMask.NameToLayer("Neutral");
        }

        public void SetFlight(float _flight)
        {
            // Writes the flight float defined by GameCharacter's animator parameters.
            this.AnimationSetFloat(GameCharacter.ANIMATION_FLOAT_FLIGHT_HASH, _flight);
        }

        private void OnTriggerEnter(Collider other)
        {
        }

        /// <summary>
        /// Set when a knockdown is started directly. A piece synced from a piece with this flag
        /// starts grounded instead of asking the source for a state.
        /// </summary>
        private bool ForcedKnockdown;

        /// <summary>
        /// Source push values captured at sync time. The Begin sync methods scale these and not the
        /// current Force, so repeated calls do not compound.
        /// </summary>
        public float Begin_Force;

        public float Begin_ForceUp;

        /// <summary>
        /// Set by ForceSynchPiece; nothing in this class clears it.
        /// </summary>
        public bool IgnoreBeginAnimation;

        /// <summary>
        /// Chooses between the Stay and Cutoff ranges in the launch sync methods.
        /// </summary>
        private bool IsStay;

        public void StartKnockdown(bool positive)
        {
            // ForcePositive is true when the requested direction matches the facing: positive with
            // a right-facing piece, or negative with a left-facing one.
            ForcedKnockdown = true;
            this.ForcePositive = (positive == this.IsFacingRight());
            this.KnockdownPositiveDir = this.ForcePositive;

            // Force and ForceUp are rolled fresh from the idle ranges, discarding copied values;
            // float Random.Range includes both ends, so a range of (2, 2) gives exactly 2.
            this.Force = UnityEngine.Random.Range(MultiplyIdleForce.x, MultiplyIdleForce.y);
            this.ForceUp = UnityEngine.Random.Range(MultiplyIdleForceUp.x, MultiplyIdleForceUp.y);
            this.ForceMax = this.IdleMaxSpeed;
            // A positive direction enters UpBack and a negative one UpFront.
            if (KnockdownPositiveDir == true)
            {
                this.StartLocomotionStateKnockdownUpBack();
            }
            else
            {
                this.StartLocomotionStateKnockdownUpFront();
            }
        }



        private void StartGrounded()
        {
            // Clears all rigidbody velocity, rolls grounded push values, plays the idle death pose
            // instantly on layer 0 and enters the None state.
            this.SetRigidBodyVelocity(Vector3.zero);
            this.Force = UnityEngine.Random.Range(MultiplyIdleGroundedForce.x, MultiplyIdleGroundedForce.y);
            this.ForceUp = UnityEngine.Random.Range(MultiplyIdleGroundedForceUp.x, MultiplyIdleGroundedForceUp.y);
            this.LogForce();
            this.ForceMax = this.IdleMaxSpeedGrounded;

            this.StartAnimation(SkinCut_Piece.ANIMATION_DIE_IDLE, 0, 0);
            this.StartLocomotionStateNone();
        }

        public void StartLegsCutoff()
        {
            // Does nothing when the push runs in the positive direction.
            if (this.ForcePositive == true)
            {
                return;
            }
            this.Knockdown();
            // Scales the push down: a Force of 10 becomes 4 and a ForceUp of 10 becomes 0.4.
            Force *= 0.4f;
            ForceUp *= 0.04f;
            // Layer 1 is fully weighted and the cut animation starts from its beginning at once.
            SetLayerAnimationWeight(1, 1f);
            StartLayerAnimation(1, "cut_off_legs", 0, 0);
        }

        private void ForceRotation()
        {
            // Snaps the yaw to 0 when facing right or 180 when facing left, discarding pitch, roll
            // and any other yaw copied from the source.
            if (IsFacingRight())
            {
                transform.rotation = Quaternion.Euler(UnityEngine.Vector3.up * 0);
            }
            else
            {
                transform.rotation = Quaternion.Euler(UnityEngine.Vector3.up * 180);
            }
        }

        public void SynchPiece(GameCharacter Character, bool IsGrounded = false, bool positive = true, bool IsStay = false)
        {
            // IsStay is stored first so that later launch sync calls pick the right ranges.
            // ResetPlayer runs even when Character is null, which leaves the piece initialized but
            // unsynced.
            this.IsStay = IsStay;
            this.ResetPlayer();
            if (Character == null)
            {
                return;
            }
            // Begin values are captured before the launch sync methods scale the working Force and
            // ForceUp.
            this.Begin_Force = Character.Force;
            this.Begin_ForceUp = Character.ForceUp;

            // Rigidbody settings are copied in full from the character, so the piece has the same
            // mass, drag, gravity and constraints.
            this.RigBody.constraints = Character.RigBody.constraints;
            this.RigBody.mass = Character.RigBody.mass;
            this.RigBody.drag = Character.RigBody.drag;
            this.RigBody.angularDrag = Character.RigBody.angularDrag;
            this.RigBody.useGravity = Character.RigBody.useGravity;
            this.RigBody.isKinematic = Character.RigBody.isKinematic;


            this.WalkSpeed = Character.WalkSpeed;
            this.LandHeight = Character.LandHeight;
            this.StopFrameMultiply = Character.StopFrameMultiply;
            this.StopFramePhysicsMultiply = Character.StopFramePhysicsMultiply;
            this.Physics_DragUp = Character.Physics_DragUp;
            // Force
            this.Force = Character.Force;
            this.ForceUp = Character.ForceUp;
            this.ForceMax = Character.ForceMax;
            this.ForcePositive = Character.ForcePositive;
            // Movement
            this.GameMoveVector = Character.GameMoveVector;
            this.MoveVelocity = Character.MoveVelocity;
            this.Velocity = Character.Velocity;
            this.LastPos = Character.LastPos;
            this.MoveValue = Character.MoveValue;
            this.MoveDirectionLocked = Character.MoveDirectionLocked;
            // Knockdown
            this.KnockdownStay = Character.KnockdownStay + Character.KnockdownGetUpTime;
            this.KnockdownStandUpBefore = Character.KnockdownGetUpTime;
            this.KnockDownLandHeight = Character.KnockDownLandHeight;
            this.Mood = Character.Mood;
            this.ActiveGameRotation = Character.ActiveGameRotation;
            this.TargetGameRotation = Character.TargetGameRotation;
            this.ActiveGameRotationSlowDownSpeed = Character.ActiveGameRotationSlowDownSpeed;
            this.ActiveGameMoveValue = Character.ActiveGameMoveValue;
            this.TargetGameMoveValue = Character.TargetGameMoveValue;
            this.ActiveGameTransformRotation = Character.ActiveGameTransformRotation;
            this.ActiveGameTransformRotationAngle = Character.ActiveGameTransformRotationAngle;
            this.TargetGameTransformRotationAngle = Character.TargetGameTransformRotationAngle;
            this.LastHeightCheck = Character.LastHeightCheck;
            // Facing must be copied before ForceRotation, which reads it.
            this.FacingLeft = Character.FacingLeft;

            // Position and rotation are copied, and then ForceRotation replaces the rotation with
            // the plain facing yaw.
            transform.position = Character.transform.position;
            transform.rotation = Character.transform.rotation;
            ForceRotation();
            // The character's current rigidbody velocity carries over, so the piece keeps moving
            // the way the body did.
            SetRigidBodyVelocity(Character.RigBody.velocity);
            this.ForcePositive = Character.ForcePositive;
            KnockdownPositiveDir = Character.KnockdownPositiveDir;
            this.KnockdownLaunch = Character.KnockdownLaunch;
            this.KnockdownTwirl = Character.KnockdownTwirl;
            // The stopframe reset comes after the multipliers are copied and sets them back to 1,
            // along with the animation speed.
            this.RemoveStopframe();
            // Clears the Hit layer so the piece does not inherit a hit reaction pose.
            this.StartAnimationHitLayer(ANIMATION_HIT_EMPTY, 0, 0);
            // The source decides which state this piece enters. The call runs after all fields are
            // set because the chosen sync method scales Force and ForceUp and reads IsStay.
            Character.SynchronizeSkinCutPiece(this, IsGrounded, positive);
            // The hit direction is copied last through the animator float.
            this.SetHitDirection(Character.GetHitDirection());

        }

        public void SynchronizeStateDefault(bool IsGrounded, bool positive)
        {
            // Opting out here skips both the grounded and the knockdown start.
            if (this.LeaveSourceAnimation)
            {
                return;
            }
            // Grounded pieces rest in the idle death pose; others start an idle-range knockdown in
            // the given direction.
            if (IsGrounded)
            {
                this.StartGrounded();
            }
            else
            {
                this.StartKnockdown(positive);
            }
        }

        public void ForceSynchronizeStateDefault(bool IsGrounded, bool positive)
        {
            // Ignores both arguments and always enters the None state.
            this.StartLocomotionStateNone();
        }

        #region Non Gen
        public void SynchronizeLocomotionStateKnockdownUpLaunchFront()
        {
            // Multiplies the current Force by a random factor from the Stay or Cutoff range: Force
            // 10 with a range of (0.8, 1.2) ends between 8 and 12. A second call compounds the
            // factor.
            Vector2 force = IsStay ? MultiplyLaunchForce_Stay : MultiplyLaunchForce_Cutoff;
            Vector2 forceup = IsStay ? MultiplyLaunchForceUp_Stay : MultiplyLaunchForceUp_Cutoff;
            this.Force *= UnityEngine.Random.Range(force.x, force.y);
            this.ForceUp *= UnityEngine.Random.Range(forceup.x, forceup.y);
            this.LogForce();
            this.StartLocomotionStateKnockdownUpLaunchFront();
        }

        public void SynchronizeLocomotionStateKnockdownUpLaunchBack()
        {
            // Same scaling as the front variant, but it enters the back launch state.
            Vector2 force = IsStay ? MultiplyLaunchForce_Stay : MultiplyLaunchForce_Cutoff;
            Vector2 forceup = IsStay ? MultiplyLaunchForceUp_Stay : MultiplyLaunchForceUp_Cutoff;
            this.Force *= UnityEngine.Random.Range(force.x, force.y);
            this.ForceUp *= UnityEngine.Random.Range(forceup.x, forceup.y);
            this.LogForce();
            this.StartLocomotionStateKnockdownUpLaunchBack();
        }

        public void SynchronizeLocomotionStateKnockdownUpFront()
        {
            // Uses the Stay knockdown ranges whatever IsStay is, and scales the current values.
            Vector2 force = MultiplyKnockdownForce_Stay;
            Vector2 forceup = MultiplyKnockdownForceUp_Stay;
            this.Force *= UnityEngine.Random.Range(force.x, force.y);
            this.ForceUp *= UnityEngine.Random.Range(forceup.x, forceup.y);
            this.LogForce();
            this.StartLocomotionStateKnockdownUpFront();
        }

        public void SynchronizeLocomotionStateKnockdownUpBack()
        {
            Vector2 force = MultiplyKnockdownForce_Stay;
            Vector2 forceup = MultiplyKnockdownForceUp_Stay;
            this.Force *= UnityEngine.Random.Range(force.x, force.y);
            this.ForceUp *= UnityEngine.Random.Range(forceup.x, forceup.y);
            this.LogForce();
            this.StartLocomotionStateKnockdownUpBack();
        }


        public void BeginSynchronizeLocomotionStateKnockdownUpLaunchFront()
        {
            Vector2 force = IsStay ? MultiplyLaunchForce_Stay : MultiplyLaunchForce_Cutoff;
            Vector2 forceup = IsStay ? MultiplyLaunchForceUp_Stay : MultiplyLaunchForceUp_Cutoff;
            // Starts from Begin_Force instead of the current Force, so earlier scaling has no
            // effect: Begin_Force 10 with a range of (0.8, 1.2) always gives 8 to 12.
            this.Force = this.Begin_Force * UnityEngine.Random.Range(force.x, force.y);
            this.ForceUp = this.Begin_ForceUp * UnityEngine.Random.Range(forceup.x, forceup.y);
            this.LogForce();
            this.StartLocomotionStateKnockdownUpLaunchFront();
        }

        public void BeginSynchronizeLocomotionStateKnockdownUpLaunchBack()
        {
            Vector2 force = IsStay ? MultiplyLaunchForce_Stay : MultiplyLaunchForce_Cutoff;
            Vector2 forceup = IsStay ? MultiplyLaunchForceUp_Stay : MultiplyLaunchForceUp_Cutoff;
            // Same fresh roll from the Begin values as the front launch variant, entering the back
            // launch state.
            this.Force = this.Begin_Force * UnityEngine.Random.Range(force.x, force.y);
            this.ForceUp = this.Begin_ForceUp * UnityEngine.Random.Range(forceup.x, forceup.y);
            this.LogForce();
            this.StartLocomotionStateKnockdownUpLaunchBack();
        }

        public void BeginSynchronizeLocomotionStateKnockdownUpFront()
        {
            Vector2 force = MultiplyKnockdownForce_Stay;
            Vector2 forceup = MultiplyKnockdownForceUp_Stay;
            // Rolls fresh from the Begin values using the Stay knockdown ranges regardless of
            // IsStay.
            this.Force = this.Begin_Force * UnityEngine.Random.Range(force.x, force.y);
            this.ForceUp = this.Begin_ForceUp * UnityEngine.Random.Range(forceup.x, forceup.y);
            this.LogForce();
            this.StartLocomotionStateKnockdownUpFront();
        }

        public void BeginSynchronizeLocomotionStateKnockdownUpBack()
        {
            Vector2 force = MultiplyKnockdownForce_Stay;
            Vector2 forceup = MultiplyKnockdownForceUp_Stay;
            this.Force = this.Begin_Force * UnityEngine.Random.Range(force.x, force.y);
            this.ForceUp = this.Begin_ForceUp * UnityEngine.Random.Range(forceup.x, forceup.y);
            this.LogForce();
            this.StartLocomotionStateKnockdownUpBack();
        }
        private void LogForce()
        {
        }

        public void SynchronizeLocomotionStateKnockdownDownLaunchFront()
        {
            // The Down, Twirl and Land sync methods only switch state and leave the force values
            // untouched.
            this.StartLocomotionStateKnockdownDownLaunchFront();
        }

        public void SynchronizeLocomotionStateKnockdownDownLaunchBack()
        {
            this.StartLocomotionStateKnockdownDownLaunchBack();
        }

        public void SynchronizeLocomotionStateKnockdownDownFront()
        {
            this.StartLocomotionStateKnockdownDownFront();
        }

        public void SynchronizeLocomotionStateKnockdownDownBack()
        {
            this.StartLocomotionStateKnockdownDownBack();
        }

        public void SynchronizeLocomotionStateKnockdownTwirlLaunchFront()
        {
            this.StartLocomotionStateKnockdownTwirlLaunchFront();
        }

        public void SynchronizeLocomotionStateKnockdownTwirlLaunchBack()
        {
            this.StartLocomotionStateKnockdownTwirlLaunchBack();
        }

        public void SynchronizeLocomotionStateKnockdownTwirlFront()
        {
            this.StartLocomotionStateKnockdownTwirlFront();
        }

        public void SynchronizeLocomotionStateKnockdownTwirlBack()
        {
            this.StartLocomotionStateKnockdownTwirlBack();
        }

        public void SynchronizeLocomotionStateKnockdownLandLaunchFront()
        {
            this.StartLocomotionStateKnockdownLandLaunchFront();
        }

        public void SynchronizeLocomotionStateKnockdownLandLaunchBack()
        {
            this.StartLocomotionStateKnockdownLandLaunchBack();
        }

        public void SynchronizeLocomotionStateKnockdownLandFront()
        {
            this.StartLocomotionStateKnockdownLandFront();
        }

        public void SynchronizeLocomotionStateKnockdownLandBack()
        {
            this.StartLocomotionStateKnockdownLandBack();
        }
        #endregion
        public void SynchPiece(SkinCut_Piece Character, bool IsGrounded = false, bool positive = true, bool IsStay = false)
        {
            // Piece-to-piece variant. It re-enables this component, copies only isKinematic from
            // the rigidbody, and takes the stay times and Begin values directly, without adding
            // the get-up time.
            this.IsStay = IsStay;
            this.enabled = true;
            this.ResetPlayer();
            if (Character == null)
            {
                return;
            }
            this.RigBody.isKinematic = Character.RigBody.isKinematic;


            this.WalkSpeed = Character.WalkSpeed;
            this.LandHeight = Character.LandHeight;
            this.StopFrameMultiply = Character.StopFrameMultiply;
            this.StopFramePhysicsMultiply = Character.StopFramePhysicsMultiply;
            this.Physics_DragUp = Character.Physics_DragUp;
            // Force
            this.Force = Character.Force;
            this.ForceUp = Character.ForceUp;
            this.ForceMax = Character.ForceMax;
            this.ForcePositive = Character.ForcePositive;
            // Movement
            this.GameMoveVector = Character.GameMoveVector;
            this.MoveVelocity = Character.MoveVelocity;
            this.Velocity = Character.Velocity;
            this.LastPos = Character.LastPos;
            this.MoveValue = Character.MoveValue;
            this.MoveDirectionLocked = Character.MoveDirectionLocked;
            // Knockdown
            this.KnockdownStay = Character.KnockdownStay;
            this.KnockdownStandUpBefore = Character.KnockdownStandUpBefore;
            this.KnockDownLandHeight = Character.KnockDownLandHeight;
            this.Mood = Character.Mood;
            this.ActiveGameRotation = Character.ActiveGameRotation;
            this.TargetGameRotation = Character.TargetGameRotation;
            this.ActiveGameRotationSlowDownSpeed = Character.ActiveGameRotationSlowDownSpeed;
            this.ActiveGameMoveValue = Character.ActiveGameMoveValue;
            this.TargetGameMoveValue = Character.TargetGameMoveValue;
            this.ActiveGameTransformRotation = Character.ActiveGameTransformRotation;
            this.ActiveGameTransformRotationAngle = Character.ActiveGameTransformRotationAngle;
            this.TargetGameTransformRotationAngle = Character.TargetGameTransformRotationAngle;
            this.LastHeightCheck = Character.LastHeightCheck;
            this.FacingLeft = Character.FacingLeft;
            this.RemoveStopframe();

            transform.position = Character.transform.position;
            transform.rotation = Character.transform.rotation;
            ForceRotation();
            SetRigidBodyVelocity(Character.RigBody.velocity);
            this.ForcePositive = Character.ForcePositive;
            this.KnockdownPositiveDir = Character.KnockdownPositiveDir;
            this.KnockdownLaunch = Character.KnockdownLaunch;
            this.KnockdownTwirl = Character.KnockdownTwirl;
            // Begin values come from the source piece, so the Begin sync methods on a piece cut
            // from a piece still scale the values first captured from the character.
            this.Begin_Force = Character.Begin_Force;
            this.Begin_ForceUp = Character.Begin_ForceUp;
            this.StartAnimationHitLayer(ANIMATION_HIT_EMPTY, 0, 0);
            // If knockdown
            if (Character.ForcedKnockdown)
            {
                this.StartGrounded();
            }
            else
            {
                Character.SynchronizeSkinCutPiece(this, IsGrounded, positive);
            }
            this.SetHitDirection(Character.GetHitDirection());

        }


        public void SynchronizeSkinCutPiece(SkinCut_Piece skinCut_Piece, bool isGrounded, bool positive)
        {
            // With no current state, the default grounded or knockdown start runs on this
            // component itself; otherwise the current state handles the target piece.
            if (this.locomotionState == null)
            {
                SynchronizeStateDefault(isGrounded, positive);
                return;
            }
            this.locomotionState.SynchronizeSkinCutPiece(skinCut_Piece, isGrounded, positive);
        }

        public void ForceSynchronizeSkinCutPiece(SkinCut_Piece skinCut_Piece, bool isGrounded, bool positive)
        {
            // Same dispatch on the force path, whose default enters the None state.
            if (this.locomotionState == null)
            {
                this.ForceSynchronizeStateDefault(isGrounded, positive);
                return;
            }
            this.locomotionState.ForceSynchronizeSkinCutPiece(skinCut_Piece, isGrounded, positive);
        }

        public void ForceSynchPiece(SkinCut_Piece Character, bool IsGrounded = false, bool positive = true, bool IsStay = false)
        {
            // Like the piece-to-piece SynchPiece, but it does not enable the component, ignores
            // ForcedKnockdown, sets IgnoreBeginAnimation and goes through the force path.
            this.IsStay = IsStay;
            this.ResetPlayer();
            if (Character == null)
            {
                return;
            }
            this.RigBody.isKinematic = Character.RigBody.isKinematic;


            this.WalkSpeed = Character.WalkSpeed;
            this.LandHeight = Character.LandHeight;
            this.StopFrameMultiply = Character.StopFrameMultiply;
            this.StopFramePhysicsMultiply = Character.StopFramePhysicsMultiply;
            this.Physics_DragUp = Character.Physics_DragUp;
            // Force
            this.Force = Character.Force;
            this.ForceUp = Character.ForceUp;
            this.ForceMax = Character.ForceMax;
            this.ForcePositive = Character.ForcePositive;
            // Movement
            this.GameMoveVector = Character.GameMoveVector;
            this.MoveVelocity = Character.MoveVelocity;
            this.Velocity = Character.Velocity;
            this.LastPos = Character.LastPos;
            this.MoveValue = Character.MoveValue;
            this.MoveDirectionLocked = Character.MoveDirectionLocked;
            // Knockdown
            this.KnockdownStay = Character.KnockdownStay;
            this.KnockdownStandUpBefore = Character.KnockdownStandUpBefore;
            this.KnockDownLandHeight = Character.KnockDownLandHeight;
            this.Mood = Character.Mood;
            this.ActiveGameRotation = Character.ActiveGameRotation;
            this.TargetGameRotation = Character.TargetGameRotation;
            this.ActiveGameRotationSlowDownSpeed = Character.ActiveGameRotationSlowDownSpeed;
            this.ActiveGameMoveValue = Character.ActiveGameMoveValue;
            this.TargetGameMoveValue = Character.TargetGameMoveValue;
            this.ActiveGameTransformRotation = Character.ActiveGameTransformRotation;
            this.ActiveGameTransformRotationAngle = Character.ActiveGameTransformRotationAngle;
            this.TargetGameTransformRotationAngle = Character.TargetGameTransformRotationAngle;
            this.LastHeightCheck = Character.LastHeightCheck;
            this.FacingLeft = Character.FacingLeft;
            this.RemoveStopframe();

            transform.position = Character.transform.position;
            transform.rotation = Character.transform.rotation;
            ForceRotation();
            SetRigidBodyVelocity(Character.RigBody.velocity);
            this.ForcePositive = Character.ForcePositive;
            this.KnockdownPositiveDir = Character.KnockdownPositiveDir;
            this.KnockdownLaunch = Character.KnockdownLaunch;
            this.KnockdownTwirl = Character.KnockdownTwirl;
            this.Begin_Force = Character.Begin_Force;
            this.Begin_ForceUp = Character.Begin_ForceUp;
            this.StartAnimationHitLayer(ANIMATION_HIT_EMPTY, 0, 0);
            this.IgnoreBeginAnimation = true;

            // The source's force sync runs after every field is copied and the Hit layer is
            // cleared.
            Character.ForceSynchronizeSkinCutPiece(this, IsGrounded, positive);
            this.SetHitDirection(Character.GetHitDirection());

        }

        public void SetKnockdownAnim(int id)
        {
            // An id of -1 plays the left half cut and 1 the right; any other id leaves the
            // animation unchanged.
            if (id == -1)
                this.StartAnimation("cut_in_half_left", 0, 0);
            else if (id == 1)
                this.StartAnimation("cut_in_half_right", 0, 0);
        }

        public void SynchKnockdown(bool down, bool positive)
        {
            // Reacts only to a downward knockdown while twirl is set. It clears twirl, marks a
            // forced knockdown and halves both forces (Force 8 and ForceUp 6 become 4 and 3), then
            // picks UpBack or UpFront as StartKnockdown does.
            if (down&&this.KnockdownTwirl)
            {
                KnockdownTwirl = false;
                ForcedKnockdown = true;
                this.ForcePositive = (positive == this.IsFacingRight());
                this.KnockdownPositiveDir = this.ForcePositive;

                this.Force *= 0.5f;
                this.ForceUp *= 0.5f;
                this.ForceMax = this.IdleMaxSpeed;
                if (KnockdownPositiveDir == true)
                {
                    this.StartLocomotionStateKnockdownUpBack();
                }
                else
                {
                    this.StartLocomotionStateKnockdownUpFront();
                }
                return;
            }
        }

        public BuffComponent buffComponent
        {
            get
            {
                // Lookup happens on first read. The flag is set even when a component is missing,
                // so later reads return null without searching again unless InitializeComponents
                // is called directly.
                if (!this.initializedComponents)
                {
                    this.InitializeComponents();
                }
                return this.buffComponent_;
            }
        }

        public SolvaVo.Networking.NetworkChild NetworkChild
        {
            get
            {
                if (!this.initializedComponents)
                {
                    this.InitializeComponents();
                }
                return this.networkChild_;
            }
        }

        private BuffComponent buffComponent_;

        private SolvaVo.Networking.NetworkChild networkChild_;

        private bool initializedComponents;

        public void InitializeComponents()
        {
            // Each lookup runs only while its field is null, so calling this again fills in
            // components added since the last call.
            if (this.buffComponent_ == null)
            {
                this.buffComponent_ =this.GetComponent<BuffComponent>();
            }
            if (this.networkObject_ ==null)
            {
                this.networkObject_ = this.GetComponent<NetworkObject>();
            }
            if (this.networkChild_ == null)
            {
                this.networkChild_ = this.GetComponent<SolvaVo.Networking.NetworkChild>();
            }
            this.initializedComponents = true;
        }

        public void InitBuffs()
        {
        }

        public bool AddBuff(Buff _buff)
        {
            return false;
        }
        public void DoUpdateBuffs(float _time)
        {
        }

        public void DoFixedUpdateBuffs(float _time)
        {
        }

        public void DestroyBuffs()
        {
        }

        public float GetBuffModifyFloatParameter(int parameterId, float parameter, IBuffTarget target, IBuffTarget owner)
        {
            // Returns the parameter unchanged when no BuffComponent is attached; otherwise the
            // component's ModifyFloatParameter gives the result.
            float result = parameter;
            BuffComponent buffComponent = this.buffComponent;
            if (buffComponent != null)
            {
                result = buffComponent.ModifyFloatParameter(parameterId, result, target, owner);
            }
            return result;
        }

        public void StartBuff(int buffId)
        {
        }

        public void StopBuff(int buffId)
        {
        }
        public int AddBuffEffect(FXManager.BuffEffectConfig EffectData, SFXManager.BuffSoundConfig SoundData)
        {
            return -1;
        }


        public void RemoveBuffEffect(int ID, bool IsFinish = true)
        {
        }

        public void SetCountBuffFx(int ID, int Value)
        {
        }

        public void RemoveAllBuffEffects(FXManager.BuffEffectConfig EffectData)
        {
        }
        public void SetHitDirection(float _hitDirection)
        {
            // Stored in an animator float, so GetHitDirection reads back the value last set; the
            // SynchPiece methods use this pair to copy the direction between objects.
            this.AnimationSetFloat(GameCharacter.ANIMATION_FLOAT_HIT_DIRECTION_HASH, _hitDirection);
        }
        public float GetHitDirection()
        {
            return this.AnimationGetFloat(GameCharacter.ANIMATION_FLOAT_HIT_DIRECTION_HASH);
        }

        public void GetHitEffect_SlashFX(string key, ref int Priority, ref int Value)
        {
        }

        public void GetHitEffect_HitFX(string key, ref int Priority, ref int Value)
        {
        }

        public void GetHitEffect_GuardFX(string key, ref int Priority, ref int Value)
        {
        }

        public void GetHitEffect_ParryFX(string key, ref int Priority, ref int Value)
        {
        }

        public void GetHitEffect_SlashSFX(string key, ref int Priority, ref int Value)
        {
        }

        public void GetHitEffect_HitSFX(string key, ref int Priority, ref int Value)
        {
        }

        public void GetHitEffect_GuardSFX(string key, ref int Priority, ref int Value)
        {
        }

        public void GetHitEffect_ParrySFX(string key, ref int Priority, ref int Value)
        {
        }
        #region SolvaVo.Networking.INetworkChildBehaviour

        public bool IsOffline()
        {
            // Offline means neither the server nor the client start callback has fired since the
            // last destroy; a host can have both flags set.
            return !netServer && !netClient;
        }

        private bool netServer;

        private bool netClient;

        public void OnChildNetworkDestroy()
        {
            // Clears both roles, which returns the piece to offline.
            netServer = false;
            netClient = false;
        }

        public void OnChildStartServer()
        {
            // From here on IsOffline reports false until OnChildNetworkDestroy runs.
            netServer = true;
        }

        public void OnChildStartClient()
        {
            netClient = true;
        }

        public void OnChildStartLocalPlayer()
        {
        }

        public void OnChildStartAuthority()
        {
        }

        public void OnChildStopAuthority()
        {
        }

        public virtual bool IsChildDirty()
        {
            return false;
        }

        public virtual void ClearChildDirty()
        {
        }

        public virtual void SetChildDirty()
        {
            var _server = netServer;
        }

        public void OnChildSerializeAll(Mirror.NetworkWriter writer)
        {
        }


        public virtual void OnChildSerializeAllProjectile(Mirror.NetworkWriter writer)
        {
        }
        public void OnChildSerializeDelta(Mirror.NetworkWriter writer)
        {
        }

        public void OnChildDeserializeAll(Mirror.NetworkReader reader)
        {
        }

        public void OnChildDeserializeDelta(Mirror.NetworkReader reader)
        {
        }

        public bool IsKnockdownLaunchFrontUpAnimationPlaying()
        {
            // The query and start helpers below all use layer 0. With default arguments, each
            // Start helper switches instantly and plays from the beginning, because a zero
            // crossfade takes the Play path.
            return IsAnimationPlaying(ANIMATION_KNOCKDOWN_LAUNCH_FRONT_UP);
        }

        public void StartKnockdownLaunchFrontUpAnimation(float CrossfadeDuration =0, float normalizedTime=0)
        {
            StartAnimation(ANIMATION_KNOCKDOWN_LAUNCH_FRONT_UP, CrossfadeDuration, normalizedTime);
        }

        public bool IsKnockdownLaunchBackUpAnimationPlaying()
        {
            return IsAnimationPlaying(ANIMATION_KNOCKDOWN_LAUNCH_BACK_UP);
        }

        public void StartKnockdownLaunchBackUpAnimation(float CrossfadeDuration = 0, float normalizedTime = 0)
        {
            StartAnimation(ANIMATION_KNOCKDOWN_LAUNCH_BACK_UP, CrossfadeDuration, normalizedTime);
        }

        public bool IsKnockdownFrontFlyUpAnimationPlaying()
        {
            return IsAnimationPlaying(ANIMATION_KNOCKDOWN_FRONT_FLY_UP);
        }

        public void StartKnockdownFrontFlyUpAnimation(float CrossfadeDuration = 0, float normalizedTime = 0)
        {
            StartAnimation(ANIMATION_KNOCKDOWN_FRONT_FLY_UP, CrossfadeDuration, normalizedTime);
        }

        public bool IsKnockdownBackFlyUpAnimationPlaying()
        {
            return IsAnimationPlaying(ANIMATION_KNOCKDOWN_BACK_FLY_UP);
        }

        public void StartKnockdownBackFlyUpAnimation(float CrossfadeDuration = 0, float normalizedTime = 0)
        {
            StartAnimation(ANIMATION_KNOCKDOWN_BACK_FLY_UP, CrossfadeDuration, normalizedTime);
        }

        public bool IsKnockdownLaunchFrontDownAnimationPlaying()
        {
            return IsAnimationPlaying(ANIMATION_KNOCKDOWN_LAUNCH_FRONT_DOWN);
        }

        public void StartKnockdownLaunchFrontDownAnimation(float CrossfadeDuration = 0, float normalizedTime = 0)
        {
            StartAnimation(ANIMATION_KNOCKDOWN_LAUNCH_FRONT_DOWN, CrossfadeDuration, normalizedTime);
        }

        public bool IsKnockdownLaunchBackDownAnimationPlaying()
        {
            return IsAnimationPlaying(ANIMATION_KNOCKDOWN_LAUNCH_BACK_DOWN);
        }

        public void StartKnockdownLaunchBackDownAnimation(float CrossfadeDuration = 0, float normalizedTime = 0)
        {
            StartAnimation(ANIMATION_KNOCKDOWN_LAUNCH_BACK_DOWN, CrossfadeDuration, normalizedTime);
        }

        public bool IsKnockdownFrontFlyDownAnimationPlaying()
        {
            return IsAnimationPlaying(ANIMATION_KNOCKDOWN_FRONT_FLY_DOWN);
        }

        public void StartKnockdownFrontFlyDownAnimation(float CrossfadeDuration = 0, float normalizedTime = 0)
        {
            StartAnimation(ANIMATION_KNOCKDOWN_FRONT_FLY_DOWN, CrossfadeDuration, normalizedTime);
        }

        public bool IsKnockdownBackFlyDownAnimationPlaying()
        {
            return IsAnimationPlaying(ANIMATION_KNOCKDOWN_BACK_FLY_DOWN);
        }

        public void StartKnockdownBackFlyDownAnimation(float CrossfadeDuration = 0, float normalizedTime = 0)
        {
            StartAnimation(ANIMATION_KNOCKDOWN_BACK_FLY_DOWN, CrossfadeDuration, normalizedTime);
        }

        public bool IsKnockdownLaunchFrontTwirlAnimationPlaying()
        {
            return IsAnimationPlaying(ANIMATION_KNOCKDOWN_LAUNCH_FRONT_TWIRL);
        }

        public void StartKnockdownLaunchFrontTwirlAnimation(float CrossfadeDuration = 0, float normalizedTime = 0)
        {
            StartAnimation(ANIMATION_KNOCKDOWN_LAUNCH_FRONT_TWIRL, CrossfadeDuration, normalizedTime);
        }

        public bool IsKnockdownLaunchBackTwirlAnimationPlaying()
        {
            return IsAnimationPlaying(ANIMATION_KNOCKDOWN_LAUNCH_BACK_TWIRL);
        }

        public void StartKnockdownLaunchBackTwirlAnimation(float CrossfadeDuration = 0, float normalizedTime = 0)
        {
            StartAnimation(ANIMATION_KNOCKDOWN_LAUNCH_BACK_TWIRL, CrossfadeDuration, normalizedTime);
        }

        public bool IsKnockdownFrontFlyTwirlAnimationPlaying()
        {
            return IsAnimationPlaying(ANIMATION_KNOCKDOWN_FRONT_FLY_TWIRL);
        }

        public void StartKnockdownFrontFlyTwirlAnimation(float CrossfadeDuration = 0, float normalizedTime = 0)
        {
            StartAnimation(ANIMATION_KNOCKDOWN_FRONT_FLY_TWIRL, CrossfadeDuration, normalizedTime);
        }

        public bool IsKnockdownBackFlyTwirlAnimationPlaying()
        {
            return IsAnimationPlaying(ANIMATION_KNOCKDOWN_BACK_FLY_TWIRL);
        }

        public void StartKnockdownBackFlyTwirlAnimation(float CrossfadeDuration = 0, float normalizedTime = 0)
        {
            StartAnimation(ANIMATION_KNOCKDOWN_BACK_FLY_TWIRL, CrossfadeDuration, normalizedTime);
        }

        public bool IsKnockdownLaunchFrontLandAnimationPlaying()
        {
            return IsAnimationPlaying(ANIMATION_KNOCKDOWN_LAUNCH_FRONT_LAND);
        }

        public void StartKnockdownLaunchFrontLandAnimation(float CrossfadeDuration = 0, float normalizedTime = 0)
        {
            StartAnimation(ANIMATION_KNOCKDOWN_LAUNCH_FRONT_LAND, CrossfadeDuration, normalizedTime);
        }

        public bool IsKnockdownLaunchBackLandAnimationPlaying()
        {
            return IsAnimationPlaying(ANIMATION_KNOCKDOWN_LAUNCH_BACK_LAND);
        }

        public void StartKnockdownLaunchBackLandAnimation(float CrossfadeDuration = 0, float normalizedTime = 0)
        {
            StartAnimation(ANIMATION_KNOCKDOWN_LAUNCH_BACK_LAND, CrossfadeDuration, normalizedTime);
        }

        public bool IsKnockdownFrontLandAnimationPlaying()
        {
            return IsAnimationPlaying(ANIMATION_KNOCKDOWN_FRONT_LAND);
        }

        public void StartKnockdownFrontLandAnimation(float CrossfadeDuration = 0, float normalizedTime = 0)
        {
            StartAnimation(ANIMATION_KNOCKDOWN_FRONT_LAND, CrossfadeDuration, normalizedTime);
        }

        public bool IsKnockdownBackLandAnimationPlaying()
        {
            return IsAnimationPlaying(ANIMATION_KNOCKDOWN_BACK_LAND);
        }

        public void StartKnockdownBackLandAnimation(float CrossfadeDuration = 0, float normalizedTime = 0)
        {
            StartAnimation(ANIMATION_KNOCKDOWN_BACK_LAND, CrossfadeDuration, normalizedTime);
        }
        #endregion
    }
}
