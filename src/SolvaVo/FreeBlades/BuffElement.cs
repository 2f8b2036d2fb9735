/*
 * Holds one buff as an integer type id plus loosely typed parameter arrays, and hands all
 * behaviour to a shared handler object picked by that id. A static table maps each id to a BuffRun
 * instance. At type initialization that table is flattened into an array indexed by id, together
 * with per-id records of which float, bool, int and apply parameter each handler reports. Each
 * instance method looks up buffDictionary[type] and passes itself along, so type must be set, and
 * the arrays sized by the handler (for example through SetRuntimeDefaults), before update, modify
 * or network calls. SerializeArrays and DeserializeArrays move the arrays in one fixed order using
 * per-handler lengths, while Reset and Copy refill an element from another source.
 */
using System;
using System.Collections.Generic;
using Mirror;
using UnityEngine;


namespace SolvaVo.FreeBlades
{
    /// <summary>
    /// Pure data: the element stores values, and the static handler looked up by type decides what
    /// those values mean and how many slots of each array are used.
    /// </summary>
    [Serializable]
    public class BuffElement
    {
        /// <summary>
        /// Index into buffDictionary and the four parameter-type arrays; it must lie in 0..(table
        /// count - 1) or every forwarding call throws IndexOutOfRangeException. A new element
        /// starts at 0, which maps to Buff_Invalid.
        /// </summary>
        [SerializeField] public int type;
        /// <summary>
        /// The parameter arrays b, i, f, s, c, v and g must be at least as long as the handler's
        /// matching *ArrayLength for (de)serialization to succeed.
        /// </summary>
        [SerializeField] public bool[] b;
        [SerializeField] public int[] i;
        [SerializeField] public float[] f;
        [SerializeField] public string[] s;
        [SerializeField] public Color[] c;
        [SerializeField] public Vector3[] v;
        [SerializeField] public GameObject[] g;
        [SerializeField] public UnityEngine.Object[] o;

        /// <summary>
        /// Filled once by InitializeBuffDictionary, so that a lookup by type id is plain array
        /// indexing; slot n holds the handler registered under key n.
        /// </summary>
        private static BuffRun[] buffDictionary;
        /// <summary>
        /// Per type id, the float parameter id the handler reports through FloatParameterType().
        /// The batch ModifyFloatParameter uses it to skip handlers that cannot affect a given
        /// parameter. These arrays are public and writable, so any change here alters that
        /// filtering.
        /// </summary>
        public static int[] floatParameterType;
        public static int[] boolParameterType;
        public static int[] intParameterType;
        public static int[] applyParameterType;

        /// <summary>
        /// Sentinel values kept beside the parameter ids; nothing in this class compares against
        /// them.
        /// </summary>
        public const float DURATION_INFINITY = 0.0f;
        public const int USE_NUMBER_INFINITY = -100;

        /// <summary>
        /// A handler reporting 0 for a kind is treated like any other id: in the batch float path
        /// it only matches requested slots that are themselves 0.
        /// </summary>
        public const int PARAMETER_FLOAT_NONE = 0;
        public const int PARAMETER_BOOL_NONE = 0;
        public const int PARAMETER_INT_NONE = 0;
        public const int PARAMETER_APPLY_NONE = 0;

        /// <summary>
        /// A handler reporting -1 for floats is passed every requested slot in the batch
        /// ModifyFloatParameter, whatever parameter id that slot holds.
        /// </summary>
        public const int PARAMETER_FLOAT_UNKNOWN = -1;
        public const int PARAMETER_BOOL_UNKNOWN = -1;
        public const int PARAMETER_INT_UNKNOWN = -1;
        public const int PARAMETER_APPLY_UNKNOWN = -1;

        /// <summary>
        /// Parameter ids passed as parameterType to the Modify* and ApplyBuffs calls. Many of them
        /// also serve as keys in the handler table below, where only their integer value counts.
        /// </summary>
        public const int PARAMETER_BOOL_IGNORE_ATTACK_SNAP = 10;
        public const int PARAMETER_BOOL_IGNORE_ATTACK_MOVE = 11;
        public const int PARAMETER_BOOL_IGNORE_VELOCITY_RESET = 12;
        public const int PARAMETER_BOOL_IGNORE_HITBOX_RESET = 13;
        public const int PARAMETER_BOOL_IGNORE_GRAVITY = 14;
        public const int PARAMETER_BOOL_IGNORE_ATTACK_STAGGER = 15;
        public const int PARAMETER_BOOL_IGNORE_ATTACK_PUSH = 16;
        public const int PARAMETER_BOOL_IGNORE_ATTACK_STOPFRAME = 17;
        public const int PARAMETER_FLOAT_CUT_DAMAGE_BONUS = 18;
        public const int PARAMETER_FLOAT_CUT_DAMAGE_RESISTANCE = 19;
        public const int PARAMETER_FLOAT_KNOCKDOWN_BONUS = 20;
        public const int PARAMETER_FLOAT_KNOCKDOWN_RESISTANCE = 21;
        public const int PARAMETER_FLOAT_RAGE_SOURCE = 22;
        public const int PARAMETER_FLOAT_POISON_SOURCE = 23;
        public const int PARAMETER_BOOL_IGNORE_GUARD = 24;
        public const int PARAMETER_BOOL_IGNORE_ATTACK_MOVE_UP = 25;
        public const int PARAMETER_FLOAT_ENERGY_DAMAGE_BONUS = 26;
        public const int PARAMETER_FLOAT_ENERGY_DAMAGE_RESISTANCE = 27;
        public const int PARAMETER_BOOL_IGNORE_ATTACK_MOVE_BACK = 28;
        public const int PARAMETER_BOOL_SPHERICAL_ATTACK = 29;
        public const int PARAMETER_BOOL_CUT_DAMAGE = 30;
        public const int PARAMETER_BOOL_ENERGY_DAMAGE = 31;
        public const int PARAMETER_FLOAT_POISON_DAMAGE_BONUS = 32;
        public const int PARAMETER_FLOAT_POISON_DAMAGE_RESISTANCE = 33;
        public const int PARAMETER_BOOL_POISON_DAMAGE = 34;
        public const int PARAMETER_FLOAT_FIRE_DAMAGE_BONUS = 35;
        public const int PARAMETER_FLOAT_FIRE_DAMAGE_RESISTANCE = 36;
        public const int PARAMETER_BOOL_FIRE_DAMAGE = 37;
        public const int PARAMETER_FLOAT_ICE_DAMAGE_BONUS = 38;
        public const int PARAMETER_FLOAT_ICE_DAMAGE_RESISTANCE = 39;
        public const int PARAMETER_BOOL_ICE_DAMAGE = 40;
        public const int PARAMETER_FLOAT_STONE_DAMAGE_BONUS = 41;
        public const int PARAMETER_FLOAT_STONE_DAMAGE_RESISTANCE = 42;
        public const int PARAMETER_BOOL_STONE_DAMAGE = 43;
        public const int PARAMETER_FLOAT_WIND_DAMAGE_BONUS = 44;
        public const int PARAMETER_FLOAT_WIND_DAMAGE_RESISTANCE = 45;
        public const int PARAMETER_BOOL_WIND_DAMAGE = 46;
        public const int PARAMETER_FLOAT_WATER_DAMAGE_BONUS = 47;
        public const int PARAMETER_FLOAT_WATER_DAMAGE_RESISTANCE = 48;
        public const int PARAMETER_BOOL_WATER_DAMAGE = 49;
        public const int PARAMETER_BOOL_ATTACK_IS_FINISHER = 50;
        public const int PARAMETER_BOOL_PROVOCATION = 51;
        public const int PARAMETER_BOOL_IGNORE_HIT_ANIMATION = 52;
        public const int PARAMETER_BOOL_IGNORE_INTERRUPT_ON_HIT = 53;
        public const int PARAMETER_BOOL_ATTACK_IS_KICK = 54;
        public const int PARAMETER_BOOL_IS_IMMOVABLE = 55;
        public const int PARAMETER_BOOL_IS_ALWAYS_ATTACKING = 56;
        public const int PARAMETER_FLOAT_EVADE_STAGGER_MULTIPLIER = 57;
        public const int PARAMETER_FLOAT_MOVE_SPEED_MULTIPLIER = 58;
        public const int PARAMETER_FLOAT_ATTACK_SPEED_MULTIPLIER = 59;
        public const int PARAMETER_BOOL_IS_ROTATION_OVERRIDE = 60;
        public const int PARAMETER_BOOL_START_ATTACK_BUFFS = 61;
        public const int PARAMETER_BOOL_START_EVADE_BUFFS = 62;
        public const int PARAMETER_BOOL_IGNORE_FSM_STAGGER = 63;
        public const int PARAMETER_BOOL_ATTACK_IS_SPIN = 64;
        public const int PARAMETER_BOOL_IGNORE_COLLISION_ATTACK_MOVE = 65;
        public const int PARAMETER_BOOL_DISABLE_IGNORE_FSM_STAGGER = 66;
        public const int PARAMETER_BOOL_DISABLE_IGNORE_INTERRUPT_ON_HIT = 67;
        public const int PARAMETER_BOOL_DISABLE_IGNORE_ATTACK_STOPFRAME = 68;
        public const int PARAMETER_BOOL_DISABLE_IGNORE_ATTACK_PUSH = 69;
        public const int PARAMETER_BOOL_DISABLE_IGNORE_ATTACK_STAGGER = 70;
        public const int PARAMETER_FLOAT_CUT_DAMAGE_DOT = 71;
        public const int PARAMETER_FLOAT_ENERGY_DAMAGE_DOT = 72;
        public const int PARAMETER_FLOAT_POISON_DAMAGE_DOT = 73;
        public const int PARAMETER_FLOAT_FIRE_DAMAGE_DOT = 74;
        public const int PARAMETER_FLOAT_ICE_DAMAGE_DOT = 75;
        public const int PARAMETER_FLOAT_STONE_DAMAGE_DOT = 76;
        public const int PARAMETER_FLOAT_WIND_DAMAGE_DOT = 77;
        public const int PARAMETER_FLOAT_WATER_DAMAGE_DOT = 78;
        public const int PARAMETER_BOOL_IGNORE_PARRY_STANDARD_STAGGER = 79;
        public const int PARAMETER_BOOL_IGNORE_PARRY_FINISHER_STAGGER = 80;
        public const int PARAMETER_BOOL_IGNORE_PRIORITY = 81;
        public const int PARAMETER_FLOAT_CUT_HEAVY_DAMAGE_BONUS = 82;
        public const int PARAMETER_FLOAT_CUT_HEAVY_DAMAGE_RESISTANCE = 83;
        public const int PARAMETER_BOOL_CUT_HEAVY_DAMAGE = 84;
        public const int PARAMETER_FLOAT_CUT_HEAVY_DAMAGE_DOT = 85;
        public const int PARAMETER_BOOL_FIRST_HIT_ACTION = 86;
        public const int PARAMETER_BOOL_DISABLE_KNOCKDOWN_RESISTANCE = 87;
        public const int PARAMETER_BOOL_IGNORE_ATTACK_SNAP_ANIMATION = 88;
        public const int PARAMETER_BOOL_KILLED_WITH_STANDARD_ATTACK_ACTION = 89;
        public const int PARAMETER_BOOL_KILLED_WITH_FINISHER_ATTACK_ACTION = 90;
        public const int PARAMETER_BOOL_KILLED_WITH_PROJECTILE_ATTACK_ACTION = 91;
        public const int PARAMETER_BOOL_KILLED_WITH_DOT_DAMAGE_ACTION = 92;
        public const int PARAMETER_BOOL_GET_COLLECTABLE_ACTION = 93;
        public const int PARAMETER_BOOL_KILLED_WITH_HEAVY_ATTACK_ACTION = 94;
        public const int PARAMETER_BOOL_APPLY_DAMAGE_PUSH = 95;
        public const int PARAMETER_FLOAT_ATTACK_HIT_STOPFRAME_MULTIPLIER = 96;
        public const int PARAMETER_FLOAT_ATTACK_HIT_STOPFRAME_TIME_MULTIPLIER = 97;
        public const int PARAMETER_BOOL_INTERRUPT_ATTACK_WITH_GUARD = 98;
        public const int PARAMETER_BOOL_FORCE_PARRY_STATE_ON_HIT = 99;
        public const int PARAMETER_FLOAT_ATTACK_PUSH_MULTIPLIER = 100;
        public const int PARAMETER_BOOL_INVERT_ATTACK = 101;
        public const int PARAMETER_FLOAT_ANTICIPATION_MULTIPLIER = 102;
        public const int PARAMETER_FLOAT_GUARD_DAMAGE_BONUS = 103;
        public const int PARAMETER_FLOAT_GUARD_DAMAGE_RESISTANCE = 104;
        public const int PARAMETER_BOOL_STOP_ATTACK_BUFFS = 105;
        public const int PARAMETER_BOOL_STOP_EVADE_BUFFS = 106;
        public const int PARAMETER_BOOL_IGNORE_ATTACK_SPEED_MULTIPLIER = 107;
        public const int PARAMETER_FLOAT_SCORE_PER_HEALTH_MULTIPLIER = 108;

        /// <summary>
        /// Each key must be unique, because a collection initializer calls Add, which throws on a
        /// duplicate key during type initialization. The keys must also form the run 0..Count-1,
        /// because InitializeBuffDictionary uses the key directly as an index into arrays of length
        /// Count. Here that run is 0..176, Count 177. Where a PARAMETER_ constant appears as a key
        /// it stands only for its number: the handler stored there is the instance written beside
        /// it, not something the constant's name implies. To add a handler, use the next free
        /// integer, for example 177.
        /// </summary>
        private static Dictionary<int, BuffRun> buffDictionaryStatic = new Dictionary<int, BuffRun>()
        {
            {0, new Buff_Invalid()},

            {1, new Buff_CutDamageBonus()},
            {2, new Buff_CutDamageResistance()},
            {8, new Buff_IgnoreAttackStagger()},
            {9, new Buff_IgnoreAttackPush()},
            {PARAMETER_BOOL_IGNORE_ATTACK_SNAP, new Buff_IgnoreAttackStopframe()},
            {PARAMETER_BOOL_IGNORE_ATTACK_MOVE, new Buff_KnockdownBonus()},
            {PARAMETER_BOOL_IGNORE_VELOCITY_RESET, new Buff_KnockdownResistance()},

            {3, new BuffAttack_IgnoreSnap()},
            {4, new BuffAttack_IgnoreAttackMove()},
            {5, new BuffAttack_IgnoreVelocityReset()},
            {6, new BuffAttack_IgnoreHitboxReset()},
            {7, new BuffAttack_IgnoreGravity()},
            {PARAMETER_BOOL_IGNORE_HITBOX_RESET, new Buff_RageSource()},
            {PARAMETER_BOOL_IGNORE_GRAVITY, new Buff_PoisonSource()},
            {PARAMETER_BOOL_IGNORE_ATTACK_STAGGER, new Buff_KinEaterNormalState()},
            {PARAMETER_BOOL_IGNORE_ATTACK_PUSH, new Buff_KinEaterBlindedState()},
            {PARAMETER_BOOL_IGNORE_ATTACK_STOPFRAME, new Buff_KinEaterRageState()},
            {PARAMETER_FLOAT_CUT_DAMAGE_BONUS, new Buff_KinEaterPoisonedState()},
            {PARAMETER_FLOAT_CUT_DAMAGE_RESISTANCE, new Buff_KinEaterDyingState()},

            {PARAMETER_FLOAT_KNOCKDOWN_BONUS, new BuffAttackHit_IgnoreGuard()},
            {PARAMETER_FLOAT_KNOCKDOWN_RESISTANCE, new BuffAttack_IgnoreAttackMoveUp()},
            {PARAMETER_FLOAT_RAGE_SOURCE, new Buff_EnergyDamageBonus()},
            {PARAMETER_FLOAT_POISON_SOURCE, new Buff_EnergyDamageResistance()},
            {PARAMETER_BOOL_IGNORE_GUARD, new Buff_OnlyCutDamage()},
            {PARAMETER_BOOL_IGNORE_ATTACK_MOVE_UP, new Buff_OnlyEnergyDamage()},
            {PARAMETER_FLOAT_ENERGY_DAMAGE_BONUS, new BuffAttack_IgnoreAttackMoveBack()},
            {PARAMETER_FLOAT_ENERGY_DAMAGE_RESISTANCE, new BuffAttackHit_SphericalAttack()},
            {PARAMETER_BOOL_IGNORE_ATTACK_MOVE_BACK, new BuffAttackHit_EnergyDamage()},

            {PARAMETER_BOOL_SPHERICAL_ATTACK, new Buff_EnergyDamage()},
            {PARAMETER_BOOL_CUT_DAMAGE, new Buff_PoisonDamage()},
            {PARAMETER_BOOL_ENERGY_DAMAGE, new Buff_PoisonDamageBonus()},
            {PARAMETER_FLOAT_POISON_DAMAGE_BONUS, new Buff_PoisonDamageResistance()},
            {PARAMETER_FLOAT_POISON_DAMAGE_RESISTANCE, new BuffAttackHit_PoisonDamage()},
            {PARAMETER_BOOL_POISON_DAMAGE, new Buff_FireDamage()},

            {PARAMETER_FLOAT_FIRE_DAMAGE_BONUS, new Buff_FireDamageBonus()},
            {PARAMETER_FLOAT_FIRE_DAMAGE_RESISTANCE, new Buff_FireDamageResistance()},
            {PARAMETER_BOOL_FIRE_DAMAGE, new BuffAttackHit_FireDamage()},
            {PARAMETER_FLOAT_ICE_DAMAGE_BONUS, new Buff_IceDamage()},
            {PARAMETER_FLOAT_ICE_DAMAGE_RESISTANCE, new Buff_IceDamageBonus()},
            {PARAMETER_BOOL_ICE_DAMAGE, new Buff_IceDamageResistance()},

            {PARAMETER_FLOAT_STONE_DAMAGE_BONUS, new BuffAttackHit_IceDamage()},
            {PARAMETER_FLOAT_STONE_DAMAGE_RESISTANCE, new Buff_StoneDamage()},
            {PARAMETER_BOOL_STONE_DAMAGE, new Buff_StoneDamageBonus()},
            {PARAMETER_FLOAT_WIND_DAMAGE_BONUS, new Buff_StoneDamageResistance()},
            {PARAMETER_FLOAT_WIND_DAMAGE_RESISTANCE, new BuffAttackHit_StoneDamage()},
            {PARAMETER_BOOL_WIND_DAMAGE, new Buff_WindDamage()},

            {PARAMETER_FLOAT_WATER_DAMAGE_BONUS, new Buff_WindDamageBonus()},
            {PARAMETER_FLOAT_WATER_DAMAGE_RESISTANCE, new Buff_WindDamageResistance()},
            {PARAMETER_BOOL_WATER_DAMAGE, new BuffAttackHit_WindDamage()},
            {PARAMETER_BOOL_ATTACK_IS_FINISHER, new Buff_WaterDamage()},
            {PARAMETER_BOOL_PROVOCATION, new Buff_WaterDamageBonus()},
            {PARAMETER_BOOL_IGNORE_HIT_ANIMATION, new Buff_WaterDamageResistance()},

            {PARAMETER_BOOL_IGNORE_INTERRUPT_ON_HIT, new BuffAttackHit_WaterDamage()},
            {PARAMETER_BOOL_ATTACK_IS_KICK, new BuffAttack_IsFinisher()},
            {PARAMETER_BOOL_IS_IMMOVABLE, new BuffAttackHit_EnergyUniqueHitDamage()},
            {PARAMETER_BOOL_IS_ALWAYS_ATTACKING, new Buff_EnergyUniqueHitDamageResistance()},
            {PARAMETER_FLOAT_EVADE_STAGGER_MULTIPLIER, new Buff_Provocation()},
            {PARAMETER_FLOAT_MOVE_SPEED_MULTIPLIER, new BuffAttackHit_IgnoreAttackStagger()},

            {PARAMETER_FLOAT_ATTACK_SPEED_MULTIPLIER, new BuffAttackHit_IgnoreAttackPush()},
            {PARAMETER_BOOL_IS_ROTATION_OVERRIDE, new BuffAttackHit_IgnoreAttackStopframe()},
            {PARAMETER_BOOL_START_ATTACK_BUFFS, new BuffAttackHit_KnockdownResistance()},
            {PARAMETER_BOOL_START_EVADE_BUFFS, new Buff_IgnoreHitAnimation()},
            {PARAMETER_BOOL_IGNORE_FSM_STAGGER, new BuffAttackHit_IgnoreHitAnimation()},
            {PARAMETER_BOOL_ATTACK_IS_SPIN, new Buff_IgnoreInterruptOnHit()},

            {PARAMETER_BOOL_IGNORE_COLLISION_ATTACK_MOVE, new BuffAttackHit_IgnoreInterruptOnHit()},
            {PARAMETER_BOOL_DISABLE_IGNORE_FSM_STAGGER, new BuffAttack_IsKick()},
            {PARAMETER_BOOL_DISABLE_IGNORE_INTERRUPT_ON_HIT, new Buff_Immovable()},
            {PARAMETER_BOOL_DISABLE_IGNORE_ATTACK_STOPFRAME, new Buff_AlwaysAttacking()},
            {PARAMETER_BOOL_DISABLE_IGNORE_ATTACK_PUSH, new Buff_FinisherHpGiver()},
            {PARAMETER_BOOL_DISABLE_IGNORE_ATTACK_STAGGER, new Buff_FinisherHpReceiver()},

            {PARAMETER_FLOAT_CUT_DAMAGE_DOT, new Buff_FinisherElectrifiedWeaponGiver()},
            {PARAMETER_FLOAT_ENERGY_DAMAGE_DOT, new Buff_FinisherElectrifiedWeapon()},
            {PARAMETER_FLOAT_POISON_DAMAGE_DOT, new Buff_FinisherFortifyGiver()},
            {PARAMETER_FLOAT_FIRE_DAMAGE_DOT, new Buff_FinisherFortify()},
            {PARAMETER_FLOAT_ICE_DAMAGE_DOT, new Buff_FinisherHasteGiver()},
            {PARAMETER_FLOAT_STONE_DAMAGE_DOT, new Buff_FinisherHaste()},

            {PARAMETER_FLOAT_WIND_DAMAGE_DOT, new Buff_FinisherOverchargeGiver()},
            {PARAMETER_FLOAT_WATER_DAMAGE_DOT, new Buff_FinisherOvercharge()},
            {PARAMETER_BOOL_IGNORE_PARRY_STANDARD_STAGGER, new BuffAttackHit_CutUniqueHitDamage()},
            {PARAMETER_BOOL_IGNORE_PARRY_FINISHER_STAGGER, new Buff_CutUniqueHitDamageResistance()},
            {PARAMETER_BOOL_IGNORE_PRIORITY, new Buff_ForceRotate()},
            {PARAMETER_FLOAT_CUT_HEAVY_DAMAGE_BONUS, new BuffAttack_ForceRotate()},

            {PARAMETER_FLOAT_CUT_HEAVY_DAMAGE_RESISTANCE, new Buff_SpawnAttackProjectile()},
            {PARAMETER_BOOL_CUT_HEAVY_DAMAGE, new BuffEvade_SpawnAttackProjectile()},
            {PARAMETER_FLOAT_CUT_HEAVY_DAMAGE_DOT, new Buff_IgnoreFsmStagger()},
            {PARAMETER_BOOL_FIRST_HIT_ACTION, new Buff_FinisherEvadeGrenadeGiver()},
            {PARAMETER_BOOL_DISABLE_KNOCKDOWN_RESISTANCE, new Buff_FinisherEvadeGrenade()},
            {PARAMETER_BOOL_IGNORE_ATTACK_SNAP_ANIMATION, new Buff_SpawnAttackProjectileFromConfig()},

            {PARAMETER_BOOL_KILLED_WITH_STANDARD_ATTACK_ACTION, new BuffAttack_IsSpin()},
            {PARAMETER_BOOL_KILLED_WITH_FINISHER_ATTACK_ACTION, new BuffAttack_Type()},
            {PARAMETER_BOOL_KILLED_WITH_PROJECTILE_ATTACK_ACTION, new BuffAttack_IgnoreCollisionAttackMove()},
            {PARAMETER_BOOL_KILLED_WITH_DOT_DAMAGE_ACTION, new Buff_DisableIgnoreFsmStagger()},
            {PARAMETER_BOOL_GET_COLLECTABLE_ACTION, new Buff_DisableIgnoreOnAttackType()},
            {PARAMETER_BOOL_KILLED_WITH_HEAVY_ATTACK_ACTION, new BuffAttackHit_Type()},

            {PARAMETER_BOOL_APPLY_DAMAGE_PUSH, new Buff_DisableIgnoreOnDamageType()},
            {PARAMETER_FLOAT_ATTACK_HIT_STOPFRAME_MULTIPLIER, new Buff_DisableIgnoreInterruptOnHit()},
            {PARAMETER_FLOAT_ATTACK_HIT_STOPFRAME_TIME_MULTIPLIER, new Buff_DisableIgnoreAttackStopframe()},
            {PARAMETER_BOOL_INTERRUPT_ATTACK_WITH_GUARD, new Buff_DisableIgnoreAttackPush()},
            {PARAMETER_BOOL_FORCE_PARRY_STATE_ON_HIT, new Buff_DisableIgnoreAttackStagger()},
            {PARAMETER_FLOAT_ATTACK_PUSH_MULTIPLIER, new BuffAttackHit_EnergyDamageDoT()},

            {PARAMETER_BOOL_INVERT_ATTACK, new Buff_EnergyDamageDoT()},
            {PARAMETER_FLOAT_ANTICIPATION_MULTIPLIER, new BuffAttackHit_CutDamageDoT()},
            {PARAMETER_FLOAT_GUARD_DAMAGE_BONUS, new Buff_CutDamageDoT()},
            {PARAMETER_FLOAT_GUARD_DAMAGE_RESISTANCE, new BuffAttackHit_FireDamageDoT()},
            {PARAMETER_BOOL_STOP_ATTACK_BUFFS, new Buff_FireDamageDoT()},
            {PARAMETER_BOOL_STOP_EVADE_BUFFS, new BuffAttackHit_IceDamageDoT()},

            {PARAMETER_BOOL_IGNORE_ATTACK_SPEED_MULTIPLIER, new Buff_IceDamageDoT()},
            {PARAMETER_FLOAT_SCORE_PER_HEALTH_MULTIPLIER, new BuffAttackHit_PoisonDamageDoT()},
            // These ones don't have any public use, so just add them sequentially in the Dictionary
            {109, new Buff_PoisonDamageDoT()},
            {110, new BuffAttackHit_StoneDamageDoT()},
            {111, new Buff_StoneDamageDoT()},
            {112, new BuffAttackHit_WaterDamageDoT()},
            {113, new Buff_WaterDamageDoT()},
            {114, new BuffAttackHit_WindDamageDoT()},
            {115, new Buff_WindDamageDoT()},
            {116, new BuffAttack_IgnoreParryStandardStagger()},
            {117, new BuffAttack_IgnoreParryFinisherStagger()},
            {118, new Buff_IgnorePriority()},
            {119, new Buff_CutHeavyDamage()},
            {120, new Buff_CutHeavyDamageBonus()},
            {121, new Buff_CutHeavyDamageResistance()},
            {122, new BuffAttackHit_CutHeavyDamage()},
            {123, new BuffAttackHit_CutHeavyDamageDoT()},
            {124, new Buff_CutHeavyDamageDoT()},
            {125, new BuffAttackHit_CutHeavyUniqueHitDamage()},
            {126, new Buff_CutHeavyUniqueHitDamageResistance()},
            {127, new Buff_AddRageOnHit()},
            {128, new BuffAttackHit_OnlyTakeDamageAndShowHit()},
            {129, new Buff_HeavyAttack()},
            {130, new BuffAttackHit_CameraShake()},
            {131, new Buff_DisableKnockdownResistance()},
            {132, new Buff_OnlyTakeDamageAndShowHit()},
            {133, new Buff_AddRagePerSecond()},
            {134, new BuffAttack_IgnoreSnapAnimation()},
            {135, new BuffAttack_CutDamageResistance()},
            {136, new BuffAttack_CutHeavyDamageResistance()},
            {137, new BuffAttack_EnergyDamageResistance()},
            {138, new Buff_CollectableElectrifiedWeaponGiver()},
            {139, new Buff_CollectableElectrifiedWeapon()},
            {140, new Buff_CollectableEvadeGrenadeGiver()},
            {141, new Buff_CollectableEvadeGrenade()},
            {142, new Buff_CollectableFortifyGiver()},
            {143, new Buff_CollectableFortify()},
            {144, new Buff_CollectableHasteGiver()},
            {145, new Buff_CollectableHaste()},
            {146, new Buff_CollectableOverchargeGiver()},
            {147, new Buff_CollectableOvercharge()},
            {148, new Buff_CollectableHpGiver()},
            {149, new Buff_CollectableHp()},
            {150, new Buff_FinisherHp()},
            {151, new Buff_AddMove()},
            {152, new BuffAttackHit_AddPushMove()},
            {153, new BuffAttackHit_AddHitInfo()},
            {154, new Buff_HitInfo()},
            {155, new BuffAttackHit_EnergyDamageForHit()},
            {156, new Buff_CutDamage()},
            {157, new BuffAttackHit_CutDamageForHit()},
            {158, new BuffAttackHit_CutHeavyDamageForHit()},
            {159, new Buff_AttackHitStopframeMultiplier()},
            {160, new BuffAttack_Tag()},
            {161, new BuffAttackHit_Tag()},
            {162, new Buff_Tag()},
            {163, new BuffAttackHit_InterruptAttackWithGuard()},
            {164, new BuffAttackHit_ForceParryStateOnHit()},
            {165, new Buff_AttackPushMultiplier()},
            {166, new Buff_KamaitachiHaste()},
            {167, new Buff_KamaitachiHp()},
            {168, new Buff_KamaitachiOvercharge()},
            {169, new BuffAttackHit_InvertAttack()},
            {170, new Buff_AllDamageResistance()},
            {171, new Buff_AllDamageBonusDifficulty()},
            {172, new Buff_AnticipationMultiplierDifficulty()},
            {173, new BuffAttack_IgnoreAttackSpeedMultiplier()},
            {174, new BuffAttackHit_FireUniqueHitDamage()},
            {175, new Buff_FireUniqueHitDamageResistance()},
            {176, new Buff_ScorePerHealthMultiplier()},
        };

        /// <summary>
        /// C# runs static field initializers, including buffDictionaryStatic above, before this
        /// body, so the table is complete when it is flattened. If flattening throws, the type
        /// fails to initialize and every later use of BuffElement throws
        /// TypeInitializationException.
        /// </summary>
        static BuffElement()
        {
            InitializeBuffDictionary();
        }

        /// <summary>
        /// Copies each handler into its array slot and asks it once for its parameter kinds,
        /// caching them so per-frame code reads arrays instead of calling the handler.
        /// </summary>
        private static void InitializeBuffDictionary()
        {
            // Sized by entry count, not by the largest key. A key of 177 or more without filling
            // the gap below it would throw IndexOutOfRangeException here.
            buffDictionary = new BuffRun[buffDictionaryStatic.Count];

            floatParameterType = new int[buffDictionaryStatic.Count];
            boolParameterType = new int[buffDictionaryStatic.Count];
            intParameterType = new int[buffDictionaryStatic.Count];
            applyParameterType = new int[buffDictionaryStatic.Count];

            foreach (KeyValuePair<int, BuffRun> entry in buffDictionaryStatic)
            {
                // The key doubles as the index; foreach order over the dictionary does not matter
                // because every write targets its own key's slot.
                buffDictionary[entry.Key] = entry.Value;

                floatParameterType[entry.Key] = entry.Value.FloatParameterType();
                boolParameterType[entry.Key] = entry.Value.BoolParameterType();
                intParameterType[entry.Key] = entry.Value.IntParameterType();
                applyParameterType[entry.Key] = entry.Value.ApplyParameterType();
            }
        }

        /// <summary>
        /// Per-instance elapsed-time accumulators for the Update and FixedUpdate paths. They are
        /// private and not marked [SerializeField], so Unity does not serialize them, and
        /// SerializeArrays does not send them either.
        /// </summary>
        private float timer;
        private float fixedTimer;

        /// <summary>
        /// Prepares a fresh element. The timers restart at 0 and the handler for the current type
        /// fills or sizes the parameter arrays, so type must be assigned first.
        /// </summary>
        public void SetRuntimeDefaults()
        {
            this.timer = 0;
            this.fixedTimer = 0;

            SetRuntimeDefaultArrays();
        }

        /// <summary>
        /// Overrides the accumulated time. The next DoUpdate adds its delta to this value, e.g.
        /// SetTimer(2) then DoUpdate(0.5f) passes 2.5 to the handler.
        /// </summary>
        public void SetTimer(float timer)
        {
            this.timer = timer;
        }

        public float GetTimer()
        {
            return timer;
        }

        /// <summary>
        /// Same as SetTimer but for the fixed-step accumulator used by DoFixedUpdate. The two
        /// timers never affect each other.
        /// </summary>
        public void SetFixedTimer(float fixedTimer)
        {
            this.fixedTimer = fixedTimer;
        }

        public float GetFixedTimer()
        {
            return fixedTimer;
        }

        /// <summary>
        /// Lets the handler for type decide array lengths and default contents. It works on this
        /// element's own arrays, so anything already in them may be replaced.
        /// </summary>
        public void SetRuntimeDefaultArrays()
        {
            buffDictionary[type].SetRuntimeDefaultArrays(this);
        }

        /// <summary>
        /// Writes bool, int, float, string, Color, Vector3 and then GameObject values, each loop
        /// counting up to the handler's own length for that kind. DeserializeArrays reads in
        /// exactly this order, so both ends must agree on type, and any reordering here must be
        /// mirrored there. Inside these loops i is the loop index while buffElement.i is the int
        /// array. For example, with intArrayLength 2 the writer emits buffElement.i[0] and
        /// buffElement.i[1].
        /// </summary>
        public static void SerializeArrays(NetworkWriter onSerializeWriter, BuffElement buffElement)
        {
            // type is not written here, so the reader must already know it and set it on the
            // receiving element before DeserializeArrays runs.
            BuffRun run = buffDictionary[buffElement.type];

            int boolArrayLength = run.boolArrayLength;
            for (int i = 0; i < boolArrayLength; i++)
            {
                onSerializeWriter.WriteBoolean(buffElement.b[i]);
            }

            int intArrayLength = run.intArrayLength;
            for (int i = 0; i < intArrayLength; i++)
            {
                onSerializeWriter.WriteInt32(buffElement.i[i]);
            }

            int floatArrayLength = run.floatArrayLength;
            for (int i = 0; i < floatArrayLength; i++)
            {
                onSerializeWriter.WriteSingle(buffElement.f[i]);
            }

            int stringArrayLength = run.stringArrayLength;
            for (int i = 0; i < stringArrayLength; i++)
            {
                onSerializeWriter.WriteString(buffElement.s[i]);
            }

            int colorArrayLength = run.colorArrayLength;
            for (int i = 0; i < colorArrayLength; i++)
            {
                onSerializeWriter.WriteColor(buffElement.c[i]);
            }

            int vectorArrayLength = run.vectorArrayLength;
            for (int i = 0; i < vectorArrayLength; i++)
            {
                onSerializeWriter.WriteVector3(buffElement.v[i]);
            }

            int gameObjectArrayLength = run.gameObjectArrayLength;
            for (int i = 0; i < gameObjectArrayLength; i++)
            {
                // GameObjects go through NetworkChild's writer rather than a plain NetworkWriter
                // call, and NetworkReadGameObject on the reading side must consume the same bytes.
                Networking.NetworkChild.NetworkWrite(onSerializeWriter, buffElement.g[i]);
            }

            //NOTE: I'm not serializing UnityEngine.Objects here because they never update and are always set by a buff before use anyways
        }

        /// <summary>
        /// Reads values back in the same kind order as SerializeArrays, using the handler for the
        /// element's current type to know how many values of each kind to read. The target arrays
        /// must already be long enough, for example after SetRuntimeDefaults, since nothing here
        /// allocates them.
        /// </summary>
        public static void DeserializeArrays(NetworkReader onDeserializeReader, BuffElement buffElement, bool added)
        {
            BuffRun run = buffDictionary[buffElement.type];

            // When added is true the received values are stored directly. When it is false each
            // one first passes through the handler's DeserializeReplace* hook, which is given the
            // element still holding its previous values and the slot index, and whose return value
            // is what gets stored.
            if (added)
            {
                int boolArrayLength = run.boolArrayLength;
                for (int i = 0; i < boolArrayLength; i++)
                {
                    buffElement.b[i] = onDeserializeReader.ReadBoolean();
                }

                int intArrayLength = run.intArrayLength;
                for (int i = 0; i < intArrayLength; i++)
                {
                    buffElement.i[i] = onDeserializeReader.ReadInt32();
                }

                int floatArrayLength = run.floatArrayLength;
                for (int i = 0; i < floatArrayLength; i++)
                {
                    buffElement.f[i] = onDeserializeReader.ReadSingle();
                }

                int stringArrayLength = run.stringArrayLength;
                for (int i = 0; i < stringArrayLength; i++)
                {
                    buffElement.s[i] = onDeserializeReader.ReadString();
                }

                int colorArrayLength = run.colorArrayLength;
                for (int i = 0; i < colorArrayLength; i++)
                {
                    buffElement.c[i] = onDeserializeReader.ReadColor();
                }

                int vectorArrayLength = run.vectorArrayLength;
                for (int i = 0; i < vectorArrayLength; i++)
                {
                    buffElement.v[i] = onDeserializeReader.ReadVector3();
                }

                int gameObjectArrayLength = run.gameObjectArrayLength;
                for (int i = 0; i < gameObjectArrayLength; i++)
                {
                    buffElement.g[i] = Networking.NetworkChild.NetworkReadGameObject(onDeserializeReader);
                }
            }
            else
            {
                // Both branches read the same count of each kind, so the reader stays aligned with
                // the stream whichever branch runs. A replace hook may ignore the incoming value,
                // but the read has already happened.
                int boolArrayLength = run.boolArrayLength;
                for (int i = 0; i < boolArrayLength; i++)
                {
                    buffElement.b[i] = run.DeserializeReplaceBool(buffElement, i, onDeserializeReader.ReadBoolean());
                }

                int intArrayLength = run.intArrayLength;
                for (int i = 0; i < intArrayLength; i++)
                {
                    buffElement.i[i] = run.DeserializeReplaceInt(buffElement, i, onDeserializeReader.ReadInt32());
                }

                int floatArrayLength = run.floatArrayLength;
                for (int i = 0; i < floatArrayLength; i++)
                {
                    buffElement.f[i] = run.DeserializeReplaceFloat(buffElement, i, onDeserializeReader.ReadSingle());
                }

                int stringArrayLength = run.stringArrayLength;
                for (int i = 0; i < stringArrayLength; i++)
                {
                    buffElement.s[i] = run.DeserializeReplaceString(buffElement, i, onDeserializeReader.ReadString());
                }

                int colorArrayLength = run.colorArrayLength;
                for (int i = 0; i < colorArrayLength; i++)
                {
                    buffElement.c[i] = run.DeserializeReplaceColor(buffElement, i, onDeserializeReader.ReadColor());
                }

                int vectorArrayLength = run.vectorArrayLength;
                for (int i = 0; i < vectorArrayLength; i++)
                {
                    buffElement.v[i] = run.DeserializeReplaceVector3(buffElement, i, onDeserializeReader.ReadVector3());
                }

                int gameObjectArrayLength = run.gameObjectArrayLength;
                for (int i = 0; i < gameObjectArrayLength; i++)
                {
                    buffElement.g[i] = run.DeserializeReplaceGameObject(buffElement, i, Networking.NetworkChild.NetworkReadGameObject(onDeserializeReader));
                }
            }
            //NOTE: I'm not serializing UnityEngine.Objects here because they never update and are always set by a buff before use anyways
        }

        /// <summary>
        /// Leaves type at 0, which maps to Buff_Invalid, and every array null until Reset, Copy or
        /// SetRuntimeDefaults fills them.
        /// </summary>
        public BuffElement() { }
        /// <summary>
        /// Builds an independent element with the same type and array contents by routing through
        /// Reset, which also starts both timers at 0.
        /// </summary>
        public BuffElement(BuffElement copy)
        {
            Reset(copy);
        }
        /// <summary>
        /// Makes this element mirror copy. Both timers go back to 0, type is taken over, and each
        /// of the eight arrays ends with copy's length and contents, or null where copy's is null.
        /// An existing array is reused when its length already matches and replaced when it
        /// differs. With b of length 3, a copy.b of length 3 is copied into the same array, and a
        /// copy.b of length 5 gives a new array of 5. Array.Copy copies references for the string,
        /// GameObject and Object arrays, so both elements then point at the same objects.
        /// </summary>
        public void Reset(BuffElement copy)
        {
            timer = 0;
            fixedTimer = 0;
            type = copy.type;

            // Every array below follows this same pattern; because a matching-length array is
            // reused, other code that holds a reference to the old array sees the new values.
            if (copy.b != null)
            {
                if (b == null || b.Length != copy.b.Length)
                {
                    b = new bool[copy.b.Length];
                }

                if (b != null && b.Length > 0)
                {
                    Array.Copy(copy.b, b, b.Length);
                }
            }
            else
            {
                b = null;
            }

            if (copy.i != null)
            {
                if (i == null || i.Length != copy.i.Length)
                {
                    i = new int[copy.i.Length];
                }

                if (i != null && i.Length > 0)
                {
                    Array.Copy(copy.i, i, i.Length);
                }
            }
            else
            {
                i = null;
            }

            if (copy.f != null)
            {
                if (f == null || f.Length != copy.f.Length)
                {
                    f = new float[copy.f.Length];
                }

                if (f != null && f.Length > 0)
                {
                    Array.Copy(copy.f, f, f.Length);
                }
            }
            else
            {
                f = null;
            }

            if (copy.s != null)
            {
                if (s == null || s.Length != copy.s.Length)
                {
                    s = new string[copy.s.Length];
                }

                if (s != null && s.Length > 0)
                {
                    Array.Copy(copy.s, s, s.Length);
                }
            }
            else
            {
                s = null;
            }

            if (copy.c != null)
            {
                if (c == null || c.Length != copy.c.Length)
                {
                    c = new Color[copy.c.Length];
                }

                if (c != null && c.Length > 0)
                {
                    Array.Copy(copy.c, c, c.Length);
                }
            }
            else
            {
                c = null;
            }

            if (copy.v != null)
            {
                if (v == null || v.Length != copy.v.Length)
                {
                    v = new Vector3[copy.v.Length];
                }

                if (v != null && v.Length > 0)
                {
                    Array.Copy(copy.v, v, v.Length);
                }
            }
            else
            {
                v = null;
            }

            if (copy.g != null)
            {
                if (g == null || g.Length != copy.g.Length)
                {
                    g = new GameObject[copy.g.Length];
                }

                if (g != null && g.Length > 0)
                {
                    Array.Copy(copy.g, g, g.Length);
                }
            }
            else
            {
                g = null;
            }

            if (copy.o != null)
            {
                if (o == null || o.Length != copy.o.Length)
                {
                    o = new UnityEngine.Object[copy.o.Length];
                }

                if (o != null && o.Length > 0)
                {
                    Array.Copy(copy.o, o, o.Length);
                }
            }
            else
            {
                o = null;
            }
        }

        /// <summary>
        /// Fills type and only the b, i, f and s arrays from a BuffElementSerialized. The timers
        /// and the c, v, g and o arrays are left as they were. Unlike Reset, an array is
        /// reallocated only when it is shorter than the source, and only the source's length is
        /// copied. With f of length 6 and copy.f of length 4, f keeps length 6, slots 0 to 3 are
        /// overwritten and slots 4 and 5 keep their earlier values.
        /// </summary>
        public void Copy(BuffElementSerialized copy)
        {
            type = copy.type;

            // A null source array clears the field to null instead of leaving the old array in
            // place.
            if (copy.b != null)
            {
                if (b == null || b.Length < copy.b.Length)
                {
                    b = new bool[copy.b.Length];
                }

                if (b != null && b.Length > 0)
                {
                    Array.Copy(copy.b, b, copy.b.Length);
                }
            }
            else
            {
                b = null;
            }

            if (copy.i != null)
            {
                if (i == null || i.Length < copy.i.Length)
                {
                    i = new int[copy.i.Length];
                }

                if (i != null && i.Length > 0)
                {
                    Array.Copy(copy.i, i, copy.i.Length);
                }
            }
            else
            {
                i = null;
            }

            if (copy.f != null)
            {
                if (f == null || f.Length < copy.f.Length)
                {
                    f = new float[copy.f.Length];
                }

                if (f != null && f.Length > 0)
                {
                    Array.Copy(copy.f, f, copy.f.Length);
                }
            }
            else
            {
                f = null;
            }

            if (copy.s != null)
            {
                if (s == null || s.Length < copy.s.Length)
                {
                    s = new string[copy.s.Length];
                }

                if (s != null && s.Length > 0)
                {
                    Array.Copy(copy.s, s, copy.s.Length);
                }
            }
            else
            {
                s = null;
            }
        }

        /// <summary>
        /// The four cache setters give the handler the owning BuffElementArray and this element's
        /// slot index, and leave recording into that container to the handler.
        /// </summary>
        public void SetBoolCache(BuffElementArray buffArray, int element)
        {
            buffDictionary[type].SetBoolCache(buffArray, this, element);
        }

        public void SetIntCache(BuffElementArray buffArray, int element)
        {
            buffDictionary[type].SetIntCache(buffArray, this, element);
        }

        public void SetFloatCache(BuffElementArray buffArray, int element)
        {
            buffDictionary[type].SetFloatCache(buffArray, this, element);
        }

        public void SetApplyCache(BuffElementArray buffArray, int element)
        {
            buffDictionary[type].SetApplyCache(buffArray, this, element);
        }

        /// <summary>
        /// The single-value modifiers forward every request to the handler without checking the
        /// cached parameter type. Filtering by parameter id is left to the handler, unlike the
        /// batch float overload below.
        /// </summary>
        public bool ModifyBoolParameter(int parameterType, bool startValue)
        {
            return buffDictionary[type].ModifyBoolParameter(this, parameterType, startValue);
        }

        /// <summary>
        /// Returns the handler's result for the given starting value; owner is passed through
        /// unchanged.
        /// </summary>
        public int ModifyIntParameter(int parameterType, int startValue, IBuffTarget owner)
        {
            return buffDictionary[type].ModifyIntParameter(this, parameterType, startValue, owner);
        }

        public float ModifyFloatParameter(int parameterType, float startValue, IBuffTarget target, IBuffTarget owner)
        {
            return buffDictionary[type].ModifyFloatParameter(this, parameterType, startValue, target, owner);
        }

        /// <summary>
        /// Runs the handler over a batch of float parameters and writes each result back into
        /// startValue in place. Slot n is passed to the handler only when the handler's cached
        /// float id equals parameterType[n] or is -1. With a cached id of 58 and parameterType {58,
        /// 59}, only slot 0 changes. size must not exceed either array's length. Here the local i
        /// is the loop index and hides the field i.
        /// </summary>
        public void ModifyFloatParameter(ref int[] parameterType, ref float[] startValue, int size, IBuffTarget target, IBuffTarget owner)
        {
            BuffRun run = buffDictionary[type];
            // Read once outside the loop, since the type does not change during the batch.
            int parameterOfType = floatParameterType[type];

            for (int i = 0; i < size; i++)
            {
                if(parameterOfType == parameterType[i] || parameterOfType == PARAMETER_FLOAT_UNKNOWN)
                {
                    startValue[i] = run.ModifyFloatParameter(this, parameterType[i], startValue[i], target, owner);
                }
            }

        }

        /// <summary>
        /// Forwards the parameter id, target, owner and depth unchanged; how depth is used is up to
        /// the handler.
        /// </summary>
        public void ApplyBuffs(int parameterType, BuffComponent target, IBuffTarget owner, int depth)
        {
            buffDictionary[type].ApplyBuffs(this, parameterType, target, owner, depth);
        }

        /// <summary>
        /// Adds the frame delta to the running timer and gives the handler both the total and the
        /// delta. For example, with timer 1.0 and time 0.25 the handler gets 1.25 and 0.25. The
        /// bool result is whatever the handler returns.
        /// </summary>
        public bool DoUpdate(float time, IBuffTarget target)
        {
            timer += time;
            return buffDictionary[type].DoUpdate(timer, time, this, target);
        }

        /// <summary>
        /// Same accumulation as DoUpdate but on the separate fixedTimer, so fixed-step and
        /// per-frame timing never mix.
        /// </summary>
        public bool DoFixedUpdate(float fixedTime, IBuffTarget target)
        {
            fixedTimer += fixedTime;
            return buffDictionary[type].DoFixedUpdate(fixedTimer, fixedTime, this, target);
        }

        /// <summary>
        /// Delegates start-up to the handler; the timers are not touched here, so call
        /// SetRuntimeDefaults or Reset beforehand if they should begin at 0.
        /// </summary>
        public void DoStart(IBuffTarget target)
        {
            buffDictionary[type].DoStart(this, target);
        }

        /// <summary>
        /// IsFinish defaults to true and is passed to the handler untouched, so callers that omit
        /// it are treated the same as passing true.
        /// </summary>
        public void DoEnd(IBuffTarget target, bool IsFinish = true)
        {
            buffDictionary[type].DoEnd(this, target, IsFinish);
        }

        /// <summary>
        /// Routes to the handler's DoSetFxCount with the given value; this element stores nothing
        /// itself.
        /// </summary>
        public void DoSetCountFx(IBuffTarget target, int Value)
        {
            buffDictionary[type].DoSetFxCount(this, target, Value);
        }
    }
}
