/*
 * Runs a game character's life cycle and its reaction to hits. Preload builds caches once, and
 * Initialize registers and resets the character on each spawn. While the character is initialized
 * and not destroyed, OnUpdate, OnFixedUpdate and OnLateUpdate advance velocity, buffs, the state
 * machine and network synchronization in a fixed order. A hit goes through guard damage or
 * AddDamage, which applies health locally through the Synchronize methods and passes the same
 * values on to other peers, then into force, stagger, animation and blood effects.
 * FixedUpdateFightState steps the active attack's hits, parry windows and projectiles by the time
 * elapsed in the attack.
 */
using System;
using System.Collections.Generic;
using Mirror;
using UnityEngine;
using BrinoVel.Utils;
using SolvaVo.Networking;

namespace SolvaVo.FreeBlades
{
    public partial class GameCharacter : MonoBehaviour, ITargetable, IWeaponHitboxOwner, IWeaponHitTarget, IFactionMember, IBuffTarget, INetworkChildBehaviour, IInitializer, IHudOffset, IInitializedFaction, IHpOwnerListener, IHPOwnerScore, IHpOwner, ExternalActionUser, ITalkTarget, ICollectableSpawner
    {
        #region Animation hashes
        // Hashes of the state and parameter names declared in GameCharacter.cs, one per name.
        public static readonly int ANIMATION_FLOAT_WALK_LERP_HASH = GetAnimatorParameterHash(ANIMATION_FLOAT_WALK_LERP);
        public static readonly int ANIMATION_FLOAT_WALK_SPEED_HASH = GetAnimatorParameterHash(ANIMATION_FLOAT_WALK_SPEED);
        public static readonly int ANIMATION_FLOAT_WALK_DIRECTION_HASH = GetAnimatorParameterHash(ANIMATION_FLOAT_WALK_DIRECTION);
        public static readonly int ANIMATION_FLOAT_WALK_DIRECTIONZ_HASH = GetAnimatorParameterHash(ANIMATION_FLOAT_WALK_DIRECTIONZ);
        public static readonly int ANIMATION_FLOAT_WALK_DIRECTIONX_HASH = GetAnimatorParameterHash(ANIMATION_FLOAT_WALK_DIRECTIONX);
        public static readonly int ANIMATION_FLOAT_WALK_IDLE_BLEND_HASH = GetAnimatorParameterHash(ANIMATION_FLOAT_WALK_IDLE_BLEND);
        public static readonly int ANIMATION_FLOAT_GUARD_HASH = GetAnimatorParameterHash(ANIMATION_FLOAT_GUARD);
        public static readonly int ANIMATION_FLOAT_ATTACK_ANGLE_HASH = GetAnimatorParameterHash(ANIMATION_FLOAT_ATTACK_ANGLE);
        public static readonly int ANIMATION_FLOAT_ATTACK_SPEED_HASH = GetAnimatorParameterHash(ANIMATION_FLOAT_ATTACK_SPEED);
        public static readonly int ANIMATION_FLOAT_ANIMATION_SPEED_HASH = GetAnimatorParameterHash(ANIMATION_FLOAT_ANIMATION_SPEED);
        public static readonly int ANIMATION_FLOAT_NO_WEAPON_HASH = GetAnimatorParameterHash(ANIMATION_FLOAT_NO_WEAPON);
        public static readonly int ANIMATION_FLOAT_IDLE_TYPE_HASH = GetAnimatorParameterHash(ANIMATION_FLOAT_IDLE_TYPE);
        public static readonly int ANIMATION_FLOAT_HIT_DIRECTION_HASH = GetAnimatorParameterHash(ANIMATION_FLOAT_HIT_DIRECTION);
        public static readonly int ANIMATION_FLOAT_FLIGHT_HASH = GetAnimatorParameterHash(ANIMATION_FLOAT_FLIGHT);
        public static readonly int ANIMATION_FLOAT_KNOCKDOWN_TYPE_HASH = GetAnimatorParameterHash(ANIMATION_FLOAT_KNOCKDOWN_TYPE);
        public static readonly int ANIMATION_FLOAT_KNOCKDOWN_TYPE_CUT_HASH = GetAnimatorParameterHash(ANIMATION_FLOAT_KNOCKDOWN_TYPE_CUT);
        public static readonly int ANIMATION_INT_FACING_LEFT_HASH = GetAnimatorParameterHash(ANIMATION_INT_FACING_LEFT);
        /// <summary>
        /// From here on the names are animator states and go through GetAnimatorAnimationNameHash;
        /// the entries above are parameters and go through GetAnimatorParameterHash.
        /// </summary>
        public static readonly int ANIMATION_NEW_STATE_HASH = GetAnimatorAnimationNameHash(ANIMATION_NEW_STATE);
        public static readonly int ANIMATION_WALK_HASH = GetAnimatorAnimationNameHash(ANIMATION_WALK);
        public static readonly int ANIMATION_RUN_STOP_HASH = GetAnimatorAnimationNameHash(ANIMATION_RUN_STOP);
        public static readonly int ANIMATION_SNAP_HASH = GetAnimatorAnimationNameHash(ANIMATION_SNAP);
        public static readonly int ANIMATION_JUMP_UP_HASH = GetAnimatorAnimationNameHash(ANIMATION_JUMP_UP);
        public static readonly int ANIMATION_JUMP_FLY_DOWN_HASH = GetAnimatorAnimationNameHash(ANIMATION_JUMP_FLY_DOWN);
        public static readonly int ANIMATION_JUMP_LAND_HASH = GetAnimatorAnimationNameHash(ANIMATION_JUMP_LAND);
        public static readonly int ANIMATION_JUMP_AIR_RECOVERY_HASH = GetAnimatorAnimationNameHash(ANIMATION_JUMP_AIR_RECOVERY);
        public static readonly int ANIMATION_EVADE_START_HASH = GetAnimatorAnimationNameHash(ANIMATION_EVADE_START);
        public static readonly int ANIMATION_EVADE_END_HASH = GetAnimatorAnimationNameHash(ANIMATION_EVADE_END);
        public static readonly int ANIMATION_EVADE_AIR_START_HASH = GetAnimatorAnimationNameHash(ANIMATION_EVADE_AIR_START);
        public static readonly int ANIMATION_EVADE_AIR_END_HASH = GetAnimatorAnimationNameHash(ANIMATION_EVADE_AIR_END);
        public static readonly int ANIMATION_EVADE_FORWARD_HASH = GetAnimatorAnimationNameHash(ANIMATION_EVADE_FORWARD);
        public static readonly int ANIMATION_EVADE_BACK_HASH = GetAnimatorAnimationNameHash(ANIMATION_EVADE_BACK);
        public static readonly int ANIMATION_DIE_IDLE_HASH = GetAnimatorAnimationNameHash(ANIMATION_DIE_IDLE);
        public static readonly int ANIMATION_KNOCKDOWN_LAUNCH_FRONT_UP_HASH = GetAnimatorAnimationNameHash(ANIMATION_KNOCKDOWN_LAUNCH_FRONT_UP);
        public static readonly int ANIMATION_KNOCKDOWN_LAUNCH_FRONT_DOWN_HASH = GetAnimatorAnimationNameHash(ANIMATION_KNOCKDOWN_LAUNCH_FRONT_DOWN);
        public static readonly int ANIMATION_KNOCKDOWN_LAUNCH_BACK_UP_HASH = GetAnimatorAnimationNameHash(ANIMATION_KNOCKDOWN_LAUNCH_BACK_UP);
        public static readonly int ANIMATION_KNOCKDOWN_LAUNCH_BACK_DOWN_HASH = GetAnimatorAnimationNameHash(ANIMATION_KNOCKDOWN_LAUNCH_BACK_DOWN);
        public static readonly int ANIMATION_KNOCKDOWN_FRONT_FLY_UP_HASH = GetAnimatorAnimationNameHash(ANIMATION_KNOCKDOWN_FRONT_FLY_UP);
        public static readonly int ANIMATION_KNOCKDOWN_FRONT_FLY_DOWN_HASH = GetAnimatorAnimationNameHash(ANIMATION_KNOCKDOWN_FRONT_FLY_DOWN);
        public static readonly int ANIMATION_KNOCKDOWN_BACK_FLY_UP_HASH = GetAnimatorAnimationNameHash(ANIMATION_KNOCKDOWN_BACK_FLY_UP);
        public static readonly int ANIMATION_KNOCKDOWN_BACK_FLY_DOWN_HASH = GetAnimatorAnimationNameHash(ANIMATION_KNOCKDOWN_BACK_FLY_DOWN);
        public static readonly int ANIMATION_KNOCKDOWN_LAUNCH_FRONT_TWIRL_HASH = GetAnimatorAnimationNameHash(ANIMATION_KNOCKDOWN_LAUNCH_FRONT_TWIRL);
        public static readonly int ANIMATION_KNOCKDOWN_LAUNCH_BACK_TWIRL_HASH = GetAnimatorAnimationNameHash(ANIMATION_KNOCKDOWN_LAUNCH_BACK_TWIRL);
        public static readonly int ANIMATION_KNOCKDOWN_FRONT_FLY_TWIRL_HASH = GetAnimatorAnimationNameHash(ANIMATION_KNOCKDOWN_FRONT_FLY_TWIRL);
        public static readonly int ANIMATION_KNOCKDOWN_BACK_FLY_TWIRL_HASH = GetAnimatorAnimationNameHash(ANIMATION_KNOCKDOWN_BACK_FLY_TWIRL);
        public static readonly int ANIMATION_KNOCKDOWN_LAUNCH_FRONT_LAND_HASH = GetAnimatorAnimationNameHash(ANIMATION_KNOCKDOWN_LAUNCH_FRONT_LAND);
        public static readonly int ANIMATION_KNOCKDOWN_LAUNCH_BACK_LAND_HASH = GetAnimatorAnimationNameHash(ANIMATION_KNOCKDOWN_LAUNCH_BACK_LAND);
        public static readonly int ANIMATION_KNOCKDOWN_BACK_LAND_HASH = GetAnimatorAnimationNameHash(ANIMATION_KNOCKDOWN_BACK_LAND);
        public static readonly int ANIMATION_KNOCKDOWN_FRONT_LAND_HASH = GetAnimatorAnimationNameHash(ANIMATION_KNOCKDOWN_FRONT_LAND);
        public static readonly int ANIMATION_KNOCKDOWN_LAUNCH_FRONT_GETUP_HASH = GetAnimatorAnimationNameHash(ANIMATION_KNOCKDOWN_LAUNCH_FRONT_GETUP);
        public static readonly int ANIMATION_KNOCKDOWN_LAUNCH_BACK_GETUP_HASH = GetAnimatorAnimationNameHash(ANIMATION_KNOCKDOWN_LAUNCH_BACK_GETUP);
        public static readonly int ANIMATION_KNOCKDOWN_BACK_GETUP_HASH = GetAnimatorAnimationNameHash(ANIMATION_KNOCKDOWN_BACK_GETUP);
        public static readonly int ANIMATION_KNOCKDOWN_FRONT_GETUP_HASH = GetAnimatorAnimationNameHash(ANIMATION_KNOCKDOWN_FRONT_GETUP);
        public static readonly int ANIMATION_HIT_EMPTY_HASH = GetAnimatorAnimationNameHash(ANIMATION_HIT_EMPTY);
        public static readonly int ANIMATION_PARRY_STAGGER_START_HASH = GetAnimatorAnimationNameHash(ANIMATION_PARRY_STAGGER_START);
        public static readonly int ANIMATION_PARRY_STAGGER_END_HASH = GetAnimatorAnimationNameHash(ANIMATION_PARRY_STAGGER_END);
        public static readonly int ANIMATION_PARRY_STANDARD_START_HASH = GetAnimatorAnimationNameHash(ANIMATION_PARRY_STANDARD_START);
        public static readonly int ANIMATION_PARRY_STANDARD_END_HASH = GetAnimatorAnimationNameHash(ANIMATION_PARRY_STANDARD_END);
        public static readonly int ANIMATION_PARRY_FINISHER_START_HASH = GetAnimatorAnimationNameHash(ANIMATION_PARRY_FINISHER_START);
        public static readonly int ANIMATION_PARRY_FINISHER_LOOP_HASH = GetAnimatorAnimationNameHash(ANIMATION_PARRY_FINISHER_LOOP);
        public static readonly int ANIMATION_PARRY_FINISHER_END_HASH = GetAnimatorAnimationNameHash(ANIMATION_PARRY_FINISHER_END);
        public static readonly int ANIMATION_IDLE_WAIT_START_HASH = GetAnimatorAnimationNameHash(ANIMATION_IDLE_WAIT_START);
        public static readonly int ANIMATION_IDLE_TURN_CCW_HASH = GetAnimatorAnimationNameHash(ANIMATION_IDLE_TURN_CCW);
        public static readonly int ANIMATION_IDLE_TURN_CW_HASH = GetAnimatorAnimationNameHash(ANIMATION_IDLE_TURN_CW);
        public static readonly int ANIMATION_REVIVE_START_HASH = GetAnimatorAnimationNameHash(ANIMATION_REVIVE_START);
        public static readonly int ANIMATION_REVIVE_LOOP_HASH = GetAnimatorAnimationNameHash(ANIMATION_REVIVE_LOOP);
        public static readonly int ANIMATION_REVIVE_END_HASH = GetAnimatorAnimationNameHash(ANIMATION_REVIVE_END);

        /// <summary>
        /// Layer indexes looked up by name in InitAnimationParametersHash; -1 until then or when
        /// the controller has no such layer.
        /// </summary>
        [NonSerialized] public int ANIMATION_BASE_LAYER = -1;
        [NonSerialized] public int ANIMATION_HIT_LAYER = -1;
        [NonSerialized] public int ANIMATION_TURN_LAYER = -1;
        #endregion

        #region Tuning
        [Header("Availability")]
        public bool isRunStopAvailable = true;
        public bool isGuardAvailable = true;
        public bool isIdleWaitAvailable = true;
        public bool isIdleTurnAvailable = true;
        public bool isAttackSnapAvailable = true;

        [Header("Evade")]
        public float Evade_Time = 0.35f;
        public float Evade_Slowdown = 0.1f;
        public float Evade_Speed_Forward = 12f;
        public float Evade_Speed_Depth = 10f;
        public float Evade_Up_Ground = 0f;
        public float Evade_Up_Air = 1f;
        public float Evade_Up_Slowdown = 0.1f;
        public float Evade_LandHeight = 0.3f;
        [Tooltip("Od początku evade przez ten czas postać nie przyjmuje hitów")]
        public float Evade_AllowHit = 0.2f;
        public float Evade_Allowcut_Guard = 0.15f;
        public float Evade_Allowcut_Move = 0.1f;
        public float Evade_Allowcut_Move_Air = 0.1f;
        public float Evade_StartEnablingCollider = 0.1f;
        public float Evade_AnimEnd = 0.1f;
        public float Evade_AnimEnd_Air = 0.1f;
        [Tooltip("Czas po evade zanim można go użyć ponownie")]
        public float Evade_Cooldown = 0.3f;
        public float Evade_StickDeadzone = 0.2f;

        [Header("Walk")]
        public float WalkLerp_Speed = 10f;
        public float WalkLerp_Slowdown = 8f;
        public float RotationLerp_Speed = 10f;
        public float RotationLerp_Slowdown = 8f;
        [Tooltip("Najmniejsza wartość ruchu do tyłu względem maksymalnej")]
        public float MaxBackSpeed = 0.5f;
        public float IdleWalkBlendSpeedTime = 0.2f;
        public float IdleWalkBlendSlowdownTime = 0.3f;
        [Tooltip("Czas obrotu o 180 stopni w idle")]
        public float TransformRotationIdle_Time = 0.3f;
        [Tooltip("Czas obrotu o 180 stopni w ruchu")]
        public float TransformRotationWalk_Time = 0.2f;
        public MassBlendType TransformRotationWalk_Blend;
        [Tooltip("Przyciąganie kierunku animacji chodzenia do bocznego przy małym kącie (stopnie)")]
        public float backAngleHalfFix = 0f;
        public float slopeLimit = 45f;
        public float GhostJumpDuration = 0.15f;

        [Header("Run stop")]
        public float RunStop_MinSpeed = 0.8f;
        public float RunStop_SpeedChange = 4f;
        public float RunStop_MinRunTime = 0.3f;
        public float RunStop_Time = 0.4f;
        public float RunStop_Stagger = 0.2f;
        public float RunStopLerp_Slowdown = 3f;

        [Header("Guard and parry")]
        public float GuardStamina_Stagger = 1f;
        public float GuardStamina_StartEndAnim = 0.3f;
        public float ParryStandard_Time = 0.5f;
        public float ParryStandard_Stagger = 1f;
        public float ParryFinisher_Stagger = 2f;
        public float ParryFinisherStart_Time = 0.3f;
        [Tooltip("Finisher można wykonać dopiero gdy HP przeciwnika jest mniejsze lub równe")]
        public float ParryFinisherHP = 0f;

        [Header("Knockdown")]
        public float KnockdownGetUpSpeed = 2f;
        public float KnockdownGetUpAllowLandHit = 0.1f;
        public float KnockdownLandCutDamageResistance = 0.5f;
        public Vector3 KnockdownBodyColliderResize = Vector3.one;
        public Vector3 KnockdownLandBodyColliderResize = new Vector3(1f, 0.5f, 1f);
        public Vector3 BodyColliderResize = Vector3.zero;
        public int KnockdownRandom = 0;
        public int KnockdownRandomDeath = 0;
        public float DeadAfterTime = 3f;

        [Header("Snap")]
        public float Snap_EnemyDistance = 0.6f;
        public float SnapSpeedX = 8f;
        public float SnapSpeedZ = 12f;
        public float SnapEndDistance = 0.1f;

        [Header("Misc")]
        public float CharacterCollider_Multiply_Speed = 4f;
        [Tooltip("Ilość zewnętrznych animatorów (external actions)")]
        public int externalPlayableNumberMax = 1;
        public int scorePerHealth = 100;
        public float ragePerDamageMultiplier = 1f;
        public float finisherHealthPerKill = 0f;
        public int BloodGroup;
        public string displayCategory = "Characters/";
        public GameObject[] enableOnReset = new GameObject[0];
        public GameObject[] disableOnReset = new GameObject[0];
        #endregion

        #region State
        /// <summary>
        /// Runtime switches that ResetPlayerParameters sets back to true on every reset.
        /// </summary>
        [NonSerialized] public bool isJumpEnabled = true;
        [NonSerialized] public bool isAttackEnabled = true;
        [NonSerialized] public bool isEvadeEnabled = true;
        [NonSerialized] public bool isGuardEnabled = true;
        [NonSerialized] public bool isRunStopEnabled = true;
        [NonSerialized] public bool isFacingEnabled = true;
        [NonSerialized] public bool isIdleWaitEnabled = true;

        [NonSerialized] public float LastHeightCheck = -2f;
        private Vector3 LastHeightCheckNormal = Vector3.up;
        private float previousUpdateHeightTime = -100f;

        /// <summary>
        /// Rigidbody mass read in Preload and written back by ResetPlayerParameters, so mass
        /// changes made during play do not outlive a reset.
        /// </summary>
        private float mass = 1f;
        /// <summary>
        /// Replaced by the rigidbody's own constraints in Preload when there is a rigidbody, so the
        /// prefab's setting wins over this default.
        /// </summary>
        private RigidbodyConstraints DefaultRigidbodyConstraints = RigidbodyConstraints.FreezeRotation;
        private float animationSpeed = 1f;
        private float animationWalkSpeed = 1f;
        private float animationAttackSpeed = 1f;
        /// <summary>
        /// All speed multipliers and maxima here are set back to 1 by ResetPlayerParameters.
        /// </summary>
        private float attackSpeedMultiplier = 1f;
        private float moveSpeedMultiplier = 1f;
        private float maxMoveSpeed = 1f;
        private float maxMoveBackSpeed = 1f;

        protected ComboConfig.ComboType PlayerComboState = new ComboConfig.ComboType();
        /// <summary>
        /// -1 means no attack is recorded; ResetPlayerParameters restores it.
        /// </summary>
        private int Condition_LastAttackId = -1;
        private readonly List<ITargetable> EnemyList = new List<ITargetable>();
        private readonly List<float> EnemyHeightList = new List<float>();
        private static int layerSnapCollision_ = -1;
        private readonly List<IWeaponHitboxOwner> KnockdownBy = new List<IWeaponHitboxOwner>();
        private int RageFxId = -1;
        private int previousProvocationNumber = -1;
        /// <summary>
        /// Id returned by FXManager.PlayParryIndicator while a parry window is open, -1 otherwise;
        /// ParryWindowInactive breaks the indicator and clears the id.
        /// </summary>
        private int parryIndicatorId = -1;

        /// <summary>
        /// Built lazily by UpdateVelocity and dropped by ResetExternalMove, so the next update
        /// starts sampling afresh.
        /// </summary>
        private FixedMediumArray velocityArray;
        /// <summary>
        /// Sum of every AddExternalMove since the last ResetExternalMove; UpdateVelocity subtracts
        /// it from the position before sampling.
        /// </summary>
        private Vector3 externalMove;
        /// <summary>
        /// Set by Initialize and cleared at the end of the next OnUpdate, which then fires
        /// initializationFinishedAction once.
        /// </summary>
        private bool initializationFinishedPending;

        /// <summary>
        /// [own faction * 4 + other faction] for PlayerMood Player, Neutral, Ally, Enemy: players
        /// and allies fight enemies, neutrals fight nobody.
        /// </summary>
        private static readonly bool[] IsEnemyArray =
        {
            false, false, false, true,
            false, false, false, false,
            false, false, false, true,
            true, false, true, false,
        };
        #endregion

        #region Unity
        private void Start()
        {
            // The pool may initialize a character before Unity calls Start, so Start only fills in
            // when that has not happened.
            if (!initialized)
            {
                Initialize();
            }
        }

        private void OnEnable()
        {
            // Registration follows the enabled state, so a disabled character is out of
            // GameCharacterSystem until it is enabled again.
            GameCharacterSystem.Register(this);
        }

        private void OnDisable()
        {
            GameCharacterSystem.Unregister(this);
        }

        public void OnUpdate(float time)
        {
            // Before Initialize or after destruction the whole update is skipped, including the
            // game clock.
            if (!initialized || isDestroyed)
            {
                return;
            }
            gameTime += time;
            // Velocity and height are refreshed from the current position before buffs and the
            // state machine run this frame.
            UpdateVelocity(time);
            UpdateHeight();
            DoUpdateBuffs(time);
            OnUpdateStateMachine(time);
            // The finished callback fires after the first full update that follows Initialize, so
            // listeners see a character whose states have already run once.
            if (initializationFinishedPending)
            {
                initializationFinishedPending = false;
                initializationFinishedAction?.Invoke();
            }
        }

        public void OnFixedUpdate(float time)
        {
            if (!initialized || isDestroyed)
            {
                return;
            }
            DoFixedUpdateBuffs(time);
            OnFixedUpdateStateMachine(time);
            // Velocity is limited after the state machine's fixed step, and the network copy is
            // synchronized last so it reflects this step's final values.
            LimitFixedVelocity();
            if (IsNetworkGameCharacter())
            {
                networkGameCharacter.FixedSynchronizeAll();
            }
        }

        public void OnLateUpdate(float time)
        {
            if (!initialized || isDestroyed)
            {
                return;
            }
            OnLateUpdateStateMachine(time);
            // The pivot follows the walk direction on the ground plane.
            Vector3 walk = new Vector3(Velocity.x, 0f, Velocity.z);
            // A walk slower than VelocityMinimum leaves the pivot as it was, which also keeps
            // LookRotation away from a zero vector.
            if (VelocityPivot != null && walk.sqrMagnitude > VelocityMinimum * VelocityMinimum)
            {
                VelocityPivot.rotation = Quaternion.LookRotation(walk, Vector3.up);
            }
            if (IsNetworkGameCharacter())
            {
                networkGameCharacter.SynchronizeAll();
            }
            // The first frame is animated even off screen so the spawn pose is right; then the
            // prefab's culling mode comes back.
            if (firstTimeCullingModeStart && Anim != null)
            {
                firstTimeCullingModeStart = false;
                Anim.cullingMode = initializedCullingMode;
            }
        }

        private void UpdateVelocity(float time)
        {
            if (velocityArray == null)
            {
                // Sized for VelocityTimeMaximum divided by FRAME_RATE_TIME_60 intervals plus one,
                // since n intervals need n + 1 samples; for a maximum of four steps that is five
                // samples.
                velocityArray = new FixedMediumArray(Mathf.RoundToInt(VelocityTimeMaximum / FRAME_RATE_TIME_60) + 1, FRAME_RATE_TIME_60);
            }
            // Network corrections are moves of their own, not walking, so they are left out.
            velocityArray.AddFixed(transform.position - externalMove, time);
            Vector3 velocity = velocityArray.GetVelocity();
            // Each axis under VelocityMinimum is zeroed separately, so a slow drift on one axis
            // does not keep the others from reading as still.
            if (Mathf.Abs(velocity.x) < VelocityMinimum) velocity.x = 0f;
            if (Mathf.Abs(velocity.y) < VelocityMinimum) velocity.y = 0f;
            if (Mathf.Abs(velocity.z) < VelocityMinimum) velocity.z = 0f;
            Velocity = velocity;
            // LastPos keeps the raw position, external moves included.
            LastPos = transform.position;
        }
        #endregion

        #region IInitializer
        public bool IsReleasedOnce { get; set; }

        public bool IsInitialized()
        {
            return initialized;
        }

        /// <summary>
        /// One-time setup of caches, hashes and states; Initialize calls it when the pool did not.
        /// </summary>
        public void Preload()
        {
            // Later calls return at once, so pooled instances keep their caches across spawns.
            if (preloaded)
            {
                return;
            }
            preloaded = true;
            InitializeComponents();
            InitializeNetworkGameCharacter();
            SetWeaponHitboxOwner();
            if (RigBody != null)
            {
                // The prefab's rigidbody mass and constraints are saved before play can change
                // them; ResetPlayerParameters restores the mass from here.
                mass = RigBody.mass;
                DefaultRigidbodyConstraints = RigBody.constraints;
            }
            // Walk speeds are cached from SpeedMax of the walk and guard movement settings.
            WalkSpeed = WalkMovement.SpeedMax();
            GuardWalkSpeed = GuardMovement.SpeedMax();
            InitCrossFadeAnimator();
            InitAnimationNamesHash();
            InitAnimationParametersHash();
            InitAnimationLayersHash();
            InitCharacterCollider();
            InitBodyCollider();
            InitParryFinishers();
            InitHeavyAttacks();
            // One cooldown slot per configured attack, indexed like AttacksKonfig.Attacks; an
            // empty array when there is no attack config.
            AttacksCooldowns = new float[AttacksKonfig != null ? AttacksKonfig.Attacks.Length : 0];
            if (cloths.Length > 0)
            {
                EnableCloths();
            }
            InitStateMachine();
        }

        /// <summary>
        /// Makes the character ready to play: registered with the game on first use, then reset.
        /// Runs again on every spawn and level restart.
        /// </summary>
        public virtual void Initialize()
        {
            // Preload does nothing after its first run, so calling it here covers characters that
            // the pool did not preload.
            Preload();
            // AddCharacter runs only on the first Initialize after creation, or after
            // SynchronizeDestroyGameObject cleared initialized; restarts of a live character only
            // reset it.
            if (!initialized)
            {
                AddCharacter();
            }
            initialized = true;
            ResetPlayer();
            initializationFinishedPending = true;
        }

        public virtual void DestroyGameObject(bool immediate = false)
        {
            // this == null uses Unity's destroyed-object check, so a call on a destroyed component
            // returns quietly.
            if (isDestroyed || this == null || gameObject == null)
            {
                return;
            }
            // A networked character routes the destroy through its network component; a local one
            // goes straight to SynchronizeDestroyGameObject.
            if (IsNetworkGameCharacter())
            {
                networkGameCharacter.DestroyGameObject(immediate);
            }
            else
            {
                SynchronizeDestroyGameObject(immediate);
            }
        }

        public virtual void SynchronizeDestroyGameObject(bool immediate)
        {
            if (isDestroyed || this == null || gameObject == null)
            {
                return;
            }
            // Leaves the game's character list and clears initialized before the object goes back
            // to the pool, so the next Initialize registers it again.
            RemoveCharacter();
            initialized = false;
            InitializerUtils.PreloadManagerRelease(this, gameObject, immediate);
        }

        public string Id()
        {
            return id;
        }

        public int Lod()
        {
            return lod;
        }

        public virtual string DisplayCategory()
        {
            return displayCategory;
        }

        public void RegisterActionUserInitializationFinished(Action initializationFinished)
        {
            // Removing before adding keeps one subscription per delegate, so registering twice
            // does not fire it twice.
            initializationFinishedAction -= initializationFinished;
            initializationFinishedAction += initializationFinished;
        }

        public void UnregisterActionUserInitializationFinished(Action initializationFinished)
        {
            initializationFinishedAction -= initializationFinished;
        }

        public void GetConfigs()
        {
            AttacksConfig attacksConfig = GameCharacterConfigs.GetAttackConfig(AttackConfigKey);
            // A config missing under its key keeps the current one, so the configs assigned on the
            // prefab stay as fallbacks.
            if (attacksConfig != null)
            {
                AttacksKonfig = attacksConfig;
            }
            ComboConfig comboConfig = GameCharacterConfigs.GetComboConfig(ComboConfigKey);
            if (comboConfig != null)
            {
                ComboKonfig = comboConfig;
            }
        }

        /// <summary>
        /// Everything a fresh spawn needs: full health, buffs from the prefab, default states.
        /// </summary>
        public virtual void ResetPlayer()
        {
            ResetGameObjectsOnStart();
            // Health is filled to MaxHP through SynchronizeHp, tagged as a reset rather than a
            // standard change.
            SynchronizeHp(MaxHP, HpChangeTypes.Reset);
            ResetPlayerParameters();
            Activate();
            InitBuffs();
            ResetProvocation();
            ResetAttackCooldowns();
            ResetGameTime();
            ResetWeapons();
            ResetKnockdownPhysics();
            RemoveLocomotionStateWalkCustom();
            // The state machine starts only after stats, buffs, weapons and physics are reset, and
            // control is enabled after that.
            StartStateMachine();
            EnableControl(true);
            // The network copy is reset last, once the local character is complete.
            if (IsNetworkGameCharacter())
            {
                networkGameCharacter.NetworkResetPlayer();
            }
        }

        /// <summary>
        /// Clears fight and movement values but keeps health and states, so revive can use it.
        /// </summary>
        public virtual void ResetPlayerParameters()
        {
            // Stamina and guard stamina refill to their maxima; guard stamina goes through
            // SynchronizeGuardStamina like other guard stamina changes.
            Stamina = MaxStamina;
            SynchronizeGuardStamina(GuardStamina_Max);
            ResetStaggerAttack();
            ResetStaggerMove();
            ResetStaggerEvade();
            RefreshStagger();
            Force = 0f;
            ForceUp = 0f;
            ForceMax = 0f;
            AfterForceCooldown = 0f;
            Anticipation = 0f;
            ResetActiveAttackTimer();
            ResetJumpForce();
            RemoveStopframe();
            IgnoreTakeHit = false;
            ClearKnockdownMemory();
            isJumpEnabled = isAttackEnabled = isEvadeEnabled = isGuardEnabled = true;
            isRunStopEnabled = isFacingEnabled = isIdleWaitEnabled = true;
            attackSpeedMultiplier = moveSpeedMultiplier = 1f;
            maxMoveSpeed = maxMoveBackSpeed = 1f;
            animationAttackSpeed = animationWalkSpeed = 1f;
            SetAnimationSpeed(1f);
            SetCharacterColliderSize(1f);
            ResetBodyCollider();
            if (WeaponHitBox != null)
            {
                WeaponHitBox.Clean();
            }
            ParryWindowInactive();
            PlayerComboState = new ComboConfig.ComboType();
            Condition_LastAttackId = -1;
            ResetParryControlTime();
            StopFreezePosition();
            ResetMove();
            // The rigidbody gets back the mass saved by Preload and stops moving.
            if (RigBody != null)
            {
                RigBody.mass = mass;
                ResetRigidBodyVelocity();
            }
        }

        /// <summary>
        /// Undoes CoreKill, so a character parked after death can take part again.
        /// </summary>
        public void ReEnable()
        {
            // Turns physics, both colliders and the animator back on, and sets collider sizes back
            // to their defaults.
            RigBody.isKinematic = false;
            if (BodyCollider != null)
            {
                BodyCollider.enabled = true;
            }
            if (CharacterCollider != null)
            {
                CharacterCollider.enabled = true;
            }
            SetCharacterColliderSize(1f);
            ResetBodyCollider();
            CrossFadeAnimator.EnableAnimator();
        }
        #endregion

        #region Animator
        public CrossFadeAnimatorPlayable CrossFadeAnimator
        {
            get
            {
                // Found or added on first access: on the Animator's object when there is one, and
                // on this object otherwise.
                if (CrossFadeAnimator_ == null)
                {
                    GameObject animatorObject = Anim != null ? Anim.gameObject : gameObject;
                    CrossFadeAnimator_ = animatorObject.GetComponent<CrossFadeAnimatorPlayable>();
                    if (CrossFadeAnimator_ == null)
                    {
                        CrossFadeAnimator_ = animatorObject.AddComponent<CrossFadeAnimatorPlayable>();
                    }
                }
                return CrossFadeAnimator_;
            }
        }

        private void InitCrossFadeAnimator()
        {
            // Runs once, until DestroyAnimator clears the flag; a character without an Animator
            // skips it.
            if (crossfadeAnimatorInitialized || Anim == null)
            {
                return;
            }
            mainAnimator = Anim.runtimeAnimatorController;
            initializedCullingMode = Anim.cullingMode;
            // AlwaysAnimate holds until the first OnLateUpdate, which puts back the culling mode
            // saved here.
            Anim.cullingMode = AnimatorCullingMode.AlwaysAnimate;
            firstTimeCullingModeStart = true;
            CrossFadeAnimator.InitAnimator(mainAnimator, externalPlayableNumberMax);
            crossfadeAnimatorInitialized = true;
        }

        public void DestroyAnimator()
        {
            if (CrossFadeAnimator_ != null)
            {
                CrossFadeAnimator_.DestroyAnimator();
            }
            // Clearing the flag lets a later InitCrossFadeAnimator set the animator up again.
            crossfadeAnimatorInitialized = false;
        }

        public void StartAnimation(int animationNameHash, float CrossfadeDuration = 0f)
        {
            StartAnimation(animationNameHash, CrossfadeDuration, 0f);
        }

        public void StartReviveStartAnimation()
        {
            StartReviveStartAnimation(ToIdleCrossfade);
        }

        public void StartReviveEndAnimation()
        {
            StartReviveEndAnimation(ToIdleCrossfade);
        }

        public void SetHitDirection(float _hitDirection)
        {
            AnimationSetFloat(ANIMATION_FLOAT_HIT_DIRECTION_HASH, _hitDirection);
        }

        public float GetHitDirection()
        {
            return AnimationGetFloat(ANIMATION_FLOAT_HIT_DIRECTION_HASH);
        }

        public void SetGuardAnimationValue(float value)
        {
            AnimationSetFloat(ANIMATION_FLOAT_GUARD_HASH, value);
        }

        public void SetFlight(float _flight)
        {
            AnimationSetFloat(ANIMATION_FLOAT_FLIGHT_HASH, _flight);
        }
        #endregion

        #region Physics
        public Vector3 GetRigidBodyVelocity()
        {
            return RigBody.velocity;
        }

        public void SetRigidBodyVelocity(Vector3 _velocity)
        {
            RigBody.velocity = _velocity;
        }

        public void SetRigidBodyVelocityXZ(Vector3 _velocity)
        {
            Vector3 velocity = RigBody.velocity;
            velocity.x = _velocity.x;
            velocity.z = _velocity.z;
            RigBody.velocity = velocity;
        }

        public void SetRigidBodyVelocityY(Vector3 _velocity)
        {
            Vector3 velocity = RigBody.velocity;
            velocity.y = _velocity.y;
            RigBody.velocity = velocity;
        }

        public void ResetRigidBodyVelocity()
        {
            RigBody.velocity = Vector3.zero;
        }

        public void ResetRigidBodyVelocityXZ()
        {
            SetRigidBodyVelocityXZ(Vector3.zero);
        }

        /// <summary>
        /// Caps the ground speed at the walk maximum, e.g. after an evade.
        /// </summary>
        public void SetRigidBodyMaxVelocityXZ()
        {
            Vector3 velocity = RigBody.velocity;
            Vector3 ground = new Vector3(velocity.x, 0f, velocity.z);
            // Example: SpeedMax 5 and a multiplier of 1 cap the ground speed at 5, so a velocity
            // of (6, 2, 8), whose ground speed is 10, becomes (3, 2, 4). The vertical part is
            // never changed.
            float max = WalkMovement.SpeedMax() * MoveSpeedMultiplier();
            if (ground.magnitude > max)
            {
                SetRigidBodyVelocityXZ(ground.normalized * max);
            }
        }

        public void IgnoreGravity(bool ignore)
        {
            RigBody.useGravity = !ignore;
        }

        public void TranslatePlayer(Vector3 _speed, float _time)
        {
            // Moves the rigidbody by speed times time through MovePosition, which applies in the
            // next physics step.
            RigBody.MovePosition(RigBody.position + _speed * _time);
        }

        public void AddExternalMove(Vector3 _move)
        {
            externalMove += _move;
        }

        public void ResetExternalMove()
        {
            externalMove = Vector3.zero;
            // Dropping velocityArray restarts sampling; Velocity reads zero until two samples
            // exist, so removing the offset does not register as a jump.
            velocityArray = null;
        }

        public void ResetMove()
        {
            ResetMoveInput();
            ExternalMoveValue = 0f;
            ExternalMoveVector = Vector3.zero;
            ResetActiveGameMoveAnimation();
        }

        public Vector3 GetScale()
        {
            return transform.localScale;
        }

        public void SetScale(Vector3 scale)
        {
            transform.localScale = scale;
        }

        public bool EvadeToPositionWithSpeed(Vector3 targetPosition, float speed)
        {
            // CanStartEvade is checked before the locomotion state is asked, and a missing
            // locomotion state refuses.
            return CanStartEvade() && locomotionState != null && locomotionState.StartEvadeStateToPositionWithSpeed(targetPosition, speed);
        }

        /// <summary>
        /// The player's evade: its locomotion state refuses it while evading or staggered.
        /// </summary>
        public bool StartEvade(Vector3 gameMoveVector)
        {
            return CanStartEvade() && locomotionState != null && locomotionState.StartEvadeState(gameMoveVector);
        }

        public bool StartLocomotionStateWalk()
        {
            return StartLocomotionStateWalk(0);
        }

        public void InitLocomotionStateParryStandardStagger()
        {
            InitLocomotionStateParryStandardStagger(true);
        }

        public void InitLocomotionStateParryFinisherStagger()
        {
            InitLocomotionStateParryFinisherStagger(true);
        }

        public void UpdateMovementWalkInput(float _time, bool canMoveTowards, bool _updateWalkAnimationDirection = true)
        {
            if (canMoveTowards)
            {
                // With canMoveTowards false, the target move value drops to zero instead of
                // reading input.
                UpdateMovementWalkInput(_time, _updateWalkAnimationDirection);
            }
            else
            {
                SetTargetGameMoveValue(0f);
            }
        }

        public void UpdateMovementWalk(float _time, bool canMoveTowards, bool _updateWalkAnimationDirection = true)
        {
            UpdateMovementWalk(_time, _updateWalkAnimationDirection);
        }

        /// <summary>
        /// Turns to the given side (AiLockFacing); false when already facing it or facing is
        /// disabled.
        /// </summary>
        public bool FaceTarget(bool facingLeft)
        {
            return facingLeft ? StartFacingLeft() : StartFacingRight();
        }

        public void SynchronizeSetFacingLeft(bool facingLeft)
        {
            // Only a real change flips facing and refreshes the direction, so repeated calls with
            // the same side do nothing.
            if (FacingLeft != facingLeft)
            {
                SetFacingLeft(facingLeft);
                RefreshFacingDirection();
            }
        }
        #endregion

        #region ITargetable
        /// <summary>
        /// The point under the character; above empty space it keeps the last ground height.
        /// </summary>
        public Vector3 GetGroundPosition()
        {
            Vector3 position = GetPosition();
            float height = GetHeight();
            // Example: at y 5 with height 2 and a search distance of 3, the result is y 3, which
            // is remembered; later, at height 10, the result stays at 3 unless the character is
            // already lower.
            if (height < GroundSearchDistance)
            {
                // A negative height never raises the point above the character.
                position.y -= Mathf.Max(0f, height);
                lastGroundPositionY = position.y;
            }
            else
            {
                position.y = Mathf.Min(position.y, lastGroundPositionY);
            }
            return position;
        }

        public Vector3 GetCachedGroundPosition()
        {
            // Computed at most once per rendered frame; later calls in the same frame return the
            // stored value.
            if (lastCachedGroundPositionFrame != Time.frameCount)
            {
                lastCachedGroundPositionFrame = Time.frameCount;
                cachedGroundPosition = GetGroundPosition();
            }
            return cachedGroundPosition;
        }

        public Vector3 GetCachedPosition(int timeFrameCount)
        {
            // The same caching, keyed by the frame count the caller passes, so the caller decides
            // when it refreshes.
            if (lastCachedPositionFrame != timeFrameCount)
            {
                lastCachedPositionFrame = timeFrameCount;
                cachedPosition = GetPosition();
            }
            return cachedPosition;
        }

        public Vector3 GetCameraPosition(float _cameraOffsetY)
        {
            Vector3 position = GetGroundPosition();
            position.y += _cameraOffsetY;
            return position;
        }
        #endregion

        #region Stagger, stamina and stopframe
        public bool IsStagger()
        {
            return Stagger;
        }

        public void SetStagger(float stagger)
        {
            // Attack and move stagger both take the value; evade stagger is left as it is.
            SetStaggerMove(stagger);
            SetStaggerAttack(stagger);
            RefreshStagger();
        }

        public void UpdateStagger(float time)
        {
            UpdateStaggerAttack(time);
            UpdateStaggerMove(time);
            // Evade stagger only ticks while it is positive.
            if (EvadeStagger > 0f)
            {
                UpdateStaggerEvade(time);
            }
            RefreshStagger();
        }

        /// <summary>
        /// Knockdown stamina and guard stamina refill while the locomotion state allows it.
        /// </summary>
        public void UpdateStamina(float time)
        {
            // Example: StaminaRefill 2 and a 0.5 step add 1, never past MaxStamina; the locomotion
            // state decides on each step whether either pool may grow.
            if (Stamina < MaxStamina && locomotionState.CanAddStamina())
            {
                Stamina = Mathf.Min(MaxStamina, Stamina + StaminaRefill * time);
            }
            if (GuardStamina < GuardStamina_Max && locomotionState.CanAddGuardStamina())
            {
                SynchronizeGuardStamina(Mathf.Min(GuardStamina_Max, GuardStamina + GuardStamina_Refill * time));
            }
        }

        public virtual bool CanAddGuardStamina()
        {
            return IsAlive() && !IsGuardBreakActive();
        }

        /// <summary>
        /// A pending stop frame waits out StopframeWait first; a running one ends when its time is
        /// used up.
        /// </summary>
        public void UpdateStopframe(float time)
        {
            // Example: a wait of 0.05 with 0.03 steps leaves 0.02, then drops below zero; the stop
            // frame then starts through AddStopframe, and the return keeps its own countdown from
            // starting until the next step.
            if (StopframeWait > 0f)
            {
                StopframeWait -= time;
                if (StopframeWait <= 0f)
                {
                    StopframeWait = 0f;
                    AddStopframe(Stopframe, StopframeSetMultiply);
                }
                return;
            }
            if (Stopframe > 0f)
            {
                // The running stop frame counts down, and RemoveStopframe ends it at zero or
                // below.
                Stopframe -= time;
                if (Stopframe <= 0f)
                {
                    RemoveStopframe();
                }
            }
        }

        public void UpdateAnticipation(float time)
        {
            if (Anticipation > 0f)
            {
                Anticipation = Mathf.Max(0f, Anticipation - time);
            }
        }

        public bool IsGuardStamina()
        {
            return GuardStamina > 0f;
        }

        public void RemoveGuardStamina(float guardDamage)
        {
            // Guard stamina never goes below zero.
            SetGuardStamina(Mathf.Max(0f, GuardStamina - guardDamage));
        }

        public void RemoveStamina(WeaponHitbox LastDamageHitbox, float knockdown)
        {
            // GetKnockdownDamage gives the hit's stamina cost; stamina is clamped at zero, which
            // is the point where SetDamageForce switches to knockdown values.
            SetStamina(Mathf.Max(0f, Stamina - GetKnockdownDamage(LastDamageHitbox, knockdown)));
        }
        #endregion

        #region Taking hits
        /// <summary>
        /// Per-target corrections of the hitbox: a spherical attack pushes away from its center.
        /// </summary>
        public virtual void HitboxOverides(WeaponHitbox LastDamageHitbox)
        {
            if (LastDamageHitbox.SphericalAttack)
            {
                // A spherical attack pushes along the line from its center: a target with a larger
                // z than the hitbox gets PositiveDir true.
                LastDamageHitbox.PositiveDir = GetPosition().z - LastDamageHitbox.transform.position.z > 0f;
            }
        }

        /// <summary>
        /// The hit-direction parameter is the angle of the attack's direction, mirrored when the
        /// attack comes against the facing, scaled to -1..1.
        /// </summary>
        public void UpdateHitDirection(WeaponHitbox LastDamageHitbox)
        {
            Vector2 direction = LastDamageHitbox.HitDirection;
            if (LastDamageHitbox.PositiveDir != IsFacingRight())
            {
                direction.x = -direction.x;
            }
            // Example: a direction of (0, 1) gives an atan2 of half pi, so 0.5, and (-1, 0) gives
            // 1. A hit of (1, 0) that comes against the facing is mirrored to (-1, 0), so it also
            // gives 1. A zero direction gives 0.
            SetHitDirection(direction == Vector2.zero ? 0f : Mathf.Atan2(direction.y, direction.x) / Mathf.PI);
        }

        /// <summary>
        /// A hit along the facing pushes forward; an inverted attack pulls instead.
        /// </summary>
        public void SetForcePositiove(WeaponHitbox LastDamageHitbox)
        {
            // Example: PositiveDir true on a character facing right gives true, and InvertAttack
            // turns it to false. The knockdown direction always follows the push.
            bool positive = LastDamageHitbox.PositiveDir == IsFacingRight();
            if (LastDamageHitbox.InvertAttack)
            {
                positive = !positive;
            }
            ForcePositive = positive;
            KnockdownPositiveDir = positive;
        }

        /// <summary>
        /// Guard damage of the hit; the blocked hit still pushes the guarding character back.
        /// </summary>
        public float AddGuardDamage(WeaponHitbox LastDamageHitbox)
        {
            float guardDamage = BuffComponent.GetGuardDamage(this, LastDamageHitbox);
            // A guarded hit never lifts the character.
            ForceUp = 0f;
            if (GetIgnoreAttackPush(LastDamageHitbox))
            {
                Force = 0f;
                ForceMax = 0f;
            }
            else
            {
                // Buffs scale the push and its maximum speed; with no buff component the
                // multiplier is 1.
                float pushMultiplier = buffComponent != null ? buffComponent.ModifyFloatParameter(FieldParameter.AttackedPushMultiplier, 1f, this, this) : 1f;
                Force = LastDamageHitbox.Push * pushMultiplier;
                ForceMax = LastDamageHitbox.Push_MaxSpeed * pushMultiplier;
            }
            return guardDamage;
        }

        /// <summary>
        /// Applies the hit's health damage here and on the other peers and tells both sides of the
        /// fight. Returns the damage dealt.
        /// </summary>
        public virtual float AddDamage(WeaponHitbox LastDamageHitbox)
        {
            // The buff component turns the hitbox into health damage. Zero skips applying and
            // sending it, but the attacker is still told of the hit below.
            float damage = BuffComponent.GetHealthDamage(this, LastDamageHitbox);
            if (damage > 0f)
            {
                Transform cut = LastDamageHitbox.CutBox != null ? LastDamageHitbox.CutBox.transform : LastDamageHitbox.transform;
                float cutDamage = LastDamageHitbox.CutDamage;
                // The local copy runs first, then the same values go to the network character when
                // there is one.
                SynchronizeAddDamage(damage, cutDamage, cut.position, cut.up, LastDamageHitbox.transform.forward, LastDamageHitbox.HitCount, LastDamageHitbox.PositiveDir);
                if (IsNetworkGameCharacter())
                {
                    networkGameCharacter.NetworkAddDamage(damage, cutDamage, cut.position, cut.up, LastDamageHitbox.transform.forward, LastDamageHitbox.HitCount, LastDamageHitbox.PositiveDir);
                }
                SynchronizeActionHitDamage(LastDamageHitbox, damage);
                // The action-hit event runs here for every damaging hit, and is passed to
                // FreeBladesNetworkPlayer whenever the game is not offline.
                if (!IsOffline())
                {
                    FreeBladesNetworkPlayer.NetworkGameCharacterActionHitDamage(SynchronizationType.FromLocalPlayer, this, LastDamageHitbox, damage);
                }
            }
            // EventHitTarget gets the dealt damage, zero included.
            LastDamageHitbox.Owner.EventHitTarget(this, damage);
            return damage;
        }

        /// <summary>
        /// Lowers HP; a killing hit with cut damage slices the body before death starts.
        /// </summary>
        public void SynchronizeAddDamage(float _damage, float cutDamage, Vector3 cutPosition, Vector3 cutUp, Vector3 cutForward, int cutHitCount, bool cutPositiveDir)
        {
            // Dead characters ignore further damage; a hit that leaves the character alive stops
            // after lowering HP.
            if (!IsAlive() || !ApplyHealthDamage(_damage))
            {
                return;
            }
            // The body is cut only when the hit has cut damage and the character has a skin
            // cutter; the cut runs before StartDeath, which is told whether it happened.
            bool cut = cutDamage > 0f && SkinCuter != null;
            if (cut)
            {
                SkinCuter.Cut(cutPosition, cutUp, cutForward, cutHitCount, cutPositiveDir);
            }
            StartDeath(cut);
        }

        public void SynchronizeActionHitDamage(WeaponHitbox LastDamageHitbox, float _damage)
        {
            ActionHitDamage(this, LastDamageHitbox.Owner, _damage);
            GameCharacterActionHitDamage(this, LastDamageHitbox.Owner, LastDamageHitbox, _damage);
        }

        /// <summary>
        /// The last-hit rule keeps a character that has it at 1 HP once; returns true when the
        /// character died.
        /// </summary>
        private bool ApplyHealthDamage(float damage)
        {
            float hp = HP - damage;
            // Example: HP 30, LastHitHealth 1 and a 50-damage hit leave 1 HP and use up the rule,
            // so the next lethal hit goes through. When HP is already at or below LastHitHealth,
            // the rule does not apply.
            if (hp <= 0f && isLastHitAvailable && HP > LastHitHealth)
            {
                hp = LastHitHealth;
                isLastHitAvailable = false;
            }
            SynchronizeHp(hp, HpChangeTypes.Standard);
            // The result reads HP back after SynchronizeHp, not the local hp value.
            return HP <= 0f;
        }

        private void AddDamageDoT(float time)
        {
            if (!IsAlive())
            {
                return;
            }
            // Damage over time for this step; the last-hit rule can stop it short, as it can any
            // hit.
            float damage = BuffComponent.GetHealthDamageDoT(this, time);
            if (damage > 0f && ApplyHealthDamage(damage))
            {
                // KilledWithDoTDamage runs before death starts, and a death from damage over time
                // never uses the cut.
                KilledWithDoTDamage();
                StartDeath(false);
            }
        }

        private void StartDeath(bool cut)
        {
            // A character already in a death state does not start another one.
            if (IsDeathState())
            {
                return;
            }
            // A character without the death state it asks for (heroes, bosses) dies without the cut.
            if (!(cut && StartBasicStateDeathCut()) && !StartBasicStateDeath())
            {
                StartBasicStateDeathNoCut();
            }
        }

        public void ForceKill()
        {
            // Kills locally first, then tells other peers when this is a network character.
            SynchronizeForceKill();
            if (IsNetworkGameCharacter())
            {
                FreeBladesNetworkPlayer.NetworkGameCharacterForceKill(SynchronizationType.FromLocalPlayer, this);
            }
        }

        public void SynchronizeForceKill()
        {
            if (!IsAlive())
            {
                return;
            }
            // Turning off the last-hit rule first makes the zero HP stick.
            isLastHitAvailable = false;
            SynchronizeHp(0f, HpChangeTypes.Standard);
            StartDeath(false);
        }

        /// <summary>
        /// Push and knockdown of a damaging hit: knockdown values once stamina is gone, air values
        /// in the air.
        /// </summary>
        public virtual void SetDamageForce(WeaponHitbox LastDamageHitbox, float _damage)
        {
            // Knockdown settings are copied from every damaging hit, even when the push is
            // ignored.
            KnockdownLaunch = LastDamageHitbox.Knockdown_Launch;
            KnockdownTwirl = LastDamageHitbox.Knockdown_Twirl;
            KnockdownStayTime = LastDamageHitbox.KnockdownStayTime;
            ForceMax = LastDamageHitbox.Push_MaxSpeed;
            // With the push ignored, only ForceMax is zeroed, and the method returns before any
            // force or up force is set.
            if (GetIgnoreAttackPush(LastDamageHitbox))
            {
                ForceMax = 0f;
                return;
            }
            float pushMultiplier = buffComponent.ModifyFloatParameter(FieldParameter.AttackedPushMultiplier, 1f, this, this);
            ForceMax *= pushMultiplier;
            // The buffs that the hitbox applies on a damage push run before the force is chosen.
            if (LastDamageHitbox.BuffArray != null)
            {
                LastDamageHitbox.BuffArray.ApplyBuffs(BuffElement.PARAMETER_BOOL_APPLY_DAMAGE_PUSH, buffComponent, LastDamageHitbox.Owner);
            }
            bool air = locomotionState.Air();
            // Stamina at zero switches to the knockdown push values. Example: in the air with a
            // coop knockdown, the up force is PushUpAir_Knockdown_Coop times the buff multiplier;
            // on the ground it is PushUp_Knockdown.
            if (Stamina <= 0f)
            {
                SetForce((air ? LastDamageHitbox.PushAir_Knockdown : LastDamageHitbox.Push_Knockdown) * pushMultiplier);
                float forceUp = air ? (IsCoopKnockdown(LastDamageHitbox) ? LastDamageHitbox.PushUpAir_Knockdown_Coop : LastDamageHitbox.PushUpAir_Knockdown) : LastDamageHitbox.PushUp_Knockdown;
                SetForceUp(forceUp * pushMultiplier);
            }
            else
            {
                SetForce((air ? LastDamageHitbox.PushAir : LastDamageHitbox.Push) * pushMultiplier);
                SetForceUp((air ? LastDamageHitbox.PushUpAir : LastDamageHitbox.PushUp) * pushMultiplier);
            }
        }

        public void SetHitStagger(WeaponHitbox LastDamageHitbox)
        {
            SetStagger(GetStagger(LastDamageHitbox));
        }

        public virtual bool CanStartHitAnimation()
        {
            BuffComponent buffComp = buffComponent;
            // The character's own buffs give the default, which the attack-hit buffs can then
            // override.
            bool ignore = buffComp != null && buffComp.ModifyBoolParameter(BuffElement.PARAMETER_BOOL_IGNORE_HIT_ANIMATION, false);
            return !GetAttackHitBuffBoolParameter(BuffElement.PARAMETER_BOOL_IGNORE_HIT_ANIMATION, ignore);
        }

        /// <summary>
        /// Hit reaction on the hit layer: a lying character plays a land hit, a standing one a
        /// front or back hit by the push direction.
        /// </summary>
        public virtual void StartHitAnimation()
        {
            // Hit listeners are told before the locomotion check, so they run even when no hit
            // animation plays.
            StartStateHit(0);
            if (!locomotionState.CanStartHitAnimation())
            {
                return;
            }
            if (Knockdown())
            {
                // A lying character chooses by knockdown side and a standing one by push
                // direction; one random entry of the chosen list plays.
                StartRandomHitLayerAnimation(KnockdownBack() ? HitLandBackHash : HitLandFrontHash);
            }
            else
            {
                StartRandomHitLayerAnimation(ForcePositive ? HitBackHash : HitFrontHash);
            }
        }

        public virtual void StartGuardHitAnimation()
        {
            if (!locomotionState.CanStartHitAnimation())
            {
                return;
            }
            StartRandomHitLayerAnimation(ForcePositive ? HitGuardBackHash : HitGuardFrontHash);
        }

        private void StartRandomHitLayerAnimation(int[] hashes)
        {
            if (hashes != null && hashes.Length > 0)
            {
                // Random.Range with integers excludes the upper bound, so any index of the array
                // can come out; an empty or missing list plays nothing.
                StartAnimationHitLayer(hashes[UnityEngine.Random.Range(0, hashes.Length)], 0f, 0f);
            }
        }

        public bool StartGuardBreakState()
        {
            // The guard-hit action is sent with false whether or not the guard break state can
            // start.
            ActionGuardHit(false);
            return locomotionState.CanStartGuardBreak() && locomotionState.StartGuardBreak();
        }

        public void StartStateHit(int hitType)
        {
            actionHit_?.Invoke(hitType);
        }

        public void RegisterActionHit(Action<int> _event)
        {
            // Same remove-then-add pattern as the initialization callback, so each listener is
            // held once.
            actionHit_ -= _event;
            actionHit_ += _event;
        }

        public void UnregisterActionHit(Action<int> _event)
        {
            actionHit_ -= _event;
        }

        public void UnregisterAllActionHit()
        {
            actionHit_ = null;
        }
        #endregion

        #region Hit effects
        public void ShowHitFxBlood(WeaponHitbox LastDamageHitbox)
        {
            // With no blood id, or blood turned off in settings, the whole effect is skipped, the
            // hit sound included.
            if (LastDamageHitbox.HitFxBloodId < 0 || !Settings.Values.Gameplay_Blood)
            {
                return;
            }
            Vector3 center = GetPosition() + GetCharacterColliderCenter();
            Vector3 bloodPosition = SkinCut.GetHitboxHitPoint(LastDamageHitbox, center);
            Vector3 direction = LastDamageHitbox.transform.forward;
            // A spherical attack sprays blood outward from its center on the ground plane, instead
            // of along the hitbox's forward direction.
            if (LastDamageHitbox.SphericalAttack)
            {
                direction = center - LastDamageHitbox.transform.position;
                direction.y = 0f;
            }
            // A zero direction falls back to no rotation instead of a LookRotation on a zero
            // vector; blood counts as forward when the direction has no negative z.
            Quaternion bloodRotation = direction == Vector3.zero ? Quaternion.identity : Quaternion.LookRotation(direction, Vector3.up);
            bool bloodIsForward = direction.z >= 0f;
            int hitSFX = LastDamageHitbox.HitSFX(this);
            // The same values go to recordHit and to the particle, and the sound plays only for a
            // positive id.
            recordHit.ShowHitFxBlood(LastDamageHitbox.HitFxBloodId, BloodGroup, bloodPosition, bloodRotation, bloodIsForward, hitSFX);
            PlayBloodParticle(LastDamageHitbox.HitFxBloodId, BloodGroup, bloodPosition, bloodRotation, bloodIsForward);
            if (hitSFX > 0)
            {
                SFXManager.PlaySfxAtPosition(SFXManager.SfxType.Hit, hitSFX, bloodPosition);
            }
        }

        public void PlayBloodParticle(int _bloodId, int _bloodGroup, Vector3 _bloodPosition, Quaternion _bloodRotation, bool _bloodIsForward)
        {
            if (_bloodId >= 0)
            {
                FXManager.PlayBloodParticle(_bloodId, _bloodGroup, _bloodPosition, _bloodRotation, _bloodIsForward);
            }
        }

        /// <summary>
        /// Guard break effect at the weapon's guard pivot. A synchronized call only plays it here,
        /// since the peer that resolved the hit has already sent it.
        /// </summary>
        public void ShowGuardBreakFx(WeaponHitbox LastDamageHitbox, bool synchronized)
        {
            // Without a guard pivot, the point comes from the hitbox against the character's
            // position.
            Vector3 position = WeaponGuardFxPivot ? WeaponGuardFxPivot.position : SkinCut.GetHitboxHitPoint(LastDamageHitbox, transform.position);
            Quaternion rotation = Quaternion.LookRotation(LastDamageHitbox.gameObject.transform.forward, Vector3.up);
            // Effect ids are stored one higher than the index passed on, so 0 means no effect and
            // 1 plays index 0.
            int guardFx = LastDamageHitbox.GuardFX(this);
            int guardSfx = LastDamageHitbox.GuardSFX(this);
            // A synchronized call plays the effect globally and the sound directly. The local
            // resolver plays the effect through the skin cutter and passes the sound to
            // FreeBladesNetworkPlayer with FromLocalPlayer.
            if (synchronized)
            {
                if (guardFx > 0)
                {
                    FXManager.PlayParticleGlobal(LastDamageHitbox.GuardBreakFxType, guardFx - 1, position, rotation);
                }
                SFXManager.PlaySfxAtPosition(SFXManager.SfxType.Guards, guardSfx, position);
                return;
            }
            if (guardFx > 0)
            {
                SkinCuter.RunFxAction(LastDamageHitbox.GuardBreakFxType, guardFx - 1, position, rotation);
            }
            FreeBladesNetworkPlayer.SFXManagerPlaySfxAtPosition(SynchronizationType.FromLocalPlayer, SFXManager.SfxType.Guards, guardSfx, position);
        }

        public void PlayAttackFx(int FxId, Vector3 FxPosition, Quaternion FxRotation, Vector3 FxScale)
        {
            // Only positive attack effect ids play.
            if (FxId > 0)
            {
                FXManager.PlayAttackHitFx(FxId, FxPosition, FxRotation, FxScale);
            }
        }

        protected void OnFirstHitedAction()
        {
            OnFirstHitedActionInvoked();
        }

        /// <summary>
        /// Runs when the active hitbox first touches something: the on-first-hit buffs fire and the
        /// hit (or slash) effect plays once, at the touched object, here and on the other peers.
        /// </summary>
        public void OnFirstHitedActionInvoked()
        {
            BuffComponent buffComp = buffComponent;
            if (buffComp != null)
            {
                // The on-first-hit buffs fire on every first touch, before the effect is chosen.
                buffComp.buffArray.ApplyBuffs(BuffElement.PARAMETER_BOOL_FIRST_HIT_ACTION, buffComp, this);
            }
            WeaponHitbox hitbox = WeaponHitBox;
            GameObject target = hitbox.GetClosestGameobject();
            // When an effect was already shown for this hitbox show, or nothing was touched, only
            // the slash sound plays.
            if (hitbox.FXshowed || target == null)
            {
                ShowFirstHittedNoHitFx();
                return;
            }
            // Marked before playing, so later touches during the same show take the sound-only
            // path.
            hitbox.FXshowed = true;
            Vector3 targetPosition = target.transform.position;
            // The hit point is the hitbox collider's closest point to the target, or the hitbox
            // position when there is no collider.
            Vector3 hitPosition = hitbox.HitBox != null ? hitbox.HitBox.ClosestPoint(targetPosition) : hitbox.transform.position;
            Vector3 direction = targetPosition - hitPosition;
            direction.y = 0f;
            Quaternion rotation = direction == Vector3.zero ? Quaternion.identity : Quaternion.LookRotation(direction.normalized, Vector3.up);
            GameCharacter targetCharacter = target.GetComponent<GameCharacter>();
            if (targetCharacter != null)
            {
                // On a character, the effect sits halfway up its collider instead of at the hitbox
                // height.
                hitPosition.y = targetPosition.y + targetCharacter.CharacterColliderHeight * 0.5f;
            }
            // A hit effect wins over a slash effect; with neither, only the sound plays. Each path
            // also plays the slash sound.
            int hitFx = hitbox.HitFX(null);
            if (hitFx > 0)
            {
                ShowFirstHittedHitFx(hitFx, hitPosition, rotation, Vector3.one);
                return;
            }
            int slashFx = hitbox.SlashFX();
            if (slashFx > 0)
            {
                ShowFirstHittedSlashFx(slashFx, hitPosition, rotation, Vector3.one);
                return;
            }
            ShowFirstHittedNoHitFx();
        }

        public void ShowFirstHittedHitFx(int HitFXid, Vector3 FxPosition, Quaternion FxRotation, Vector3 FxScale)
        {
            // Plays here first, then passes the same values to the network character when there is
            // one; the slash and no-hit variants follow the same pattern.
            SynchronizeShowFirstHittedHitFx(HitFXid, FxPosition, FxRotation, FxScale);
            if (IsNetworkGameCharacter())
            {
                networkGameCharacter.ShowFirstHittedHitFx(HitFXid, FxPosition, FxRotation, FxScale);
            }
        }

        public void ShowFirstHittedSlashFx(int SlashFXid, Vector3 FxPosition, Quaternion FxRotation, Vector3 FxScale)
        {
            SynchronizeShowFirstHittedSlashFx(SlashFXid, FxPosition, FxRotation, FxScale);
            if (IsNetworkGameCharacter())
            {
                networkGameCharacter.ShowFirstHittedSlashFx(SlashFXid, FxPosition, FxRotation, FxScale);
            }
        }

        public void ShowFirstHittedNoHitFx()
        {
            SynchronizeShowFirstHittedNoHitFx();
            if (IsNetworkGameCharacter())
            {
                networkGameCharacter.ShowFirstHittedNoHitFx();
            }
        }

        public void SynchronizeShowFirstHittedHitFx(int HitFXid, Vector3 FxPosition, Quaternion FxRotation, Vector3 FxScale)
        {
            PlayAttackFx(HitFXid, FxPosition, FxRotation, FxScale);
            // The hit effect is always paired with the weapon's slash sound.
            SynchronizeShowFirstHittedNoHitFx();
        }

        public void SynchronizeShowFirstHittedSlashFx(int SlashFXid, Vector3 FxPosition, Quaternion FxRotation, Vector3 FxScale)
        {
            PlayAttackFx(SlashFXid, FxPosition, FxRotation, FxScale);
            SynchronizeShowFirstHittedNoHitFx();
        }

        /// <summary>
        /// Only the slash sound of the weapon.
        /// </summary>
        public void SynchronizeShowFirstHittedNoHitFx()
        {
            // Only a positive sound id plays, attached to the weapon's transform.
            int soundId = WeaponHitBox.SlashSFX();
            if (soundId > 0)
            {
                SFXManager.PlaySfx(SFXManager.SfxType.Slash, soundId, WeaponHitBox.transform, 0f);
            }
        }
        #endregion

        #region Attack hits
        /// <summary>
        /// Drives the hits and projectiles of the running attack by the time since it started:
        /// each hit's hitbox is shown at HitTime for HitActiveTime, with the parry window indicator
        /// around it, and each projectile spawns at its Time.
        /// </summary>
        public void FixedUpdateFightState(float time)
        {
            // With no config, no active attack, or an id past the attack list, the step does
            // nothing.
            if (AttacksKonfig == null || ActiveAttackId < 0 || ActiveAttackId >= AttacksKonfig.Attacks.Length)
            {
                return;
            }
            AttacksConfig.Attack attack = AttacksKonfig.Attacks[ActiveAttackId];
            // ActiveAttackTimer counts down from attack.Length, so this is the time since the
            // attack began.
            float elapsed = attack.Length - ActiveAttackTimer;
            // Hits are handled in order, and several can finish in one step if time jumped.
            // Example: with HitTime 0.2 and HitActiveTime 0.1, nothing happens at 0.15; at 0.22
            // the hitbox shows and the HitTime field becomes 0.3; at 0.31 the hitbox is cleaned
            // and the next hit is checked at once.
            while (ActiveHitId < attack.Hits.Length)
            {
                AttacksConfig.Hit hit = attack.Hits[ActiveHitId];
                UpdateParryWindow(hit, elapsed);
                if (elapsed < hit.HitTime)
                {
                    break;
                }
                // ActiveHitForceId marks the hits already shown, so each hit is shown exactly
                // once.
                if (ActiveHitForceId <= ActiveHitId)
                {
                    ActiveHitForceId = ActiveHitId + 1;
                    HitTime = hit.HitTime + hit.HitActiveTime;
                    ShowActiveHit(hit);
                }
                if (elapsed < HitTime)
                {
                    break;
                }
                WeaponHitBox.Clean();
                ParryWindowInactive();
                SetActiveHitId(ActiveHitId + 1);
            }
            // Projectiles must be sorted by Time, since the loop stops at the first one not yet
            // due; all due ones spawn in the same step.
            while (ActiveProjectileId < attack.Projectiles.Length && elapsed >= attack.Projectiles[ActiveProjectileId].Time)
            {
                SpawnProjectile(attack.Projectiles[ActiveProjectileId], ActiveAttackId);
                SetActiveProjectileId(ActiveProjectileId + 1);
            }
        }

        private void ShowActiveHit(AttacksConfig.Hit hit)
        {
            // A hitbox still enabled from the previous hit continues through ShowIgnored rather
            // than Show.
            bool continued = WeaponHitBox.HitBox != null && WeaponHitBox.HitBox.enabled;
            // When the config cannot load this hit into the hitbox, nothing else is set for it.
            if (!AttacksKonfig.LoadHitbox(ActiveAttackId, ActiveHitId, WeaponHitBox, ActiveAttackAngle))
            {
                return;
            }
            WeaponHitBox.Owner = this;
            WeaponHitBox.PositiveDir = IsFacingRight();
            if (continued)
            {
                WeaponHitBox.ShowIgnored(GetGameTime(), hit, OnFirstHitedActionInvoked);
            }
            else
            {
                WeaponHitBox.Show(GetGameTime(), hit, OnFirstHitedActionInvoked);
            }
            // IgnoreTakeHit and the body collider follow each hit's settings, so they change hit
            // by hit.
            IgnoreTakeHit = hit.IgnoreTakeHit;
            if (hit.IgnoreBodyCollider)
            {
                HideCharacterCollider();
            }
            else
            {
                ResetCharacterCollider();
            }
        }

        private void UpdateParryWindow(AttacksConfig.Hit hit, float elapsed)
        {
            // An open window only waits for its close time, measured from HitTime.
            if (isParryWindowStarted)
            {
                if (elapsed >= hit.HitTime + hit.ParryWindow_Close)
                {
                    ParryWindowInactive();
                }
                return;
            }
            // A hit without a valid indicator pivot never opens a window.
            if (hit.ParryIndicatorId < 0 || hit.ParryIndicatorId >= AttackIndicatorPivots.Length)
            {
                return;
            }
            // Offsets are relative to HitTime, and this runs before the hit is due, so a negative
            // open offset shows the indicator early. Example: with HitTime 0.5, an open offset of
            // -0.2 and a close offset of 0.1, the window is open from 0.3 to 0.6.
            if (elapsed >= hit.HitTime + hit.ParryWindow_Open && elapsed < hit.HitTime + hit.ParryWindow_Close)
            {
                isParryWindowStarted = true;
                parryIndicatorId = FXManager.PlayParryIndicator(AttackIndicatorPivots[hit.ParryIndicatorId]);
            }
        }

        public void ParryWindowInactive()
        {
            // With no open window this does nothing, so hit cleanup and resets can call it at any
            // time.
            if (!isParryWindowStarted)
            {
                return;
            }
            isParryWindowStarted = false;
            if (parryIndicatorId >= 0)
            {
                FXManager.BreakParryIndicator(parryIndicatorId);
            }
            parryIndicatorId = -1;
        }

        public bool BeginBuferedAttack(int _attackId, float _attackAngle, bool IgnoreStaggers)
        {
            return BeginBuferedAttack(_attackId, _attackAngle, IgnoreStaggers, false);
        }
        #endregion

        /// <summary>
        /// Attack UnicalIds of the neck-spin attacks of the deck hand's attack config.
        /// </summary>
        public enum ActionKeys
        {
            ACTION_NECK_SPIN_HIT_FRONT = 40,
            ACTION_NECK_SPIN_HIT_ALT = 41,
            ACTION_PARRIED_NECK_SPIN_HIT = 42,
            ACTION_FIRE_NECK_SPIN_HIT_FRONT = 43,
            ACTION_FIRE_NECK_SPIN_HIT_ALT = 44,
            ACTION_PARRIED_FIRE_NECK_SPIN_HIT = 45,
            ACTION_PARRIED_FIRE_NECK_SPIN_NO_HIT = 46,
            ACTION_DRY_NECK_SPIN_HIT_FRONT = 47,
            ACTION_DRY_NECK_SPIN_HIT_ALT = 48,
            ACTION_PARRIED_DRY_NECK_SPIN_HIT = 49,
        }

        /// <summary>
        /// Samples a position at a fixed time step and gives the velocity over the samples held;
        /// positions between frames are interpolated.
        /// </summary>
        public class FixedMediumArray
        {
            private readonly Vector3[] samples;
            private readonly float fixedTime;
            private int count;
            private int next;
            private float sinceSample;
            private Vector3 last;

            public FixedMediumArray(int size, float fixedTime)
            {
                // At least two samples, the minimum GetVelocity needs.
                samples = new Vector3[Mathf.Max(2, size)];
                this.fixedTime = fixedTime;
            }

            public void AddFixed(Vector3 position, float time)
            {
                // The first position is stored as is and becomes the start point for
                // interpolation.
                if (count == 0)
                {
                    Push(position);
                    last = position;
                    return;
                }
                // at is the time within this step when the next sample is due; sinceSample carries
                // the leftover of the previous step. Example with fixedTime 0.1 from a fresh
                // sample: a 0.25 step pushes samples at 0.1 and 0.2 (lerp 0.4 and 0.8) and keeps
                // 0.05, and a following 0.1 step samples at 0.05 (lerp 0.5).
                float at = fixedTime - sinceSample;
                while (at <= time)
                {
                    // A zero step takes the new position itself, avoiding a division by zero.
                    Push(Vector3.Lerp(last, position, time > 0f ? at / time : 1f));
                    at += fixedTime;
                }
                sinceSample = time - (at - fixedTime);
                last = position;
            }

            public Vector3 GetVelocity()
            {
                // Fewer than two samples give no velocity.
                if (count < 2)
                {
                    return Vector3.zero;
                }
                // next is the slot for the next write, so next - 1 holds the newest sample and
                // next - count the oldest, wrapped around the ring.
                Vector3 newest = samples[(next - 1 + samples.Length) % samples.Length];
                Vector3 oldest = samples[(next - count + samples.Length) % samples.Length];
                // Example: three samples at x 0, 1 and 2 with fixedTime 0.1 give (2 - 0) / 0.2 =
                // 10 along x.
                return (newest - oldest) / ((count - 1) * fixedTime);
            }

            private void Push(Vector3 position)
            {
                samples[next] = position;
                next = (next + 1) % samples.Length;
                // count stops growing at the array length; after that, each write overwrites the
                // oldest sample.
                count = Mathf.Min(count + 1, samples.Length);
            }
        }

        /// <summary>
        /// One parry finisher or heavy attack: its timing and the start and end animations.
        /// </summary>
        [Serializable]
        public class ParryFinisherConfig
        {
            public int id;
            public float time;
            public float staggerAttack;
            public float toStartCrossfade;
            public float toEndCrossfade;
            public float inputBufferTime;
            public string startAnimation = "";
            public string endAnimation = "";
            [NonSerialized] public int startAnimationHash;
            [NonSerialized] public int endAnimationHash;

            public void Init()
            {
                // The hashes are not serialized, so Init has to run after loading and before they
                // are used.
                startAnimationHash = GetAnimatorAnimationNameHash(startAnimation);
                endAnimationHash = GetAnimatorAnimationNameHash(endAnimation);
            }
        }

        public partial struct RecordHit
        {
            public float hitDirection;
            public int bloodId;
            public int bloodGroup;
            public Vector3 bloodPosition;
            public Quaternion bloodRotation;
            public bool bloodIsForward;
            public byte hitState;
            public float stopframe;
            public float stopframeKnockdown;
            public float stopframeWait;
            public float stopframeWaitKnockdown;
            public bool stopframeIgnorePhysics;
            public float Force;
            public float ForceUp;
            public float ForceMax;
            public bool ForcePositive;
            public bool KnockdownPositiveDir;
            public bool KnockdownLaunch;
            public bool KnockdownTwirl;
            public float Stagger_Move;
            public Vector3 position;
            public int HitSFXid_hit;
            public float KnockdownStayTime;
            public bool startFsmStagger;
        }
    }
}
