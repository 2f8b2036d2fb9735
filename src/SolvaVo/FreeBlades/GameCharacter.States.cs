/*
 * Character state layer: health, stamina and guard stamina with change callbacks, stagger and
 * evade timers, timing windows for the active attack, and a state machine with four slots (basic,
 * locomotion, action, weapon). Set* methods apply a value locally and then forward it through
 * networkGameCharacter when IsNetworkGameCharacter() holds; Synchronize* methods only apply it
 * locally. Each slot changes through a Start* helper that calls OnExit on the old state, records
 * it as previous and calls OnEnter on the new one. Frame, physics and trigger callbacks fan out to
 * the slots in a fixed order. InitStateMachine must create the state objects before
 * StartStateMachine, because the Start* helpers return false on a null state and leave the slot
 * unchanged.
 */
using HutongGames.PlayMaker;
using Mirror;
using UnityEngine;
using UnityEngine.AI;

namespace SolvaVo.FreeBlades
{
	public partial class GameCharacter : MonoBehaviour, ITargetable, IWeaponHitboxOwner, IWeaponHitTarget, IFactionMember, IBuffTarget, SolvaVo.Networking.INetworkChildBehaviour, IInitializer, IHudOffset, IInitializedFaction, IHpOwnerListener, IHPOwnerScore, IHpOwner, ExternalActionUser, ITalkTarget, ICollectableSpawner
	{
		#region public API

		/// <summary>
		/// Facing is one flag, so IsFacingRight is always its negation and there is no neutral
		/// facing.
		/// </summary>
		public bool IsFacingLeft()
		{
			return FacingLeft;
		}

		public bool IsFacingRight()
		{
			return !FacingLeft;
		}

		/// <summary>
		/// Returns true whenever z lies outside [_minPositionZ, _maxPositionZ], even if nothing is
		/// moved. The position is snapped only while Velocity.z still pushes further out. Example
		/// with min 0: z = -1 and Velocity.z = 2 leaves z at -1 and returns true; Velocity.z = -1
		/// snaps z to 0.
		/// </summary>
		public bool ClampPosition(float _minPositionY, float _maxPositionY, float _minPositionZ, float _maxPositionZ)
		{
			Vector3 worldPos = GetPosition();

			if (worldPos.z < _minPositionZ || worldPos.z > _maxPositionZ)
			{
				if (worldPos.z < _minPositionZ && Velocity.z < 0f)
				{
					worldPos.z = _minPositionZ;
					transform.position = worldPos;
				}
				else if (worldPos.z > _maxPositionZ && Velocity.z > 0f)
				{
					worldPos.z = _maxPositionZ;
					transform.position = worldPos;
				}

				return true;
			}

			return false;
		}

		/// <summary>
		/// Projects two points _borderZ either side of the character along z to screen space. If
		/// the lower point crosses the left pixel margin while moving toward -z, or the upper point
		/// crosses the right margin while moving toward +z, the screen x is clamped, a camera ray
		/// is cast through it, and z is solved back on the plane x = point.x. Only z is rewritten.
		/// </summary>
		public bool ClampPosition(Camera _gameCamera, float _borderZ, float _pixelBorderZ)
		{
			Vector3 worldPos = GetPosition();
			Vector3 posA = worldPos;
			posA.z -= _borderZ;
			Vector3 posB = worldPos;
			posB.z += _borderZ;

			Vector3 pA = _gameCamera.WorldToScreenPoint(posA);
			Vector3 pB = _gameCamera.WorldToScreenPoint(posB);

			if (pA.x < _pixelBorderZ && Velocity.z < 0f)
			{
				pA.x = _pixelBorderZ;
				Ray ray = _gameCamera.ScreenPointToRay(pA);
				// sl is the ray distance at which origin.x + sl * direction.x reaches the sample
				// point's x. Example: origin.x -10, direction.x 0.5, posA.x 0 gives sl 20; z is
				// then read at that distance and _borderZ is added back to turn the edge point
				// into the character centre.
				float sl = (posA.x - ray.origin.x) / ray.direction.x;
				posA.z = ray.origin.z + sl * ray.direction.z + _borderZ;
				worldPos.z = posA.z;
				transform.position = worldPos;
			}
			else if (pB.x > Screen.width - _pixelBorderZ && Velocity.z > 0f)
			{
				pB.x = Screen.width - _pixelBorderZ;
				Ray ray = _gameCamera.ScreenPointToRay(pB);
				float sl = (posB.x - ray.origin.x) / ray.direction.x;
				// Mirror of the left branch: the border is subtracted because posB sat _borderZ
				// ahead of the character.
				posB.z = ray.origin.z + sl * ray.direction.z - _borderZ;
				worldPos.z = posB.z;
				transform.position = worldPos;
			}

			return false;
		}

		public Vector3 GetVelocity()
		{
			return Velocity;
		}

		public float GetHp()
		{
			return HP;
		}

		public bool CanShowHp()
		{
			return IsAlive() && IsActive();
		}

		public void SetHp(float hp, HpChangeTypes HpChangeType = HpChangeTypes.Standard)
		{
			// Local apply first, then the network forward receives the same raw hp and change
			// type; the clamping happens inside SynchronizeHp.
			SynchronizeHp(hp, HpChangeType);
			if (IsNetworkGameCharacter())
				networkGameCharacter.NetworkSynchronizeHp(hp, HpChangeType);
		}

		public void SynchronizeHp(float hp, HpChangeTypes HpChangeType = HpChangeTypes.Standard)
		{
			// Clamps into [0, MaxHP]: with MaxHP 100, 130 becomes 100 and -5 becomes 0; NaN fails
			// both comparisons and becomes 0. Listeners are notified even when HP did not change.
			if (hp > MaxHP)
				HP = MaxHP;
			else if (hp > 0f)
				HP = hp;
			else
				HP = 0f;

			ActionSetHealth(HP, HpChangeType);
		}

		private void ActionSetHealth(float health, HpChangeTypes HpChangeType = HpChangeTypes.Standard)
		{
			actionSetHealth_?.Invoke(health, HpChangeType);
		}

		public void RegisterActionSetHealth(System.Action<float, HpChangeTypes> _event)
		{
			// Removing first means registering the same delegate twice leaves a single
			// subscription; removing a delegate that is not present does nothing.
			if (actionSetHealth_ != null)
				actionSetHealth_ -= _event;

			actionSetHealth_ += _event;
		}

		public void UnregisterActionSetHealth(System.Action<float, HpChangeTypes> _event)
		{
			actionSetHealth_ -= _event;
		}

		/// <summary>
		/// Listeners receive the current EvadeStagger, including negative values left by
		/// UpdateStaggerEvade.
		/// </summary>
		private void ActionEvadeStagger()
		{
			if (actionSetEvadeStagger_ != null)
				actionSetEvadeStagger_(EvadeStagger);
		}

		public void RegisterActionSetEvadeStagger(System.Action<float> _event)
		{
			if (actionSetEvadeStagger_ != null)
				actionSetEvadeStagger_ -= _event;

			actionSetEvadeStagger_ += _event;
		}

		public void UnregisterActionSetEvadeStagger(System.Action<float> _event)
		{
			actionSetEvadeStagger_ -= _event;
		}

		public void SetStamina(float stamina)
		{
			// Unlike guard stamina, no local listener is notified; the field is assigned before
			// the network forward, which takes no value argument.
			Stamina = stamina;
			if (IsNetworkGameCharacter())
				networkGameCharacter.NetworkSynchronizeStamina();
		}

		public void SynchronizeStamina(float stamina)
		{
			Stamina = stamina;
		}

		public void SetGuardStamina(float guardStamina)
		{
			// Listeners fire only when the value actually changes, but the network forward happens
			// on every call.
			float oldGuardStamina = GuardStamina;
			GuardStamina = guardStamina;

			if (oldGuardStamina != GuardStamina)
				ActionSetGuardStamina(GuardStamina);

			if (IsNetworkGameCharacter())
				networkGameCharacter.NetworkSynchronizeGuardStamina();
		}

		public void SynchronizeGuardStamina(float guardStamina)
		{
			float oldGuardStamina = GuardStamina;
			GuardStamina = guardStamina;

			if (oldGuardStamina != GuardStamina)
				ActionSetGuardStamina(GuardStamina);
		}

		private void ActionSetGuardStamina(float guardStamina)
		{
			actionSetGuardStamina_?.Invoke(guardStamina);
		}

		public void RegisterActionSetGuardStamina(System.Action<float> _event)
		{
			if (actionSetGuardStamina_ != null)
				actionSetGuardStamina_ -= _event;

			actionSetGuardStamina_ += _event;
		}

		public void UnregisterActionSetGuardStamina(System.Action<float> _event)
		{
			actionSetGuardStamina_ -= _event;
		}

		public void SynchronizeStopframe(float stopframe)
		{
			Stopframe = stopframe;
		}

		#endregion

		#region IGameCharacter

		public Hud.GcHudTypes HudType()
		{
			return GcHudType;
		}

		public GameObject GameCharacterHudOverride()
		{
			return GcHudOverride;
		}

		public Sprite GetUiAvatar()
		{
			return UiAvatar;
		}

		public Sprite GetUiAvatarInactive()
		{
			return UiAvatarInactive;
		}

		public Sprite GetUiDialogueAvatar()
		{
			return UiDialogueAvatar;
		}

		public float GetMaxHp()
		{
			return MaxHP;
		}

		#endregion

		#region commitment

		public Commitment Commitment
		{
			get
			{
				// Lazy GetComponent cache; while no Commitment component exists, every access
				// repeats the lookup.
				if (Commitment_ == null)
					Commitment_ = GetComponent<Commitment>();

				return Commitment_;
			}
		}

		public int CommitmentWait
		{
			get
			{
				// Each commitment value falls back to 0 when the character has no Commitment
				// component.
				if (Commitment != null)
					return Commitment.GetCommitmentWait();

				return 0;
			}
		}
		public int CommitmentAttack
		{
			get
			{
				if (Commitment != null)
					return Commitment.GetCommitmentAttack();

				return 0;
			}
		}
		public int CommitmentAttackSupport
		{
			get
			{
				if (Commitment != null)
					return Commitment.GetCommitmentAttackSupport();

				return 0;
			}
		}

		#endregion

		#region attack states

		public float GetAttackBufferTime(float attackBufferTime)
		{
			// Without a locomotion state no attack buffer applies, so 0 is returned rather than
			// the passed value.
			if (locomotionState != null)
				return locomotionState.GetAttackBufferTime(attackBufferTime);

			return 0;
		}

		public void InitParryFinishers()
		{
			if (HasParryFinishers())
				for (int i = parryFinishers.Length - 1; i >= 0; i--)
					parryFinishers[i].Init();
		}

		public bool HasParryFinishers()
		{
			return parryFinishers != null && parryFinishers.Length != 0;
		}

		/// <summary>
		/// Returns -1 when none are configured; otherwise Random.Range with int bounds excludes the
		/// upper bound, so Length 3 yields 0, 1 or 2.
		/// </summary>
		public int RandomParryFinisher()
		{
			if (parryFinishers == null || parryFinishers.Length == 0)
				return -1;

			return Random.Range(0, parryFinishers.Length);
		}

		/// <summary>
		/// The index is not range-checked, so it must be a valid index, for example one from
		/// RandomParryFinisher that is not -1.
		/// </summary>
		public ParryFinisherConfig GetParryFinisher(int parryFinisherNumber)
		{
			if (parryFinishers == null || parryFinishers.Length == 0)
				return null;

			return parryFinishers[parryFinisherNumber];
		}

		public void StartParryFinisherStartAnimation(int parryFinisherNumber, float CrossfadeDuration = 0f, float normalizedTime = 0f)
		{
			// Start animations clear WillBeWalkAnimation and end animations set it, so the flag
			// says whether walk follows the clip now starting.
			WillBeWalkAnimation = false;
			StartAnimation(parryFinishers[parryFinisherNumber].startAnimationHash, CrossfadeDuration, normalizedTime);
		}

		public void StartParryFinisherEndAnimation(int parryFinisherNumber, float CrossfadeDuration = 0f, float normalizedTime = 0f)
		{
			WillBeWalkAnimation = true;
			StartAnimation(parryFinishers[parryFinisherNumber].endAnimationHash, CrossfadeDuration, normalizedTime);
		}

		public void InitHeavyAttacks()
		{
			if (HasHeavyAttacks())
				for (int i = heavyAttacks.Length - 1; i >= 0; i--)
					heavyAttacks[i].Init();
		}

		public bool HasHeavyAttacks()
		{
			return heavyAttacks != null && heavyAttacks.Length != 0;
		}

		public int RandomHeavyAttack()
		{
			if (heavyAttacks == null || heavyAttacks.Length == 0)
				return -1;

			return Random.Range(0, heavyAttacks.Length);
		}

		/// <summary>
		/// Heavy attacks share ParryFinisherConfig with parry finishers and follow the same index
		/// rules.
		/// </summary>
		public ParryFinisherConfig GetHeavyAttack(int heavyAttackNumber)
		{
			if (heavyAttacks == null || heavyAttacks.Length == 0)
				return null;

			return heavyAttacks[heavyAttackNumber];
		}

		public void StartHeavyAttackStartAnimation(int heavyAttackNumber, float CrossfadeDuration = 0f, float normalizedTime = 0f)
		{
			WillBeWalkAnimation = false;
			StartAnimation(heavyAttacks[heavyAttackNumber].startAnimationHash, CrossfadeDuration, normalizedTime);
		}

		public void StartHeavyAttackEndAnimation(int heavyAttackNumber, float CrossfadeDuration = 0f, float normalizedTime = 0f)
		{
			WillBeWalkAnimation = true;
			StartAnimation(heavyAttacks[heavyAttackNumber].endAnimationHash, CrossfadeDuration, normalizedTime);
		}

		public virtual bool IsFallAvailable()
		{
			return true;
		}

		#endregion

		#region cache

		public CommitmentBuffer CommitmentBuffer
		{
			get
			{
				// The first access of either property runs InitializeComponents if it has not run
				// yet, so these can be read before any explicit initialization.
				if (!initializedComponents)
					InitializeComponents();

				return CommitmentBuffer_;
			}
		}

		public AiController AiController
		{
			get
			{
				if (!initializedComponents)
					InitializeComponents();

				return AiController_;
			}
		}

		private BoxCollider BodyBoxCollider
		{
			get
			{
				// Both collider caches stay null, and repeat the lookup, until the source collider
				// exists and carries the component.
				if (BodyBoxCollider_ == null && BodyCollider != null)
					BodyBoxCollider_ = BodyCollider.GetComponent<BoxCollider>();

				return BodyBoxCollider_;
			}
		}

		public CapsuleCollider CharacterCapsuleCollider
		{
			get
			{
				if (CharacterCapsuleCollider_ == null && CharacterCollider != null)
					CharacterCapsuleCollider_ = CharacterCollider.GetComponent<CapsuleCollider>();

				return CharacterCapsuleCollider_;
			}
		}

		public virtual Vector3 GetCharacterColliderCenter()
		{
			return CharacterColliderCenter;
		}

		public virtual float GetCharacterColliderRadius()
		{
			return CharacterColliderRadius;
		}

		public virtual float GetCharacterColliderHeight()
		{
			return CharacterColliderHeight;
		}

		#endregion

		#region Locomotion base

		public bool Air()
		{
			// Unlike Knockdown, this dereferences locomotionState without a null check, so it
			// needs a started state machine.
			return locomotionState.Air();
		}

		public bool IsAirAttack()
		{
			// Air attacks are decided by height, not by the locomotion state that Air() reports.
			return IsOverAttackHeight();
		}

		public bool Evade()
		{
			return locomotionState.Evade();
		}

		#endregion

		#region stagger

		public bool Stagger
		{
			get
			{
				return Stagger_;
			}
			set
			{
				Stagger_ = value;
			}
		}

		public void RefreshStagger()
		{
			// Stagger only reflects the timers when this runs; a value assigned directly to
			// Stagger stays until the next refresh.
			Stagger = IsStaggerAttack() || IsStaggerMove();
		}

		public bool IsStaggerAttack()
		{
			return Stagger_Attack > 0f;
		}

		public void SetStaggerAttack(float _value)
		{
			Stagger_Attack = _value;
		}

		public void ResetStaggerAttack()
		{
			Stagger_Attack = 0f;
		}

		/// <summary>
		/// Timers count down with no floor; Is* checks use &gt; 0, so 0.3 minus an elapsed 0.5
		/// gives -0.2 and reads as not staggered.
		/// </summary>
		private void UpdateStaggerAttack(float _time)
		{
			Stagger_Attack -= _time;
		}

		public bool IsStaggerMove()
		{
			return Stagger_Move > 0f;
		}

		public void SetStaggerMove(float _value)
		{
			Stagger_Move = _value;
		}

		public void ResetStaggerMove()
		{
			Stagger_Move = 0f;
		}

		private void UpdateStaggerMove(float _time)
		{
			Stagger_Move -= _time;
		}

		#endregion

		#region anticipation

		/// <summary>
		/// Always takes the local path through SynchronizeSetAnticipation.
		/// </summary>
		public void SetAnticipation(float anticipation, bool synchronize)
		{
			SynchronizeSetAnticipation(anticipation);
		}

		public void SynchronizeSetAnticipation(float anticipation)
		{
			Anticipation = anticipation;

			// Positive anticipation is divided by the AttackSpeed multiplier, starting from a base
			// of 1. Example: 0.6 with a multiplier of 1.5 becomes 0.4. Zero or negative values are
			// stored unscaled.
			if (Anticipation > 0f)
			{
				Anticipation /= buffComponent.ModifyFloatParameter((int)BuffTable.BuffTypes.AttackSpeed, 1f, this, this);
			}
		}

		#endregion

		#region force

		public bool Knockdown()
		{
			return locomotionState != null && locomotionState.Knockdown();
		}

		public bool KnockdownBack()
		{
			return locomotionState != null && locomotionState.KnockdownBack();
		}

		public bool KnockdownGetUp()
		{
			// Unlike Knockdown and KnockdownBack, this needs a non-null locomotionState.
			return locomotionState.KnockdownGetUp();
		}

		public bool IgnoreTakeHit
		{
			get
			{
				return IgnoreTakeHit_;
			}
			set
			{
				IgnoreTakeHit_ = value;
			}
		}

		public bool ForcePositive
		{
			get
			{
				return ForcePositive_;
			}
			set
			{
				ForcePositive_ = value;
			}
		}

		public bool IsPhysicsForce()
		{
			return Force > 0f;
		}

		public void SetForce(float force)
		{
			// Set and Synchronize are identical for force; neither forwards over the network,
			// unlike SetHp.
			Force = force;
		}

		public void SynchronizeForce(float force)
		{
			Force = force;
		}

		public void SetForceUp(float _forceUp)
		{
			ForceUp = _forceUp;
		}

		public void SynchronizeForceUp(float forceUp)
		{
			ForceUp = forceUp;
		}

		#endregion

		#region attack states - active attack

		public void ResetActiveAttackTimer()
		{
			ActiveAttackTimer = 0f;
		}

		public bool IsAttackActive()
		{
			// An attack counts as active while its timer runs or while anticipation is still
			// pending before it.
			return ActiveAttackTimer > 0f || Anticipation > 0f;
		}

		public bool IsAttackStateActive()
		{
			// States are compared by reference, so only the exact instances built by the Init*
			// methods match.
			return locomotionState != null && locomotionState == locomotionStateFight;
		}

		public bool IsGuardActive()
		{
			return locomotionState != null && locomotionState.Guard();
		}

		public bool IsGuardBreakActive()
		{
			return locomotionStateGuardBreak != null && locomotionState == locomotionStateGuardBreak;
		}

		public bool IsParryStandardActive()
		{
			return locomotionStateParryStandard != null && locomotionState == locomotionStateParryStandard;
		}

		public bool IsParryFinisherActive()
		{
			return locomotionStateParryFinisher != null && locomotionState == locomotionStateParryFinisher;
		}

		public bool IsHeavyAttackActive()
		{
			return locomotionStateHeavyAttack != null && locomotionState == locomotionStateHeavyAttack;
		}

		public bool IsParryStandardStaggerActive()
		{
			return locomotionStateParryStandardStagger != null && locomotionState == locomotionStateParryStandardStagger;
		}

		public bool IsParryFinisherStaggerActive()
		{
			return locomotionStateParryFinisherStagger != null && locomotionState == locomotionStateParryFinisherStagger;
		}

		/// <summary>
		/// Each window opens once ActiveAttackTimer falls to or below the active attack's
		/// threshold. Example: ComboHitTime 0.4 permits the next hit at timer 0.4 and below.
		/// </summary>
		public bool CanStartNextComboHit()
		{
			return ActiveAttackTimer <= activeAttack.ComboHitTime;
		}

		public bool CanStartNewCombo()
		{
			return ActiveAttackTimer <= activeAttack.NewComboTime;
		}

		public bool CanStartAttackMove()
		{
			return ActiveAttackTimer <= activeAttack.MoveTime;
		}

		public bool CanStartAttackGuard()
		{
			return ActiveAttackTimer <= activeAttack.GuardTime;
		}

		public bool CanStartAttackEvade()
		{
			return ActiveAttackTimer <= activeAttack.EvadeTime;
		}

		public bool CanStartAttackJump()
		{
			return ActiveAttackTimer <= activeAttack.JumpTime;
		}

		public bool CanBufferAttackButton()
		{
			// Buffering is allowed with no running attack, or once the timer drops below Length -
			// ButtonBuffer. Example: Length 1.2 and ButtonBuffer 0.3 allow buffering while the
			// timer is under 0.9.
			return ActiveAttackTimer <= 0f || ActiveAttackTimer < AttacksKonfig.Attacks[ActiveAttackId].Length - AttacksKonfig.Attacks[ActiveAttackId].ButtonBuffer;
		}

		public bool CanStartAttackIdleCrossfade()
		{
			return ActiveAttackTimer <= AttacksKonfig.Attacks[ActiveAttackId].IdleCrossfade;
		}

		public float GetActiveAttackIdleCrossfade()
		{
			return AttacksKonfig.Attacks[ActiveAttackId].IdleCrossfade;
		}

		public float GetActiveAttackMoveCrossfade()
		{
			return AttacksKonfig.Attacks[ActiveAttackId].MoveCrossfade;
		}

		public float GetActiveAttackMoveNormalizedTime()
		{
			return AttacksKonfig.Attacks[ActiveAttackId].MoveNormalizedTime;
		}

		public bool GetHeavyAttackSlash()
		{
			// The curve is sampled at Length - ActiveAttackTimer, so with Length 1 and timer 0.25
			// it reads t = 0.75; values above 0.5 mean slashing.
			return AttacksKonfig.Attacks[ActiveAttackId].HeavyAttackSlash.Evaluate(AttacksKonfig.Attacks[ActiveAttackId].Length - ActiveAttackTimer) > 0.5f;
		}

		#endregion

		#region evade states

		public bool IsStaggerEvade()
		{
			return EvadeStagger > 0f;
		}

		public void SetStaggerEvade(float _value)
		{
			// Positive durations pass through the EvadeSpeed buff modifier; zero or negative ones
			// are stored as given. Every change, including each countdown tick, notifies
			// listeners.
			if (_value > 0f)
				EvadeStagger = buffComponent.ModifyFloatParameter((int)BuffTable.BuffTypes.EvadeSpeed, _value, this, this);
			else
				EvadeStagger = _value;
			ActionEvadeStagger();
		}

		public void ResetStaggerEvade()
		{
			EvadeStagger = 0f;
			ActionEvadeStagger();
		}

		private void UpdateStaggerEvade(float _time)
		{
			EvadeStagger -= _time;
			ActionEvadeStagger();
		}

		#endregion

		#region ExternalActionUser

		public ComboConfig.ComboType GetPlayerComboState()
		{
			return PlayerComboState;
		}

		#endregion

		#region attack properties

		/// <summary>
		/// These properties read and write fields of activeAttack, so the AttacksKonfig lookups
		/// above all use activeAttack.AttackId.
		/// </summary>
		protected int ActiveAttackId
		{
			get
			{
				return activeAttack.AttackId;
			}
			set
			{
				activeAttack.AttackId = value;
			}
		}

		private int ActiveHitId
		{
			get
			{
				return activeAttack.HitId;
			}
			set
			{
				activeAttack.HitId = value;
			}
		}

		private int ActiveHitForceId
		{
			get
			{
				return activeAttack.HitForceId;
			}
			set
			{
				activeAttack.HitForceId = value;
			}
		}

		private float HitTime
		{
			get
			{
				return activeAttack.HitTime;
			}
			set
			{
				activeAttack.HitTime = value;
			}
		}

		protected float ActiveAttackAngle
		{
			get
			{
				return activeAttack.Angle;
			}
			set
			{
				activeAttack.Angle = value;
			}
		}

		private int ActiveProjectileId
		{
			get
			{
				return activeAttack.ProjectileId;
			}
			set
			{
				activeAttack.ProjectileId = value;
			}
		}

		#endregion

		#region state mechine

		protected virtual void InitStateMachine()
		{
			// The flag makes repeated calls a no-op, so the state objects, and the previous-state
			// links, are built once.
			if (stateMachineInitialized)
				return;

			stateMachineInitialized = true;

			InitBasicStates();
			InitLocomotionStates();
			InitActionStates();
			InitWeaponStates();
		}

		public static void AwakePlayMaker(PlayMakerFSM fsm)
		{
			fsm.enabled = true;
		}

		/// <summary>
		/// Custom walk is removed before walk starts, so the default walk state is entered; action
		/// and weapon slots start after locomotion.
		/// </summary>
		protected virtual void StartStateMachine()
		{
			StartBasicStateSpawn();
			RemoveLocomotionStateWalkCustom();
			StartLocomotionStateWalk(-10);
			StartActionStateNone();
			StartWeaponStateDefault();
		}

		protected virtual void OnUpdateStateMachine(float time)
		{
			// Slots update in the order basic, locomotion, action, weapon every frame; a null slot
			// is skipped.
			if (basicState != null)
				basicState.OnUpdate(time);

			if (locomotionState != null)
				locomotionState.OnUpdate(time);

			if (actionState != null)
				actionState.OnUpdate(time);

			if (weaponState != null)
				weaponState.OnUpdate(time);
		}

		protected virtual void OnLateUpdateStateMachine(float time)
		{
			if (basicState != null)
				basicState.OnLateUpdate(time);

			if (locomotionState != null)
				locomotionState.OnLateUpdate(time);

			if (actionState != null)
				actionState.OnLateUpdate(time);

			if (weaponState != null)
				weaponState.OnLateUpdate(time);
		}

		protected virtual void OnFixedUpdateStateMachine(float time)
		{
			if (basicState != null)
				basicState.OnFixedUpdate(time);

			if (locomotionState != null)
				locomotionState.OnFixedUpdate(time);

			if (actionState != null)
				actionState.OnFixedUpdate(time);

			if (weaponState != null)
				weaponState.OnFixedUpdate(time);
		}

		/// <summary>
		/// Collision, controller and trigger events reach only the basic, locomotion and action
		/// slots; the weapon slot is not notified.
		/// </summary>
		protected virtual void DoCollisionEnterStateMachine(Collision collisionInfo)
		{
			if (basicState != null)
				basicState.DoCollisionEnter(collisionInfo);

			if (locomotionState != null)
				locomotionState.DoCollisionEnter(collisionInfo);

			if (actionState != null)
				actionState.DoCollisionEnter(collisionInfo);
		}

		protected virtual void DoCollisionExitStateMachine(Collision collisionInfo)
		{
			if (basicState != null)
				basicState.DoCollisionExit(collisionInfo);

			if (locomotionState != null)
				locomotionState.DoCollisionExit(collisionInfo);

			if (actionState != null)
				actionState.DoCollisionExit(collisionInfo);
		}

		protected virtual void DoCollisionStayStateMachine(Collision collisionInfo)
		{
			if (basicState != null)
				basicState.DoCollisionStay(collisionInfo);

			if (locomotionState != null)
				locomotionState.DoCollisionStay(collisionInfo);

			if (actionState != null)
				actionState.DoCollisionStay(collisionInfo);
		}

		protected virtual void DoControllerColliderHitStateMachine(ControllerColliderHit collider)
		{
			if (basicState != null)
				basicState.DoControllerColliderHit(collider);

			if (locomotionState != null)
				locomotionState.DoControllerColliderHit(collider);

			if (actionState != null)
				actionState.DoControllerColliderHit(collider);
		}

		protected virtual void DoTriggerEnterStateMachine(Collider other)
		{
			if (basicState != null)
				basicState.DoTriggerEnter(other);

			if (locomotionState != null)
				locomotionState.DoTriggerEnter(other);

			if (actionState != null)
				actionState.DoTriggerEnter(other);
		}

		protected virtual void DoTriggerExitStateMachine(Collider other)
		{
			if (basicState != null)
				basicState.DoTriggerExit(other);

			if (locomotionState != null)
				locomotionState.DoTriggerExit(other);

			if (actionState != null)
				actionState.DoTriggerExit(other);
		}

		protected virtual void DoTriggerStayStateMachine(Collider other)
		{
			if (basicState != null)
				basicState.DoTriggerStay(other);

			if (locomotionState != null)
				locomotionState.DoTriggerStay(other);

			if (actionState != null)
				actionState.DoTriggerStay(other);
		}

		#endregion

		#region basic state

		protected virtual void InitBasicStates()
		{
			// Slots are cleared without calling OnExit, so re-running this drops the old state
			// objects silently.
			basicState = null;
			previousBasicState = null;

			InitBasicStateSpawn();
			InitBasicStateRun();
			InitBasicStateDeath();
			InitBasicStateDeathCut();
			InitBasicStateDeathFinished();
			InitBasicStateNone();
		}

		protected virtual bool StartBasicState(GameCharacterBasicState _basicState)
		{
			// A null state is rejected and the current one stays. Starting the state already
			// active calls OnExit then OnEnter on the same object and makes previous equal
			// current.
			if (_basicState == null)
				return false;

			if (basicState != null)
				basicState.OnExit();

			previousBasicState = basicState;
			basicState = _basicState;
			basicState.OnEnter();
			return true;
		}

		public void InitBasicStateSpawn()
		{
			basicStateSpawn = new BasicStateSpawn();
			basicStateSpawn.Owner = this;
		}

		public bool StartBasicStateSpawn()
		{
			return StartBasicState(basicStateSpawn);
		}

		public void InitBasicStateRun()
		{
			basicStateRun = new BasicStateRun();
			basicStateRun.Owner = this;
		}

		public bool StartBasicStateRun()
		{
			return StartBasicState(basicStateRun);
		}

		public void InitBasicStateDeath()
		{
			basicStateDeath = new BasicStateDeath();
			basicStateDeath.Owner = this;
		}

		public bool StartBasicStateDeath()
		{
			return StartBasicState(basicStateDeath);
		}

		public void InitBasicStateDeathCut()
		{
			basicStateDeathCut = new BasicStateDeathCut();
			basicStateDeathCut.Owner = this;
		}

		public bool StartBasicStateDeathCut()
		{
			return StartBasicState(basicStateDeathCut);
		}

		/// <summary>
		/// InitBasicStates does not call this, so StartBasicStateDeathNoCut returns false unless
		/// this runs first.
		/// </summary>
		public void InitBasicStateDeathNoCut()
		{
			basicStateDeathNoCut = new BasicStateDeathNoCut();
			basicStateDeathNoCut.Owner = this;
		}

		public bool StartBasicStateDeathNoCut()
		{
			return StartBasicState(basicStateDeathNoCut);
		}

		public void InitBasicStateDeathFinished()
		{
			basicStateDeathFinished = new BasicStateDeathFinished();
			basicStateDeathFinished.Owner = this;
		}

		public bool StartBasicStateDeathFinished()
		{
			return StartBasicState(basicStateDeathFinished);
		}

		public void InitBasicStateNone()
		{
			basicStateNone = new BasicStateNone();
			basicStateNone.Owner = this;
		}

		public bool StartBasicStateNone()
		{
			return StartBasicState(basicStateNone);
		}

		public bool IsDeathState()
		{
			// Death is decided by the current basic state's Death(), not by HP.
			return basicState != null && basicState.Death();
		}

		#endregion

		#region Death & Activate

		public bool IsAlive()
		{
			// Alive needs both positive HP and a basic state that is not a death state.
			return HP > 0f && !IsDeathState();
		}

		public bool Revive(float healthPercent)
		{
			// Only a dead character can be revived. HP becomes MaxHP * healthPercent through SetHp
			// with the Reset type, so it is clamped and forwarded. Example: MaxHP 200 and 0.25
			// give 50; 0 gives 0 HP, and IsAlive still fails.
			if (IsAlive())
				return false;

			StartBasicStateNone();
			SetHp(MaxHP * healthPercent, HpChangeTypes.Reset);
			ResetPlayerParameters();
			StartBasicStateNone();
			StartActionStateNone();
			StartWeaponStateDefault();
			StartLocomotionStateAfterRevive();
			return true;
		}

		public void StartLocomotionStateAfterRevive()
		{
			// Picks the get-up state matching the landing pose currently playing; the die idle
			// pose gets up as a back landing, and anything else returns to walk.
			if (IsDieIdleAnimationPlaying())
				StartLocomotionStateKnockdownGetUpBack();

			else if (IsKnockdownLaunchFrontLandAnimationPlaying())
				StartLocomotionStateKnockdownGetUpLaunchFront();

			else if (IsKnockdownLaunchBackLandAnimationPlaying())
				StartLocomotionStateKnockdownGetUpLaunchBack();

			else if (IsKnockdownFrontLandAnimationPlaying())
				StartLocomotionStateKnockdownGetUpFront();

			else if (IsKnockdownBackLandAnimationPlaying())
				StartLocomotionStateKnockdownGetUpBack();

			else
				StartLocomotionStateWalk(0);
		}

		public void StartReviveStartAnimation(float crossfadeTime)
		{
			StartAnimation(ANIMATION_REVIVE_START_HASH, crossfadeTime, 0f);
		}

		public bool IsReviveStartAnimationPlaying()
		{
			return IsAnimationPlaying(ANIMATION_REVIVE_START_HASH);
		}

		public bool IsReviveLoopAnimationPlaying()
		{
			return IsAnimationPlaying(ANIMATION_REVIVE_LOOP_HASH);
		}

		public void StartReviveEndAnimation(float crossfadeTime)
		{
			// The end clip only starts from the start or loop clip, so calling it otherwise does
			// nothing.
			if (IsAnimationPlaying(ANIMATION_REVIVE_START_HASH) || IsAnimationPlaying(ANIMATION_REVIVE_LOOP_HASH))
				StartAnimation(ANIMATION_REVIVE_END_HASH, crossfadeTime, 0f);
		}

		public bool Heal(float health, bool add, bool usePercent)
		{
			if (!IsAlive())
				return false;

			if (health <= 0f)
				return false;

			// Example with MaxHP 100 and HP 40: health 0.3 with usePercent becomes 30; with add it
			// becomes 70; without add it becomes max(40, 30) = 40, so it returns false. A heal
			// never lowers HP.
			float oldHp = HP;
			float newHp = health;
			if (usePercent)
				newHp *= MaxHP;

			if (add)
				newHp += HP;
			else
				newHp = Mathf.Max(HP, newHp);

			newHp = Mathf.Min(newHp, MaxHP);
			SetHp(newHp, HpChangeTypes.Standard);

			return newHp != oldHp;
		}

		/// <summary>
		/// Unlike Heal, this can lower HP, but health &lt;= 0 is rejected, so it cannot kill; the
		/// result is still capped at MaxHP.
		/// </summary>
		public bool SetHealth(float health, bool usePercent)
		{
			if (!IsAlive())
				return false;

			if (health <= 0f)
				return false;

			float oldHp = HP;
			float newHp = health;

			if (usePercent)
				newHp *= MaxHP;

			newHp = Mathf.Min(newHp, MaxHP);
			SetHp(newHp, HpChangeTypes.Standard);

			return newHp != oldHp;
		}

		public void Activate()
		{
			active = true;

			// The talk audio source is moved back to the character's origin on activation.
			SFX.SFXManagerSource source = GetTalkAudioSource();
			if (source != null)
				source.transform.localPosition = Vector3.zero;

			if (IsNetworkGameCharacter())
				networkGameCharacter.ResetInputMoveVelocity();
		}

		public void Deactivate()
		{
			active = false;
		}

		public virtual bool IsActive()
		{
			// All four conditions must hold: not destroyed, object present, active in the
			// hierarchy and the active flag set.
			return !isDestroyed && gameObject != null && gameObject.activeInHierarchy && active;
		}

		#endregion

		#region hud

		public virtual bool CanShowHudRender()
		{
			// The HUD render shows only while the character is inactive.
			return !IsActive();
		}

		#endregion

		#region skin cut

		public void SynchronizeSkinCutPiece(SkinCut_Piece SkinCut_Piece, bool IsGrounded, bool positive)
		{
			locomotionState.SynchronizeSkinCutPiece(SkinCut_Piece, IsGrounded, positive);
		}

		#endregion

		#region locomotion

		protected virtual void InitLocomotionStates()
		{
			// Current and previous are cleared before rebuilding, so no OnExit runs on the old
			// instances.
			locomotionState = null;
			previousLocomotionState = null;

			InitLocomotionStateWalk(isRunStopAvailable, isGuardAvailable, isIdleWaitAvailable, isIdleTurnAvailable);
			InitLocomotionStateJump();
			InitLocomotionStateFlyUp();
			InitLocomotionStateFall();
			InitLocomotionStateGhostJump();
			InitLocomotionStateLand();
			InitLocomotionStateAirRecovery();
			InitLocomotionStateNone();
			InitLocomotionStateEvade();
			InitLocomotionStateFight(isAttackSnapAvailable);

			InitLocomotionStateKnockdownUpLaunchFront();
			InitLocomotionStateKnockdownUpLaunchBack();
			InitLocomotionStateKnockdownUpFront();
			InitLocomotionStateKnockdownUpBack();
			InitLocomotionStateKnockdownDownLaunchFront();
			InitLocomotionStateKnockdownDownLaunchBack();
			InitLocomotionStateKnockdownDownFront();
			InitLocomotionStateKnockdownDownBack();
			InitLocomotionStateKnockdownTwirlLaunchFront();
			InitLocomotionStateKnockdownTwirlLaunchBack();
			InitLocomotionStateKnockdownTwirlBack();
			InitLocomotionStateKnockdownTwirlFront();
			InitLocomotionStateKnockdownLandLaunchFront();
			InitLocomotionStateKnockdownLandLaunchBack();
			InitLocomotionStateKnockdownLandFront();
			InitLocomotionStateKnockdownLandBack();
			InitLocomotionStateKnockdownGetUpLaunchFront();
			InitLocomotionStateKnockdownGetUpLaunchBack();
			InitLocomotionStateKnockdownGetUpFront();
			InitLocomotionStateKnockdownGetUpBack();
			InitLocomotionStateKnockdownDeath();
			InitLocomotionStateIdleDeath();
			InitLocomotionStateGuardBreak(true);
			InitLocomotionStateParryStandard();
			InitLocomotionStateParryStandardStagger(true);
			InitLocomotionStateParryFinisher();
			InitLocomotionStateParryFinisherStagger(true);
			InitLocomotionStateHeavyAttack();
		}

		public bool IsLocomotionStateChanged()
		{
			// Reports a change whenever either side is null, so the first state ever entered
			// counts as a change.
			return previousLocomotionState == null || locomotionState == null || previousLocomotionState != locomotionState;
		}

		/// <summary>
		/// Same transition rules as StartBasicState: null is rejected, OnExit runs before the swap,
		/// and OnEnter runs after.
		/// </summary>
		protected virtual bool StartLocomotionState(GameCharacterLocomotionState _locomotionState)
		{
			if (_locomotionState == null)
				return false;

			if (locomotionState != null)
				locomotionState.OnExit();

			previousLocomotionState = locomotionState;
			locomotionState = _locomotionState;
			locomotionState.OnEnter();
			return true;
		}

		#endregion
	}
}
