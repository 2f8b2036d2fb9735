/*
 * Holds the data of a Unity character component that takes part in combat, movement, targeting,
 * factions, buffs, HUD, dialogue, collectables and networking through fifteen interfaces. The
 * fields fall into four groups. The first is string constants naming animator layers, states and
 * parameters and PlayMaker FSM states. The second is designer-tuned numbers for health, stamina,
 * movement, crossfade durations, knockdown, jump and snap. The third is references to sibling
 * components such as the Animator, Rigidbody, NavMeshAgent and colliders, and the fourth is
 * runtime state. Each state layer (basic, locomotion, action, weapon) keeps a current slot, a
 * previous slot and one object per state. Events are System.Action fields, either per instance or
 * static and shared by all characters.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.Playables;
using Mirror;
using SolvaVo.Networking;

namespace SolvaVo.FreeBlades 
{
	public partial class GameCharacter : MonoBehaviour, ITargetable, IWeaponHitboxOwner, IWeaponHitTarget, IFactionMember, IBuffTarget, INetworkChildBehaviour, IInitializer, IHudOffset, IInitializedFaction, IHpOwnerListener, IHPOwnerScore, IHpOwner, ExternalActionUser, ITalkTarget, ICollectableSpawner
	{
		/// <summary>
		/// Being const, these strings are copied into every call site at compile time, so changing
		/// one needs the code that reads it to be rebuilt. The text must still match the name used
		/// in the animator asset exactly, including case and spaces.
		/// </summary>
		public const string ANIMATION_BASE_LAYER_NAME = "Base Layer";
		public const string ANIMATION_HIT_LAYER_NAME = "Hit";
		public const string ANIMATION_TURN_LAYER_NAME = "Turn";
		public const string ANIMATION_FLOAT_WALK_LERP = "walk_lerp";
		public const string ANIMATION_FLOAT_WALK_SPEED = "walk_speed";
		public const string ANIMATION_FLOAT_WALK_DIRECTION = "walk_direction";
		public const string ANIMATION_FLOAT_WALK_DIRECTIONZ = "walk_direction_z";
		public const string ANIMATION_FLOAT_WALK_DIRECTIONX = "walk_direction_x";
		public const string ANIMATION_FLOAT_WALK_IDLE_BLEND = "walk_idle_blend";
		public const string ANIMATION_FLOAT_GUARD = "guard";
		public const string ANIMATION_FLOAT_ATTACK_ANGLE = "AttackAngle";
		public const string ANIMATION_FLOAT_ATTACK_SPEED = "AttackSpeed";
		public const string ANIMATION_FLOAT_ANIMATION_SPEED = "AnimationSpeed";
		public const string ANIMATION_FLOAT_NO_WEAPON = "NoWeapon";
		public const string ANIMATION_FLOAT_IDLE_TYPE = "IdleType";
		public const string ANIMATION_FLOAT_HIT_DIRECTION = "Hit_direction";
		public const string ANIMATION_FLOAT_FLIGHT = "Flight";
		public const string ANIMATION_FLOAT_KNOCKDOWN_TYPE = "KnockdownType";
		public const string ANIMATION_FLOAT_KNOCKDOWN_TYPE_CUT = "KnockdownCut";
		public const string ANIMATION_INT_FACING_LEFT = "FacingLeft";
		public const string ANIMATION_NEW_STATE = "New State";
		public const string ANIMATION_WALK = "Walk";
		public const string ANIMATION_RUN_STOP = "Run_Stop";
		public const string ANIMATION_SNAP = "Snap";
		public const string ANIMATION_JUMP_UP = "jump_up";
		public const string ANIMATION_JUMP_FLY_DOWN = "jump_fly_down";
		public const string ANIMATION_JUMP_LAND = "jump_land";
		public const string ANIMATION_JUMP_AIR_RECOVERY = "recovery_land";
		public const string ANIMATION_EVADE_START = "dash_start";
		public const string ANIMATION_EVADE_END = "dash_end";
		public const string ANIMATION_EVADE_AIR_START = "dash_start_air";
		public const string ANIMATION_EVADE_AIR_END = "dash_end_air";
		public const string ANIMATION_EVADE_FORWARD = "dash_forward";
		public const string ANIMATION_EVADE_BACK = "dash_back";
		public const string ANIMATION_DIE_IDLE = "DIE_IDLE";
		public const string ANIMATION_KNOCKDOWN_LAUNCH_FRONT_UP = "knockdown_launch_front_up";
		public const string ANIMATION_KNOCKDOWN_LAUNCH_FRONT_DOWN = "knockdown_launch_front_down";
		public const string ANIMATION_KNOCKDOWN_LAUNCH_BACK_UP = "knockdown_launch_back_up";
		public const string ANIMATION_KNOCKDOWN_LAUNCH_BACK_DOWN = "knockdown_launch_back_down";
		public const string ANIMATION_KNOCKDOWN_FRONT_FLY_UP = "knockdown_front_fly_up";
		public const string ANIMATION_KNOCKDOWN_FRONT_FLY_DOWN = "knockdown_front_fly_down";
		public const string ANIMATION_KNOCKDOWN_BACK_FLY_UP = "knockdown_back_fly_up";
		public const string ANIMATION_KNOCKDOWN_BACK_FLY_DOWN = "knockdown_back_fly_down";
		public const string ANIMATION_KNOCKDOWN_LAUNCH_FRONT_TWIRL = "Knockdown_launch_twirl_front";
		public const string ANIMATION_KNOCKDOWN_LAUNCH_BACK_TWIRL = "Knockdown_launch_twirl_back";
		public const string ANIMATION_KNOCKDOWN_FRONT_FLY_TWIRL = "Knockdown_twirl_front";
		public const string ANIMATION_KNOCKDOWN_BACK_FLY_TWIRL = "Knockdown_twirl_back";
		public const string ANIMATION_KNOCKDOWN_LAUNCH_FRONT_LAND = "knockdown_launch_front_land";
		public const string ANIMATION_KNOCKDOWN_LAUNCH_BACK_LAND = "knockdown_launch_back_land";
		public const string ANIMATION_KNOCKDOWN_BACK_LAND = "knockdown_back_land";
		public const string ANIMATION_KNOCKDOWN_FRONT_LAND = "knockdown_front_land";
		public const string ANIMATION_KNOCKDOWN_LAUNCH_FRONT_GETUP = "knockdown_launch_front_getup";
		public const string ANIMATION_KNOCKDOWN_LAUNCH_BACK_GETUP = "knockdown_launch_back_getup";
		public const string ANIMATION_KNOCKDOWN_BACK_GETUP = "knockdown_back_getup";
		public const string ANIMATION_KNOCKDOWN_FRONT_GETUP = "knockdown_front_getup";
		/// <summary>
		/// Holds the same text as ANIMATION_NEW_STATE, so both constants name one and the same
		/// animator state, here seen from the hit layer.
		/// </summary>
		public const string ANIMATION_HIT_EMPTY = "New State";
		public const string ANIMATION_PARRY_STAGGER_START = "parry_hit_start";
		public const string ANIMATION_PARRY_STAGGER_END = "parry_hit_to_idle";
		public const string ANIMATION_PARRY_STANDARD_START = "parry";
		public const string ANIMATION_PARRY_STANDARD_END = "parry_to_idle";
		public const string ANIMATION_PARRY_FINISHER_START = "parry_finisher_state_start";
		public const string ANIMATION_PARRY_FINISHER_LOOP = "parry_finisher_state_anticipation_loop";
		public const string ANIMATION_PARRY_FINISHER_END = "parry_finisher_state_to_idle";
		public const string ANIMATION_IDLE_WAIT_START = "idle_01_to_02";
		public const string ANIMATION_IDLE_TURN_CCW = "turn_CCW";
		public const string ANIMATION_IDLE_TURN_CW = "turn_CW";
		public const string ANIMATION_REVIVE_START = "revive_start";
		public const string ANIMATION_REVIVE_LOOP = "revive_loop";
		public const string ANIMATION_REVIVE_END = "revive_end";
		/// <summary>
		/// PlayMaker FSM state names, matched by exact string just like the animator names above.
		/// </summary>
		public const string FSM_STATE_KNOCKDOWN = "Knockdown";
		public const string FSM_STATE_DEAD = "Dead";
		public const string FSM_STATE_STAGGER = "Stagger";
		public const string FSM_STATE_PARRY = "Parry";
		/// <summary>
		/// Compared as a Unity tag string, so it must match a tag defined in the project's tag
		/// list.
		/// </summary>
		public const string HIT_COLLIDER_TAG = "HitCollider";

		/// <summary>
		/// A string key kept next to the config object it names. The key and the reference are
		/// separate fields, so nothing in them keeps the two in step.
		/// </summary>
		public string AttackConfigKey;
		public AttacksConfig AttacksKonfig;

		/// <summary>
		/// Same key-plus-object pairing as AttackConfigKey and AttacksKonfig.
		/// </summary>
		public string ComboConfigKey;
		public ComboConfig ComboKonfig;

		[Tooltip("id game charactera do użycia jako id np. w PreloadManagerze")]
		public string id;

		[Tooltip("Wersja LOD danego prefaba")]
		public int lod;

		public PlayerMood Mood;
		/// <summary>
		/// Current health. It is paired with MaxHP, set further down, as its upper value.
		/// </summary>
		public float HP;
        /// <summary>
        /// Setter callback for health. It carries the new value and an HpChangeTypes tag, so a
        /// listener can tell what kind of change took place.
        /// </summary>
        private System.Action<float, HpChangeTypes> actionSetHealth_;
		private System.Action<float> actionSetEvadeStagger_;
		/// <summary>
		/// Hidden from the inspector but still serialized by Unity, so values stored in prefabs
		/// keep loading. The same holds for MaxArmor.
		/// </summary>
		[HideInInspector]
		public float Armor;
		/// <summary>
		/// Stamina and guard stamina each come as a current value here plus a maximum and a refill
		/// rate declared below (MaxStamina, StaminaRefill, GuardStamina_Max, GuardStamina_Refill).
		/// </summary>
		public float Stamina;
		public float GuardStamina;
		private System.Action<float> actionSetGuardStamina_;
		/// <summary>
		/// One of several stop-frame values. The others are StopFrameMultiply,
		/// StopFramePhysicsMultiply, StopframeWait, StopframeSetMultiply and
		/// StopframeIgnorePhysics, which split the multiplier between animation and physics and
		/// allow physics to be left out.
		/// </summary>
		public float Stopframe;

		[HideInInspector]
		public Transform LookAt;

		[Tooltip("Cloths jakie używa postać, przydatne aby przy warpowaniu sięnie ruszały")]
		public Cloth[] cloths;

		public Hud.GcHudTypes GcHudType;

		[Tooltip("Override paska zycia")]
		public GameObject GcHudOverride;

		public Sprite UiAvatar;
		public Sprite UiAvatarInactive;
		public Sprite UiDialogueAvatar;
		public Sprite UiDialogueAvatar_Japan;
		/// <summary>
		/// Upper value for HP. A character with MaxHP of 100 and HP of 25 stands at a quarter of
		/// its health.
		/// </summary>
		public float MaxHP;
		[HideInInspector]
		public float MaxArmor;
		public float MaxStamina;
		public float StaminaRefill;
		public float GuardStamina_Max;
		public float GuardStamina_Refill;

		/// <summary> Informacje jaka akcja jest w danym momencie wykonywana </summary>
		private Commitment Commitment_;

		// ruch postaci
		[Tooltip("parametry dla chodzenia normalnego")]
		public Movement WalkMovement;
		/// <summary>
		/// Walking forward, walking backward and guard walking each have their own Movement block,
		/// so tuning one does not change the others.
		/// </summary>
		[Tooltip("parametry dla chodzenia do tyłu")]
		public Movement WalkBackMovement;
		[Tooltip("parametry dla chodzenia guarda")]
		public Movement GuardMovement;
		/// <summary>
		/// Hidden but serialized, like the other HideInInspector fields here. The value comes from
		/// the prefab rather than the inspector.
		/// </summary>
		[HideInInspector]
		public float WalkSpeed;
		public AnimationCurve WalkAnim_Speed;
		public AnimationCurve WalkAnim_Type;
		[HideInInspector]
		public float GuardWalkSpeed;
		public float GuardWalkSmooth;
		public AnimationCurve GuardWalkAnim_Speed;
		[Tooltip("stagger po guard hit, aby się nie poruszał po hicie")]
		public float GuardHit_Stagger;

		[Tooltip("Fizyczny drag, czyli jak prędkość się zmniejsza podczas fizycznego przesunięcia, także w powietrzu")]
		public float Physics_Drag;
		public float Physics_DragUp;
		public float Physics_Drag_Guard;

		// hit animations
		// arrays
        public string[] HitFront;
		/// <summary>
		/// Each public HitX name array is paired with a protected HitXHash int array. Any code that
		/// indexes one by position relies on the two having the same length and order.
		/// </summary>
		protected int[] HitFrontHash;
        public string[] HitBack;
		protected int[] HitBackHash;
        public string[] HitGuardFront;
		protected int[] HitGuardFrontHash;
        public string[] HitGuardBack;
		protected int[] HitGuardBackHash;
		public string[] HitLandFront;
		protected int[] HitLandFrontHash;
		public string[] HitLandBack;
		protected int[] HitLandBackHash;


		/// <summary>
		/// Because HideInInspector still serializes, a value set on a prefab remains active even
		/// though it no longer shows in the inspector.
		/// </summary>
		[Tooltip("(Odpowiednik CharacterController) The character controllers step offset in meters. [0, infinity]")]
		[HideInInspector] // default game character nie ma tego pola, zmieniono na HIDE i w prefabach ustawiono, jest za trudne do prefabrykacji tutaj
		public float stepOffset;

		[Tooltip("typ fx z CharacterFxManager dla odzyskania życia z finishera")]
		public int finisherHealthFxId;
		[Tooltip("pivot fx z CharacterFxManager dla odzyskania życia z finishera")]
		public int finisherHealthFxPivot;

		[Tooltip("config parry finisherów")]
		public ParryFinisherConfig[] parryFinishers;

		[Tooltip("config heavy attacków")]
		public ParryFinisherConfig[] heavyAttacks;

		/// <summary>
		/// Every crossfade below is a duration for blending between two animation states. The To...
		/// values are defaults taken from any state, and the X...ToY... values cover one specific
		/// pair of states.
		/// </summary>
		[Tooltip("Domyślny Crossfade dowolny stan -> Walk; domyślne rozpoczęcie animacji walk, jak inne sytuacje nie odpaliły jej")]
		public float ToWalkCrossfade;

		[Tooltip("Domyślny Crossfade dowolny stan -> Walk Idle; domyślne rozpoczęcie animacji idle (np. guard), jak inne sytuacje nie odpaliły jej")]
		public float ToIdleCrossfade;

		[Tooltip("Domyślny Crossfade dowolny stan -> Walk (Guard); domyślne rozpoczęcie animacji walk z guardem, jak inne sytuacje nie odpaliły jej")]
		public float ToWalkGuardCrossfade;

        [Tooltip("Crossfade Walk (Running) -> RunStop; przejście z running do RunStop")]
        public float WalkToRunStopCrossfade;

        [Tooltip("Crossfade RunStop -> Walk; przerwanie RunStop przez chodzenie")]
        public float RunStopToWalkCrossfade;

        [Tooltip("Crossfade RunStop -> Idle; przerwanie RunStop przez rozpoczęcie guarda lub idle")]
        public float RunStopToIdleCrossfade;

        [Tooltip("Crossfade Idle -> IdleTurn; rozpoczęcie turn")]
        public float IdleToIdleTurnCrossfade;

        [Tooltip("Crossfade IdleTurn -> Idle; zakończenie turn")]
        public float IdleTurnToIdleCrossfade;

        [Tooltip("Crossfade IdleTurn -> Walk; zakończenie turn")]
        public float IdleTurnToWalkCrossfade;

        /// <summary>
        /// Space attributes only add vertical gaps in the inspector. They do not change
        /// serialization or runtime behaviour.
        /// </summary>
        [Space(10)]
		[Tooltip("Domyślny Crossfade dowolny stan -> Evade; rozpoczęcie animacji evade")]
		public float ToEvadeCrossfade;
		[Tooltip("Crossfade Evade -> Evade End; przejście z animacji Evade do Evade End")]
		public float EvadeToEvadeEndCrossfade;
		[Tooltip("Crossfade Evade -> Walk; przejście/przerwanie z animacji Evade do animacji chodzenia")]
		public float EvadeToWalkCrossfade;
        [Tooltip("Crossfade Evade -> Idle; przejście/przerwanie z animacji Evade do animacji idle")]
        public float EvadeToIdleCrossfade;

        [Tooltip("Crossfade Evade -> Fall; przejście z animacji Evade do animacji spadania")]
        public float EvadeToFallCrossfade;

		[Space(10)]
		[Tooltip("Domyślny Crossfade dowolny stan -> Snap; rozpoczęcie animacji snapowania do ataku")]
		public float ToSnapCrossfade;

		[Space(10)]
		[Tooltip("Domyślny Crossfade dowolny stan -> Jump; rozpoczęcie animacji skoczenia")]
		public float ToJumpCrossfade;

		[Space(10)]
		[Tooltip("Domyślny Crossfade dowolny stan -> Fall; rozpoczęcie animacji spadania")]
		public float ToFallCrossfade;

		[Space(10)]
		[Tooltip("Domyślny Crossfade dowolny stan -> Land; rozpoczęcie animacji lądowania")]
		public float ToLandCrossfade;
		[Tooltip("Crossfade Land -> Walk; przerwanie animacji lądowania przez walk")]
		[HideInInspector]
		public float LandToWalkCrossfade;
		[Tooltip("Crossfade Land -> Idle lub Walk (Guard); przerwanie animacji lądowania przez walk guard")]
		[HideInInspector]
		public float LandToIdleCrossfade;

		[Space(10)]
		[Tooltip("Domyślny Crossfade dowolny stan -> RecoveryLand; rozpoczęcie animacji recovery lądowania")]
		public float RecoveryLandCrossfade;

		[Space(10)]
		[Tooltip("Domyślny Crossfade dowolny stan -> KnockdownLandLaunchFront; rozpoczęcie animacji knockdown land launch front")]
		public float ToKnockdownLandLaunchFrontCrossfade;
		[Tooltip("Domyślny Crossfade dowolny stan -> KnockdownLandLaunchBack; rozpoczęcie animacji knockdown land launch back")]
		public float ToKnockdownLandLaunchBackCrossfade;
		[Tooltip("Domyślny Crossfade dowolny stan -> KnockdownLandFront; rozpoczęcie animacji knockdown land front")]
		public float ToKnockdownLandFrontCrossfade;
		[Tooltip("Domyślny Crossfade dowolny stan -> KnockdownLandBack; rozpoczęcie animacji knockdown land back")]
		public float ToKnockdownLandBackCrossfade;

		[Space(5)]
		[Tooltip("Domyślny Crossfade dowolny stan -> KnockdownGetUpLaunchFront; rozpoczęcie animacji knockdown get up launch front")]
		public float ToKnockdownGetUpLaunchFrontCrossfade;
		[Tooltip("Domyślny Crossfade dowolny stan -> KnockdownGetUpLaunchBack; rozpoczęcie animacji knockdown get up launch back")]
		public float ToKnockdownGetUpLaunchBackCrossfade;
		[Tooltip("Domyślny Crossfade dowolny stan -> KnockdownGetUpFront; rozpoczęcie animacji knockdown get up front")]
		public float ToKnockdownGetUpFrontCrossfade;
		[Tooltip("Domyślny Crossfade dowolny stan -> KnockdownGetUpBack; rozpoczęcie animacji knockdown get up back")]
		public float ToKnockdownGetUpBackCrossfade;

		[Space(10)]
		[Tooltip("Domyślny Crossfade dowolny stan -> Parry Stagger; rozpoczęcie animacji przerwania parowania")]
		public float ToParryStaggerCrossfade;
		[Tooltip("Crossfade ParryStagger -> Parry Stagger End; zakończenie animacji staggera parowania")]
		public float ParryStaggerToParryStaggerEndCrossfade;

		[Space(10)]
		[Tooltip("Crossfade dowolny stan -> DieIdle; rozpoczęcie animacji śmierci ze")]
		public float ToDieIdleCrossfade;

		[Space(10)]
		[Tooltip("Domyślny Crossfade dowolny stan -> ParryStandard; rozpoczęcie animacji parowania Standard")]
		public float ToParryStandardCrossfade;
		[Tooltip("Crossfade ParryStandard -> Parry Standard End; zakończenie animacji parowania Standard")]
		public float ParryStandardToParryStandardEndCrossfade;

		/// <summary>
		/// The parry finisher crossfades are serialized but hidden, so they keep whatever the
		/// prefabs hold.
		/// </summary>
		[Space(10)]
		[Tooltip("Domyślny Crossfade dowolny stan -> ParryFinisher; rozpoczęcie animacji parowania Finisher")]
		[HideInInspector]
		public float ToParryFinisherCrossfade;
		[Tooltip("Crossfade ParryFinisher -> Parry Finisher End; zakończenie animacji parowania Finisher")]
		[HideInInspector]
		public float ParryFinisherToParryFinisherEndCrossfade;

		// knockdown land


		[Tooltip("KnockdownLandLaunchFront; ile czasu jest jeszcze w powietrzu")]
		public float KnockdownLandLaunchFrontAirTime;
		[Tooltip("KnockdownLandLaunchBack; ile czasu jest jeszcze w powietrzu")]
		public float KnockdownLandLaunchBackAirTime;
		[Tooltip("KnockdownLandFront; ile czasu jest jeszcze w powietrzu")]
		public float KnockdownLandFrontAirTime;
		[Tooltip("KnockdownLandBack; ile czasu jest jeszcze w powietrzu")]
		public float KnockdownLandBackAirTime;

		[Tooltip("Tyle trwa całe leżenie w knockdown, po tym czasie przechodzi do get up")]
		public float KnockdownStay;
		[Tooltip("Tyle sekund trwa stan get up")]
		public float KnockdownGetUpTime;
		public float KnockDownLandHeight;
		[Tooltip("Stagger poruszania uruchamiany na początku stanu get up")]
		public float KnockdownGetUpMoveStagger;
		[Tooltip("Stagger ataku uruchamiany na początku stanu get up")]
		public float KnockdownGetUpAttackStagger;
		[Tooltip("Stagger evade uruchamiany na początku stanu get up")]
		public float KnockdownGetUpEvadeStagger;
		[Tooltip("Stagger knockdown uruchamiany na początku stanu get up")]
		[HideInInspector]
		public float KnockdownGetUpKnockdownStagger;
		/// <summary>
		/// Read together with KnockdownGetUpTime, a get-up that lasts 1 s with
		/// KnockdownGetUpAllowHit of 0.4 s leaves the first 0.4 s without a hit animation.
		/// </summary>
		[Tooltip("Po tym czasie od początku get up i zakończenia czasu KnockdownGetUpAllowLandHit hit przerywa stan i odtwarza animację hita, przed tym czasem hit nie odtwarza animacji żadnej")]
		public float KnockdownGetUpAllowHit;
		public float Evade_Allowcut_Attack;

		/// <summary>
		/// Jump tuning comes in three speed phases (start, mid, end), an end gravity, and a minimum
		/// and maximum held height.
		/// </summary>
		public float JumpSpeed;
		public float JumpSpeedMid;
		public float JumpSpeedEnd;
		public float JumpEndGravity;
		public float JumpMin;
		public float JumpMax;
		public float LandHeight;  // lądowanie od tego miejsca, kiedy było naciśnięte for jump force
		public float AttackHeight;
		public float LandStagger;

		// snapping
		public float SnapAngleLerp; // lerp dla obrotu podczas snap
		[Tooltip("Krzywa minimalnego zasięgu snapa lewo-prawo")]
		[DontSaveField]
		public AnimationCurve SnapSearchDistanceMin; // krzywa minimalnego zasięgu snapa lewo-prawo, animacja dla dashu i HA
		[Tooltip("Krzywa maksymalnego zasięgu snapa lewo-prawo")]
		[DontSaveField]
		public AnimationCurve SnapSearchDistanceMax; // krzywa maksymalnego zasięgu snapa w lewo i w prawo, animacja dla dashu i HA
		
		/// <summary> Komponent dostarczający informacje o akcjach, jakie nie zostały jeszcze wykonane, lecz postać chce je wykonać (CommitmentBuffer) </summary>
		private CommitmentBuffer CommitmentBuffer_;
		/// <summary>
		/// Private and not marked SerializeField, so Unity does not serialize it. It must be filled
		/// at runtime.
		/// </summary>
		private AiController AiController_;
		public PlayMakerFSM FSM;
		public NavMeshAgent Agent;
		public Animator Anim;
		public Rigidbody RigBody;
		public SkinCut SkinCuter;
		public FX.CharacterFxManager CharacterFx;
		public WeaponHitbox WeaponHitBox;
		public Transform WeaponGuardFxPivot;
		public SfxSelection WeaponGuardSfx;
		[Tooltip("ten pivot jest skierowany w kierunku chodzenia postaci")]
		public Transform VelocityPivot;
		public Collider WalkCollider;
		/// <summary>
		/// BodyColliderCenter and BodyColliderSize match the center and size properties of a
		/// BoxCollider, the type also held in BodyBoxCollider_.
		/// </summary>
		protected Vector3 BodyCollider_Multiply;
        public Collider BodyCollider;
        /// <summary>
        /// A typed view of BodyCollider. BodyCollider is declared as the general Collider base
        /// type, so reaching box-only members such as size needs this cast reference.
        /// </summary>
        private BoxCollider BodyBoxCollider_;
        protected Vector3 BodyColliderCenter;
		protected Vector3 BodyColliderSize;
		/// <summary>
		/// A current multiplier and its target are kept side by side, so the value can move toward
		/// the target over time rather than jump to it.
		/// </summary>
		protected float CharacterCollider_Multiply;
		protected float CharacterCollider_Multiply_Target;
        public Collider CharacterCollider;
        /// <summary>
        /// A typed view of CharacterCollider. CharacterColliderCenter, CharacterColliderRadius and
        /// CharacterColliderHeight match the CapsuleCollider properties of the same names.
        /// </summary>
        private CapsuleCollider CharacterCapsuleCollider_;
        [HideInInspector]
		public Vector3 CharacterColliderCenter;
		[HideInInspector]
		public float CharacterColliderRadius;
		[HideInInspector]
		public float CharacterColliderHeight;
		[Tooltip("Collider dla miecza, np. z tagiem Mirror aby odbijać promienie")]
		public Collider SwordCollider;
		/// <summary>
		/// LayerMask bit sets choose which physics layers a raycast or overlap query will hit.
		/// Ground and knockdown ground are kept as separate masks.
		/// </summary>
		public LayerMask CheckGround;
		public LayerMask CheckKnockdownGround;
		public WeaponRagdoll[] Weapon;
		public Transform[] AttackIndicatorPivots;
		/// <summary>
		/// Stored under the ITargetable interface rather than a concrete type, so the list can hold
		/// any kind of target.
		/// </summary>
		protected List<ITargetable> Enemys;

		// stan
		[Header("State")]
		[Space(5)]
		private bool Stagger_;
		/// <summary>
		/// Separate stagger timers for attacking and for moving, so one action can be blocked while
		/// the other stays allowed.
		/// </summary>
		public float Stagger_Attack;
		public float Stagger_Move;
		public float Anticipation; // anticipation animacja, podczas animacji nie można przerwać attacka
		protected bool IgnoreTakeHit_;
		private bool ForcePositive_;
		public float Force;
		public float ForceUp;
		public float ForceMax;

		// stan prywatny (prywatny z unity, "hidden")
		[Header("State (Hiden)")]
		[Space(15)]
		private bool Running;
		/// <summary>
		/// SoftBlocade is a single bool, so nested callers that set and clear it share one flag
		/// rather than a counter.
		/// </summary>
		[HideInInspector]
		public bool SoftBlocade; // wyłączenie postaci aby nie działały na jakiś czas obrażenia i ruch
		[HideInInspector]
		public Vector2 LastGoodLeftStick;
		/// <summary>
		/// NonSerialized keeps this value out of scenes and prefabs. Each loaded instance starts
		/// with the default of 0.
		/// </summary>
		[System.NonSerialized]
		public float ActiveAttackTimer;

		/// <summary>
		/// A const rate rather than an inspector field, so every character shares the same value of
		/// 10.
		/// </summary>
		public const float Walk_DirectionLerp = 10f;
		private float EvadeStagger;
		public bool KnockdownPositiveDir;
		public bool KnockdownLaunch;
		public bool KnockdownTwirl;
		[HideInInspector]
		public float KnockdownStayTime;
		private float DeadAfterTime_Timer;
		public float LastAttackMoveFrame;
		public float StopFrameMultiply;
		public float StopFramePhysicsMultiply;
		public float StopframeWait;
		protected float StopframeSetMultiply;
		public bool StopframeIgnorePhysics;
		public float MoveVelocity;
		/// <summary>
		/// Two different small thresholds: VELOCITY_EPSILON of 0.0001 and VELOCITY_UP_MINIMUM of
		/// 0.1, a thousand times larger.
		/// </summary>
		public const float VELOCITY_EPSILON = 0.0001f;
		public const float VELOCITY_UP_MINIMUM = 0.1f;
		public Vector3 Velocity;
		public Vector3 LastPos;
		private float gameTime;
		public Vector3 SnapPoint;
		public float AfterForceCooldown;
		public float JumpForce;
		private bool JumpHolding;
		protected float[] AttacksCooldowns;

		/// <summary>
		/// Guards one-time setup of the state objects declared below.
		/// </summary>
		private bool stateMachineInitialized;
		/// <summary>
		/// Each state layer keeps current and previous references plus one object per state. The
		/// basic layer has eight named states: spawn, run, death, death cut, death no cut, death
		/// finished and none.
		/// </summary>
		protected GameCharacterBasicState basicState;
		protected GameCharacterBasicState previousBasicState;
		protected GameCharacterBasicState basicStateSpawn;
		protected GameCharacterBasicState basicStateRun;
		protected GameCharacterBasicState basicStateDeath;
		protected GameCharacterBasicState basicStateDeathCut;
		protected GameCharacterBasicState basicStateDeathNoCut;
		protected GameCharacterBasicState basicStateDeathFinished;
		protected GameCharacterBasicState basicStateNone;
		private bool active;

		/// <summary>
		/// Numeric ids for the locomotion states start above this base value. The seven ids run
		/// from 10001 (walk) to 10007 (none), so none of them equals 10000.
		/// </summary>
		public const int LOCOMOTION_STATE_ID_START = 10000;
		protected GameCharacterLocomotionState locomotionState;
		protected GameCharacterLocomotionState previousLocomotionState;
		protected GameCharacterLocomotionState locomotionStateWalk;
		protected GameCharacterLocomotionState locomotionStateWalkCustom;
		/// <summary>
		/// Only some locomotion states have an id constant: walk, jump, fly up, fall (next to the
		/// fly-down id), ghost jump, land and none.
		/// </summary>
		public const int LOCOMOTION_STATE_WALK_ID = 10001;
		protected GameCharacterLocomotionState locomotionStateJump;
		public const int LOCOMOTION_STATE_JUMP_ID = 10002;
		protected GameCharacterLocomotionState locomotionStateFlyUp;
		public const int LOCOMOTION_STATE_FLY_UP_ID = 10003;
		protected GameCharacterLocomotionState locomotionStateFall;
		public const int LOCOMOTION_STATE_FLY_DOWN_ID = 10004;
		protected GameCharacterLocomotionState locomotionStateGhostJump;
		public const int LOCOMOTION_STATE_GHOST_JUMP_ID = 10005;
		protected GameCharacterLocomotionState locomotionStateLand;
		public const int LOCOMOTION_STATE_LAND_ID = 10006;
		protected GameCharacterLocomotionState locomotionStateNone;
		public const int LOCOMOTION_STATE_NONE_ID = 10007;
		protected GameCharacterLocomotionState locomotionStateAirRecovery;
		protected GameCharacterLocomotionState locomotionStateEvade;
		protected GameCharacterLocomotionState locomotionStateFight;
		/// <summary>
		/// Knockdown states cover five phases (Up, Down, Twirl, Land, GetUp), each crossed with
		/// Launch or plain and with Front or Back, which gives twenty fields. They match the
		/// knockdown animation names above.
		/// </summary>
		protected GameCharacterLocomotionState locomotionStateKnockdownUpLaunchFront;
		protected GameCharacterLocomotionState locomotionStateKnockdownUpLaunchBack;
		protected GameCharacterLocomotionState locomotionStateKnockdownUpFront;
		protected GameCharacterLocomotionState locomotionStateKnockdownUpBack;
		protected GameCharacterLocomotionState locomotionStateKnockdownDownLaunchFront;
		protected GameCharacterLocomotionState locomotionStateKnockdownDownLaunchBack;
		protected GameCharacterLocomotionState locomotionStateKnockdownDownFront;
		protected GameCharacterLocomotionState locomotionStateKnockdownDownBack;
		protected GameCharacterLocomotionState locomotionStateKnockdownTwirlLaunchFront;
		protected GameCharacterLocomotionState locomotionStateKnockdownTwirlLaunchBack;
		protected GameCharacterLocomotionState locomotionStateKnockdownTwirlFront;
		protected GameCharacterLocomotionState locomotionStateKnockdownTwirlBack;
		protected GameCharacterLocomotionState locomotionStateKnockdownLandLaunchFront;
		protected GameCharacterLocomotionState locomotionStateKnockdownLandLaunchBack;
		protected GameCharacterLocomotionState locomotionStateKnockdownLandFront;
		protected GameCharacterLocomotionState locomotionStateKnockdownLandBack;
		protected GameCharacterLocomotionState locomotionStateKnockdownGetUpLaunchFront;
		protected GameCharacterLocomotionState locomotionStateKnockdownGetUpLaunchBack;
		protected GameCharacterLocomotionState locomotionStateKnockdownGetUpFront;
		protected GameCharacterLocomotionState locomotionStateKnockdownGetUpBack;
		protected GameCharacterLocomotionState locomotionStateKnockdownDeath;
		protected GameCharacterLocomotionState locomotionStateIdleDeath;
		protected GameCharacterLocomotionState locomotionStateGuardBreak;
		protected GameCharacterLocomotionState locomotionStateParryStandard;
		protected GameCharacterLocomotionState locomotionStateParryStandardStagger;
		protected GameCharacterLocomotionState locomotionStateParryFinisher;
		protected GameCharacterLocomotionState locomotionStateParryFinisherStagger;
		protected GameCharacterLocomotionState locomotionStateHeavyAttack;
		/// <summary>
		/// Stores the turn direction for the idle turn, which chooses between the turn_CW and
		/// turn_CCW animation names.
		/// </summary>
		private bool startIdleTurnClockwise;
		private System.Action actionEvade_;

		/// <summary>
		/// The squared constant below equals this one squared, 0.5 × 0.5 = 0.25. Comparing a
		/// sqrMagnitude with 0.25 tests the same 0.5 distance without taking a square root, so both
		/// values must be changed together.
		/// </summary>
		public const float attackPositionSyncMagnitude = 0.5f;
		public const float attackPositionSyncSqrMagnitude = 0.25f;
		/// <summary>
		/// Parry type codes: standard is 0 and finisher is 1.
		/// </summary>
		public const int PARRY_TYPE_STANDARD = 0;
		public const int PARRY_TYPE_FINISHER = 1;
		private System.Action<int, IWeaponHitboxOwner, bool> actionParry_;
		/// <summary>
		/// Static events are shared by every GameCharacter and outlive any one instance. A
		/// subscriber stays attached until it removes itself, and the GameCharacter argument tells
		/// it which character raised the event.
		/// </summary>
		private static System.Action<GameCharacter, int, IWeaponHitboxOwner> gameCharacterActionParry_;
		private System.Action<IWeaponHitboxOwner, float> actionGuardBlock_;
		private System.Action actionStartGuardBlock_;
		private System.Action actionStopGuardBlock_;
		/// <summary>
		/// Same static, per-character-argument pattern as gameCharacterActionParry_.
		/// </summary>
		private static System.Action<GameCharacter, IWeaponHitboxOwner, float> gameCharacterActionGuardBlock_;
		private System.Action<GameCharacter, Collectable> actionCollect_;

		/// <summary>
		/// The action and weapon layers follow the same current and previous pattern. The action
		/// layer has a none state and an external-action state, and the weapon layer has active and
		/// hidden states.
		/// </summary>
		protected GameCharacterActionState actionState;
		protected GameCharacterActionState previousActionState;
		protected GameCharacterActionState actionStateNone;
		protected ActionStateExternalAction actionStateExternalAction;
		protected GameCharacterWeaponState weaponState;
		protected GameCharacterWeaponState previousWeaponState;
		protected GameCharacterWeaponState weaponStateActive;
		protected GameCharacterWeaponState weaponStateHidden;

		/// <summary>
		/// Static add and remove hooks taking IInitializedFaction and ITargetable, two interfaces
		/// this class itself implements.
		/// </summary>
		private static System.Action<IInitializedFaction> actionAddInitializedFaction_;
		private static System.Action<IInitializedFaction> actionRemoveInitializedFaction_;
		private static System.Action<ITargetable> actionAddTargetable_;
		private static System.Action<ITargetable> actionRemoveTargetable_;
		private System.Action actionRemoveCurrentTargetable_;
		protected bool isDestroyed;

		/// <summary>
		/// SmoothPhysicalMovement, its velocity and its lerp are kept together as the state of one
		/// smoothing process. The stop distance is 0.001 and the speed is 7.
		/// </summary>
		private Vector3 SmoothPhysicalMovement;
		private Vector3 SmoothPhysicalMovement_Velocity;
		private float SmoothPhysicalMovement_Lerp;
		public const float SMOOTH_WALK_LERP_STOP_DISTANCE = 0.001f;
		public const float SMOOTH_WALK_LERP_SPEED = 7f;
		public bool FacingLeft;
		protected bool isOnSlope;
		protected float SlopeAngle;
		/// <summary>
		/// Facing codes are spaced by ten: default 0, clockwise 10, counter-clockwise 20.
		/// </summary>
		public const int FACING_DEFAULT = 0;
		public const int FACING_CLOCKWISE = 10;
		public const int FACING_COUNTER_CLOCKWISE = 20;
		/// <summary>
		/// The rotation stop distance is 0, while TransformRotationAngleDistanceMin below is 0.5.
		/// </summary>
		private const float ActiveGameTransformRotationAngleDistanceStop = 0f;
		private float startGameTransformRotationAngle;
		private float gameTransformRotationTime;
		private float gameTransformRotationTimeMultiplier;
		private const float TransformRotationAngleDistanceMin = 0.5f;
		private bool idleRotation;
		private const float ActiveGameVelocityVectorDistanceStop = 0.001f;
		public float ActiveGameRotationSlowDownSpeed;
		/// <summary>
		/// Mass range for the Rigidbody. UnmovableMass of 1000 is 100 times MaxMass of 10, so in a
		/// contact between the two, the heavier body is barely moved.
		/// </summary>
		public const float MinMass = 1f;
		public const float MaxMass = 10f;
		public const float UnmovableMass = 1000f;
		private const float VERY_SMALL_FLOAT = 0.01f;
		/// <summary>
		/// FreezeRotation locks rotation on all three axes. Together with FreezePositionX the body
		/// can move only along Y and Z, and the XZ variant leaves Y as the only free axis.
		/// </summary>
		public const RigidbodyConstraints RigidbodyConstraintsFreezePositionX = RigidbodyConstraints.FreezeRotation | RigidbodyConstraints.FreezePositionX;
		public const RigidbodyConstraints RigidbodyConstraintsFreezePositionXZ = RigidbodyConstraints.FreezeRotation | RigidbodyConstraints.FreezePositionX | RigidbodyConstraints.FreezePositionZ;
		private const float IDLE_ANIMATION_RADIUS2 = 0.01f;
		private const float SmoothMinDistance = 0.01f;
		private const float SmoothMinMove = 0.05f;
		/// <summary>
		/// Walk lerp rates: starting at 0.015 is three times faster than stopping at 0.005, and
		/// steady walking at 0.5 is a hundred times the stop rate.
		/// </summary>
		private const float WALK_LERP_STOP_SPEED = 0.005f;
		private const float WALK_LERP_START_WALK_SPEED = 0.015f;
		private const float WALK_LERP_WALK_SPEED = 0.5f;
		private float ActiveWalkLerp;
		/// <summary>
		/// The walk-idle blend value runs from 0 (walk) to 1 (idle). A value of 0.25 sits a quarter
		/// of the way from walk toward idle.
		/// </summary>
		private const float ANIMATION_FLOAT_WALK_IDLE_BLEND_IDLE_VALUE = 1f;
		private const float ANIMATION_FLOAT_WALK_IDLE_BLEND_WALK_VALUE = 0f;
		/// <summary>
		/// Four states for the walk lerp, spaced by ten: idle 0, increase 10, decrease 20 and walk
		/// 30. ActiveWalkLerpState holds one of them.
		/// </summary>
		private const int ACTIVE_WALK_LERP_STATE_IDLE = 0;
		private const int ACTIVE_WALK_LERP_STATE_INCREASE = 10;
		private const int ACTIVE_WALK_LERP_STATE_DECREASE = 20;
		private const int ACTIVE_WALK_LERP_STATE_WALK = 30;
		private int ActiveWalkLerpState;
		private Vector3 ActiveWalkLerpVector;

		/// <summary>
		/// Attack updates are held as delegates, one each for Update, FixedUpdate and after the
		/// attack finishes.
		/// </summary>
		private System.Action actionUpdateAttack_;
		private System.Action actionFixedUpdateAttack_;
		private System.Action actionUpdateAttackAfterFinish_;
		private bool isParryWindowStarted;
		private const float FutureHitsTimerMax = 10f;
		/// <summary>
		/// Earth's standard gravity, 9.81 m/s², with the sign pointing downward.
		/// </summary>
		private const float GravityForce = -9.81f;

		/// <summary>
		/// Initialization state: initialized, preloaded, the running preload coroutine and a
		/// callback for when initialization finishes.
		/// </summary>
		protected bool initialized;
		private bool preloaded;
		private Coroutine preloadCoroutine;
		private System.Action initializationFinishedAction;
		/// <summary>
		/// A playable-based crossfade helper, with its own initialized flag and the animator
		/// controller kept in mainAnimator.
		/// </summary>
		private CrossFadeAnimatorPlayable CrossFadeAnimator_;
		private AnimatorCullingMode initializedCullingMode;
		private bool firstTimeCullingModeStart;
		private bool crossfadeAnimatorInitialized;
		private RuntimeAnimatorController mainAnimator;

		/// <summary>
		/// Each cached position is paired with a frame number, so a cached value can be tied to the
		/// frame in which it was taken.
		/// </summary>
		private Vector3 cachedGroundPosition;
		private int lastCachedGroundPositionFrame;
		private Vector3 cachedPosition;
		private int lastCachedPositionFrame;
		private float lastGroundPositionY;
		/// <summary>
		/// VelocityMinimum of 0.001 is ten times VELOCITY_EPSILON of 0.0001, so the two thresholds
		/// are not interchangeable.
		/// </summary>
		private const float VelocityMinimum = 0.001f;
		private const float VelocityTimeMaximum = 0.1f;

		protected bool isLastHitAvailable;
		private const float LastHitHealth = 1f;
		private System.Action<int> actionHit_;
		private System.Action<bool> actionGuardHit_;

		/// <summary>
		/// Collision direction codes spaced by ten: unknown 0, up 10, down 20 and side 30.
		/// </summary>
		public const int COLLISION_TYPE_UNKNOWN = 0;
		public const int COLLISION_TYPE_UP = 10;
		public const int COLLISION_TYPE_DOWN = 20;
		public const int COLLISION_TYPE_SIDE = 30;
		public const float CEILING_ANGLE_DEGREES = 45f;
		/// <summary>
		/// Equal to CEILING_ANGLE_DEGREES converted to radians: 45 × π / 180 ≈ 0.7853982. The two
		/// constants must be kept in sync.
		/// </summary>
		public const float CEILING_ANGLE_RADIANS = 0.7853982f;

		/// <summary>
		/// Sixteen consecutive int codes from 0 to 15. A new code would need 16 to stay distinct.
		/// </summary>
		public const int HACK_START_KNOCKDOWN = 0;
		public const int HACK_START_PARRY_STANDARD = 1;
		public const int HACK_START_PARRY_FINISHER = 2;
		public const int HACK_START_PARRY_STANDARD_STAGGER = 3;
		public const int HACK_START_PARRY_FINISHER_STAGGER = 4;
		public const int HACK_HIDE_WEAPON = 5;
		public const int HACK_SHOW_WEAPON = 6;
		public const int HACK_START_CUSTOM_IDLE_ANIMATION = 7;
		public const int HACK_STOP_CUSTOM_IDLE_ANIMATION = 8;
		public const int HACK_NEAR_GOD_MODE = 9;
		public const int HACK_NEAR_DEATH = 10;
		public const int HACK_ADD_BUFF_ELECTRIFY = 11;
		public const int HACK_ADD_BUFF_GRENADE = 12;
		public const int HACK_ADD_BUFF_FORTIFY = 13;
		public const int HACK_ADD_BUFF_OVERCHARGE = 14;
		public const int HACK_ADD_BUFF_HASTE = 15;

		/// <summary>
		/// Static death and knockdown-land events are shared by all characters, while
		/// actionKnockdownLandInstance_ and actionLand_ are per instance.
		/// </summary>
		private static System.Action<GameCharacter> actionDeath_;
		private static System.Action<GameCharacter> actionKnockdownLand_;
		private System.Action<GameCharacter> actionKnockdownLandInstance_;
		private System.Action<GameCharacter> actionLand_;
		/// <summary>
		/// The ground search begins 0.4 above its start and reaches 15 units.
		/// </summary>
		public const float GroundSearchDistance = 15f;
		public const float GroundSearchBegin = 0.4f;
		private Vector3 previousUpdateHeightPosition;
		private bool previousUpdateHeightState;
		/// <summary>
		/// At 0.015 s this is just under one 60 Hz frame of about 0.01667 s (FRAME_RATE_TIME_60).
		/// </summary>
		private const float updateHeightTime = 0.015f;
		public const float GroundedHeight = 0.001f;

		private System.Action actionAttackInterrupted_;
		/// <summary>
		/// The attack start event exists both per instance and as a static shared across
		/// characters, with the same four-argument signature.
		/// </summary>
		private System.Action<GameCharacter, int, float, bool> actionStartAttack_;
		private static System.Action<GameCharacter, int, float, bool> gameCharacterActionStartAttack_;
		private System.Action<GameCharacter, int> actionStopAttack_;
		private static System.Action<GameCharacter> gameCharacterActionStartEvade_;
		private float LastAttackLenght;
		private bool isControlEnabled;
		/// <summary>
		/// A multicast delegate, so several listeners can be combined on it. Each one receives the
		/// character and the new control state.
		/// </summary>
		private System.Action<GameCharacter, bool> ControlChangedActions;
		private const float MaxSnapHeight = 0.5f;
		protected bool isInputHolded;
		private int Condition_LoopCount;
		/// <summary>
		/// Refresh times for combo state: walk 0.3, guard 0.5 and run 0.66.
		/// </summary>
		private const float RefreshPlayerComboState_Walk = 0.3f;
		private const float RefreshPlayerComboState_Run = 0.66f;
		private const float RefreshPlayerComboState_Guard = 0.5f;
		protected bool WillBeWalkAnimation;
		private bool isPressedParryControl;
		private const float CharacterColliderResize = 0f;
		private float maxWalkSpeedHorizontal;
		private float maxWalkSpeedVertical;
		/// <summary>
		/// The float value of 1/60, one frame at 60 frames per second.
		/// </summary>
		public const float FRAME_RATE_TIME_60 = 0.016666668f;
		/// <summary>
		/// A default cap of 30 for walk speed. isMaxWalkSpeedInitialized records whether the
		/// horizontal and vertical limits have been set.
		/// </summary>
		private const float MAX_WALK_SPEED_DEFAULT = 30f;
		private bool isMaxWalkSpeedInitialized;
		private bool ignoreNextStartParryStaggerAttack;

		/// <summary>
		/// Hit events come per instance and as static ones. The static
		/// gameCharacterActionHitDamage_ also passes the WeaponHitbox involved.
		/// </summary>
		private System.Action<GameCharacter, IWeaponHitboxOwner, float> actionHitTarget_;
		private System.Action<GameCharacter, float, float> actionRevieve_;
		private System.Action<Projectile, IWeaponHitboxOwner, float> actionHitTargetWithProjectile_;
		private static System.Action<GameCharacter, IWeaponHitboxOwner, float> gameCharacterActionHitTarget_;
		private System.Action<IWeaponHitboxOwner> actionKillTarget_;
		private System.Action<IWeaponHitboxOwner, int> actionFinisherKillTarget_;
		private System.Action<IWeaponHitboxOwner, int> actionHeavyAttackKillTarget_;
		private System.Action<GameCharacter, IWeaponHitboxOwner, float> actionHitDamage_;
		private System.Action<GameCharacter> actionKnockdown_;
		private static System.Action<GameCharacter, IWeaponHitboxOwner, WeaponHitbox, float> gameCharacterActionHitDamage_;
		/// <summary>
		/// Per-character counters kept next to the finisher-kill and heavy-attack-kill events.
		/// </summary>
		private int attackFinisherKillCounter;
		private int attackHeavyAttackKillCounter;
		private System.Action<IWeaponHitboxOwner, float> actionGuardHitTarget_;
		private static System.Action<GameCharacter, IWeaponHitboxOwner, float> gameCharacterActionGuardHitTarget_;

		/// <summary>
		/// Cached component references. initializedComponents records whether they have been looked
		/// up.
		/// </summary>
		private BuffComponent buffComponent_;
		private NetworkChild networkChild_;
		private bool initializedComponents;
		private NetworkObject networkObject_;
		private NetworkGameCharacter networkGameCharacter_;
		/// <summary>
		/// Networking flags kept as plain bools beside the Mirror-based network objects.
		/// </summary>
		private bool isNetworkGameCharacter_;
		private bool isNetworkOnline_;
		private RecordHit recordHit;

		[Tooltip("AudioSource for talk sounds")]
		public SFX.SFXManagerSource talkAudioSource;
		[Tooltip("Nazwa wyświetlana podczas mówienia")]
		public MassTextId talkName;

		// grafika
		private GameCharacterFaceAnimation gameCharacterFaceAnimation;

		[Tooltip("Id ataków dla prowokacji z weapon")]
		public int[] provocationAttacks;
		[Tooltip("Id ataków dla prowokacji bez weapon")]
		public int[] provocationNoWeaponAttacks;
		/// <summary>
		/// Int arrays kept next to the provocation attack id arrays, without the Tooltip the public
		/// ones have.
		/// </summary>
		int[] provocationAttacksNumber;
		int[] provocationNoWeaponAttacksNumber;


		private System.Action<int, int> actionProvocation_;

		/// <summary>
		/// Static start and stop events for parry finishers and heavy attacks, shared by every
		/// character.
		/// </summary>
		private static System.Action<GameCharacter> actionStartParryFinisher_;
		private static System.Action<GameCharacter> actionStopParryFinisher_;
		private static System.Action<GameCharacter> actionStartHeavyAttack_;
		private static System.Action<GameCharacter> actionStopHeavyAttack_;

		private GameCharacter.ActiveAttack activeAttack;
		private System.Action actionFightEnd_;
		private System.Action<GameCharacter> actionEvadeAttack_;

		/// <summary>
		/// An integer priority on each character, with no range enforced by the field itself.
		/// </summary>
		[Tooltip("Priorytet - przeciwnicy go używają do wyszukiwania")]
		public int priority;

		[Tooltip("Offsety dla Huda do podpinania np. dynamic hud elements")]
		public HudOffset[] hudOffsets;

		/// <summary>
		/// Separate server and client flags, so a host can have both set at the same time.
		/// </summary>
		private bool netServer;
		private bool netClient;
    }
}
