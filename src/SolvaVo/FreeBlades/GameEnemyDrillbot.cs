/*
 * Runs a multi-part boss enemy built from one central armor part and a set of legs, which are
 * reset and buff-updated together with it. A four-value phase (Standard, Attacking, Dizzy, Dying)
 * is stored locally. StartState hands phase changes to the network player, while
 * SynchronizeStartState applies them and starts the destroy cutscene on Dying. On each
 * state-machine tick, RunState grows the collider that belongs to the current phase, shrinks the
 * other two, and requests Dying once the enemy is no longer alive. When a leg is destroyed, its
 * animator flag is set, its cutscene plays and the Dizzy FSM state starts; the phase byte travels
 * in full serialization.
 */
using System.Runtime.CompilerServices;
using Mirror;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.Events;

namespace SolvaVo.FreeBlades
{
	public class GameEnemyDrillbot : GameEnemy
	{
		/// <summary>
		/// Blocked attack tags: if a hit's buff array carries any of these tags, AddDamage returns
		/// 0 for that hit.
		/// </summary>
		[AttackTagId(1)]
		[Tooltip("Tagi ataków, które nie mogą zadać obrażenia")]
		public int[] noAttackHitTags = new int[0];
		/// <summary>
		/// Every element must be assigned, because reset, the buff hooks and the leg-destroy
		/// animation loop index each entry without a null check.
		/// </summary>
		[Tooltip("Nogi drillbota")]
		[SerializeField]
		private GameEnemyDrillbotLeg[] DrillbotLegs = new GameEnemyDrillbotLeg[4];
		[Tooltip("Zbroja drillbota")]
		[SerializeField]
		private GameEnemyDrillbotCentral DrillbotCentral;
		public const string FSM_STATE_DIZZY = "Dizzy";
		[SerializeField]
		private CutsceneTimeline CutsceneDestroy;
		[Tooltip("Collider nie pozwalający wejść na drillbota podczas zwykłej walki")]
		[SerializeField]
		private Collider standardCollider;
		[Tooltip("Czas pokazywania colliderów podczas standard stanu")]
		[SerializeField]
		private float standardCollisionShowTime = 1f;
		[Tooltip("Czas chowania colliderów podczas standard stanu")]
		[SerializeField]
		private float standardCollisionHideTime = 1f;
		/// <summary>
		/// Current scale factor of the standard collider, kept between 0 (scaled to nothing and
		/// disabled) and 1 (full size) by UpdateColliderSize.
		/// </summary>
		private float currentStandardColliderSize;
		[Tooltip("Collider pozwalający wejść na drillbota podczas stanu dizzy i dying")]
		[SerializeField]
		public Collider dizzyCollider;
		[Tooltip("Czas pokazywania colliderów podczas dizzy stanu")]
		[SerializeField]
		private float dizzyCollisionShowTime = 1f;
		[Tooltip("Czas chowania colliderów podczas dizzy stanu")]
		[SerializeField]
		private float dizzyCollisionHideTime = 1f;
		/// <summary>
		/// The same 0..1 scale factor, for the dizzy collider.
		/// </summary>
		private float currentDizzyColliderSize;
		[Tooltip("Collider nie pozwalający wejść na drillbota podczas ataku")]
		[SerializeField]
		public Collider attackCollider;
		[Tooltip("Czas pokazywania colliderów podczas attack stanu")]
		[SerializeField]
		private float attackCollisionShowTime = 1f;
		[Tooltip("Czas chowania colliderów podczas attack stanu")]
		[SerializeField]
		private float attackCollisionHideTime = 1f;
		/// <summary>
		/// The same 0..1 scale factor, for the attack collider.
		/// </summary>
		private float currentAttackColliderSize;
		[Tooltip("Czas pokazywania colliderów podczas dying stanu")]
		[SerializeField]
		private float dyingCollisionShowTime = 1f;
		[Tooltip("Czas chowania colliderów podczas dying stanu")]
		[SerializeField]
		private float dyingCollisionHideTime = 1f;
		[Tooltip("Collidery ground na Drillbocie które mają nie collidować z WalkColliderem")]
		[SerializeField]
		private Collider[] groundColliders = new Collider[0];

		/// <summary>
		/// Current phase; it is assigned only in SynchronizeStartState and is read by RunState on
		/// each tick and by the legs.
		/// </summary>
		private State state;

		public enum State
		{
			Standard = 0,
			Attacking = 1,
			Dizzy = 2,
			Dying = 3,
		}

		protected override void InitLocomotionStates()
		{
			locomotionState = null;
			previousLocomotionState = null;
			InitLocomotionStateWalk(isRunStopAvailable, isGuardAvailable, isIdleWaitAvailable, isIdleTurnAvailable);
			InitLocomotionStateNone();
			InitLocomotionStateFight(isAttackSnapAvailable);
		}

		public override bool IsFallAvailable()
		{
			return false;
		}

		protected override void InitBasicStates()
		{
			basicState = null;
			previousBasicState = null;
			InitBasicStateSpawn();
			InitBasicStateRun();
			InitBasicStateDeathNoCut();
			InitBasicStateNone();
		}

		/// <summary>
		/// Both reset paths restore the parts and set the phase to Standard directly, without the
		/// network request that StartState makes.
		/// </summary>
		public override void ResetPlayer()
		{
			base.ResetPlayer();
			ResetParts();
			SynchronizeStartState(State.Standard);
		}

		public override void ResetPlayerParameters()
		{
			base.ResetPlayerParameters();
			ResetParts();
			SynchronizeStartState(State.Standard);
		}

		/// <summary>
		/// Runs the base state machine first, then the phase-specific collider and death handling
		/// for the same time step.
		/// </summary>
		protected override void OnUpdateStateMachine(float time)
		{
			base.OnUpdateStateMachine(time);
			RunState(time);
		}

		public override void InitAnimationParametersHash()
		{
			base.InitAnimationParametersHash();
		}

		/// <summary>
		/// Does nothing once the character is in a death state, so a leg destroyed after death does
		/// not start Dizzy.
		/// </summary>
		public void StartFsmStateDizzy()
		{
			if (!IsDeathState())
			{
				StartFsmState(FSM_STATE_DIZZY);
			}
		}

		public State GetState()
		{
			return this.state;
		}

		/// <summary>
		/// Sends the phase change through the network player with server-only synchronization and
		/// does not assign state here, so RunState keeps seeing the old phase until the change is
		/// applied.
		/// </summary>
		public void StartState(State state)
		{
			FreeBladesNetworkPlayer.DrillbotSynchronizeStartState(SynchronizationType.FromServerOnly, this, state);
		}

		/// <summary>
		/// Applies a phase locally. Only Dying has a side effect: it starts the destroy cutscene on
		/// this object, so each call with Dying starts the cutscene again.
		/// </summary>
		public void SynchronizeStartState(State state)
		{
			this.state = state;
			switch (state)
			{
				case State.Standard:
					break;
				case State.Attacking:
					break;
				case State.Dizzy:
					break;
				case State.Dying:
					CutsceneBase.StartCutscene(CutsceneDestroy, this.gameObject);
					break;
				default:
					break;
			}
		}

		/// <summary>
		/// Each phase grows one collider by time/showTime per tick and shrinks the other two by
		/// time/hideTime. For example, with time 0.02 and a show time of 1, the growing collider
		/// needs 50 ticks to go from 0 to 1. Standard uses standardCollisionHideTime for both
		/// colliders it shrinks.
		/// </summary>
		private void RunState(float time)
		{
			switch (this.state)
			{
				case State.Standard:
					UpdateColliderSize(this.standardCollider, ref this.currentStandardColliderSize, time / this.standardCollisionShowTime);
					UpdateColliderSize(this.dizzyCollider, ref this.currentDizzyColliderSize, -time / this.standardCollisionHideTime);
					UpdateColliderSize(this.attackCollider, ref this.currentAttackColliderSize, -time / this.standardCollisionHideTime);
					// Every phase except Dying checks for death. Because StartState does not
					// change state itself, this request repeats on each tick until the Dying phase
					// has been applied.
					if (!IsAlive())
					{
						StartState(State.Dying);
					}
					break;
				case State.Attacking:
					UpdateColliderSize(this.standardCollider, ref this.currentStandardColliderSize, -time / this.attackCollisionHideTime);
					UpdateColliderSize(this.dizzyCollider, ref this.currentDizzyColliderSize, -time / this.attackCollisionHideTime);
					UpdateColliderSize(this.attackCollider, ref this.currentAttackColliderSize, time / this.attackCollisionShowTime);
					if (!IsAlive())
					{
						StartState(State.Dying);
					}
					break;
				case State.Dizzy:
					UpdateColliderSize(this.standardCollider, ref this.currentStandardColliderSize, -time / this.dizzyCollisionHideTime);
					UpdateColliderSize(this.dizzyCollider, ref this.currentDizzyColliderSize, time / this.dizzyCollisionShowTime);
					UpdateColliderSize(this.attackCollider, ref this.currentAttackColliderSize, -time / this.dizzyCollisionHideTime);
					if (!IsAlive())
					{
						StartState(State.Dying);
					}
					break;
				// Dying keeps growing the dizzy collider and shrinks the other two, so the dizzy
				// collider is the one that stays up while the destroy cutscene runs.
				case State.Dying:
					UpdateColliderSize(this.standardCollider, ref this.currentStandardColliderSize, -time / this.dyingCollisionHideTime);
					UpdateColliderSize(this.dizzyCollider, ref this.currentDizzyColliderSize, time / this.dyingCollisionShowTime);
					UpdateColliderSize(this.attackCollider, ref this.currentAttackColliderSize, -time / this.dyingCollisionHideTime);
					break;
				default:
					break;
			}
		}

		/// <summary>
		/// Sets every leg's destroy parameter to 0 and then the given leg's to 1, so only one leg
		/// flag is nonzero at a time.
		/// </summary>
		private void SetLegDestroyAnimationParameter(GameEnemyDrillbotLeg drillbotLeg)
		{
			for (int i = 0, iMax = DrillbotLegs.Length; i < iMax; i++)
			{
				AnimationSetFloat(DrillbotLegs[i].GetLegDestroyParameterHash(), 0f);
			}
			AnimationSetFloat(drillbotLeg.GetLegDestroyParameterHash(), 1f);
		}

		/// <summary>
		/// Order: the animator flag first, then the leg's own destroy cutscene, then the Dizzy FSM
		/// state, which is skipped if the enemy is in a death state.
		/// </summary>
		public void StartStateLegDestroyed(GameEnemyDrillbotLeg drillbotLeg)
		{
			SetLegDestroyAnimationParameter(drillbotLeg);
			drillbotLeg.OnLegDestroyed();
			StartFsmStateDizzy();
		}

		/// <summary>
		/// A null hitbox or a null buff array skips the tag check and goes straight to base damage.
		/// A tag match returns 0 before base is called, so none of the base damage handling runs
		/// for that hit.
		/// </summary>
		public override float AddDamage(WeaponHitbox LastDamageHitbox)
		{
			bool canHit = true;
			if (noAttackHitTags.Length > 0 && LastDamageHitbox != null && LastDamageHitbox.BuffArray != null)
			{
				for (int i = 0; i < noAttackHitTags.Length; i++)
				{
					if (LastDamageHitbox.BuffArray.WithTag(noAttackHitTags[i]))
					{
						canHit = false;
						break;
					}
				}
			}

			if (!canHit)
			{
				return 0f;
			}

			return base.AddDamage(LastDamageHitbox);
		}

		/// <summary>
		/// The colliders are first set to ignore the walk collider and the wall colliders, then
		/// scaled to 0, which also disables them; both helpers skip null colliders.
		/// </summary>
		private void ResetParts()
		{
			SetColliderIgnoreCollisions(standardCollider);
			SetColliderIgnoreCollisions(dizzyCollider);
			SetColliderIgnoreCollisions(attackCollider);
			foreach (Collider item in groundColliders)
			{
				SetColliderIgnoreCollisions(item);
			}

			currentStandardColliderSize = 0f;
			currentDizzyColliderSize = 0f;
			currentAttackColliderSize = 0f;

			SetColliderSize(standardCollider, currentStandardColliderSize);
			SetColliderSize(dizzyCollider, currentDizzyColliderSize);
			SetColliderSize(attackCollider, currentAttackColliderSize);

			// The parts receive this enemy as owner here; legs need their owner before they hash
			// their animator layer.
			DrillbotCentral.ResetPart(this);
			for (int i = 0, iMax = DrillbotLegs.Length; i < iMax; i++)
			{
				DrillbotLegs[i].ResetPart(this);
			}
		}

		/// <summary>
		/// Each buff hook runs the base first, then the central part, then every leg in array
		/// order.
		/// </summary>
		public override void InitBuffs()
		{
			base.InitBuffs();
			DrillbotCentral.InitBuffs();
			for (int i = 0, iMax = DrillbotLegs.Length; i < iMax; i++)
			{
				DrillbotLegs[i].InitBuffs();
			}
		}

		public override void DoUpdateBuffs(float _time)
		{
			base.DoUpdateBuffs(_time);
			DrillbotCentral.DoUpdateBuffs(_time);
			for (int i = 0, iMax = DrillbotLegs.Length; i < iMax; i++)
			{
				DrillbotLegs[i].DoUpdateBuffs(_time);
			}
		}

		public override void DoFixedUpdateBuffs(float _fixedTime)
		{
			base.DoFixedUpdateBuffs(_fixedTime);
			DrillbotCentral.DoFixedUpdateBuffs(_fixedTime);
			for (int i = 0, iMax = DrillbotLegs.Length; i < iMax; i++)
			{
				DrillbotLegs[i].DoFixedUpdateBuffs(_fixedTime);
			}
		}

		public override void DestroyBuffs()
		{
			base.DestroyBuffs();
			DrillbotCentral.DestroyBuffs();
			for (int i = 0, iMax = DrillbotLegs.Length; i < iMax; i++)
			{
				DrillbotLegs[i].DestroyBuffs();
			}
		}

		private void SetColliderIgnoreCollisions(Collider collider)
		{
			if (collider == null)
			{
				return;
			}
			// Keeps the character's own walk collider from colliding with this collider.
			Physics.IgnoreCollision(collider, WalkCollider);
			WallColliderManager.IgnoreWallColliders(collider, true);
		}

		private void SetColliderSize(Collider collider, float size)
		{
			// The Unity null check covers both unassigned and destroyed colliders. The collider's
			// transform is scaled uniformly, and enabled is written only when it has to change: on
			// above 0, off at exactly 0.
			if (collider)
			{
				collider.transform.localScale = Vector3.one * size;
				if (size > 0f)
				{
					if (!collider.enabled)
					{
						collider.enabled = true;
					}
				}
				else if (collider.enabled)
				{
					collider.enabled = false;
				}
			}
		}

		/// <summary>
		/// Adds sizeDelta to the 0..1 factor and clamps the result. It returns without touching the
		/// collider when the delta is zero or when the factor already sits at the bound it is
		/// pushed against, so a settled collider is not rescaled on every tick. Example: 0.95 + 0.1
		/// = 1.05 clamps to 1, and the next positive delta returns at once.
		/// </summary>
		private void UpdateColliderSize(Collider collider, ref float currentColliderSize, float sizeDelta)
		{
			if (sizeDelta == 0f)
			{
				return;
			}
			if (currentColliderSize == 0f && sizeDelta < 0f)
			{
				return;
			}
			if (currentColliderSize == 1f && sizeDelta > 0f)
			{
				return;
			}
			currentColliderSize += sizeDelta;
			if (currentColliderSize < 0f)
			{
				currentColliderSize = 0f;
			}
			else if (currentColliderSize > 1f)
			{
				currentColliderSize = 1f;
			}
			SetColliderSize(collider, currentColliderSize);
		}

		/// <summary>
		/// The state byte is written after the base data and before the animator data, the same
		/// order in which OnChildDeserializeAll reads them.
		/// </summary>
		public override void OnChildSerializeAll(NetworkWriter writer)
		{
			base.OnChildSerializeAll(writer);
			writer.WriteByte((byte)this.state);
			OnChildSerializeAllCrossFadeAnimator(writer);
		}

		public override void OnChildDeserializeAll(NetworkReader reader)
		{
			base.OnChildDeserializeAll(reader);
			State readState = (State)reader.ReadByte();
			// The phase is reapplied only when it differs, so a repeated Dying snapshot does not
			// restart the destroy cutscene.
			if (this.state != readState)
			{
				SynchronizeStartState(readState);
			}
			OnChildDeserializeAllCrossFadeAnimator(reader);
		}
	}
}
