/*
 * An enemy whose health is the sum of its legs' health. ResetParts rebuilds MaxHP from the legs
 * and subscribes to their health changes, and each change sums the legs' HP again into this enemy.
 * Buff init, update, fixed update and destroy are passed to each leg after the base call. A small
 * State value, checked on every state-machine update, moves to Dying once the enemy is not alive,
 * and it is sent over the network as a byte. Destroying the first leg starts a leg-destroy
 * animation and the Dizzy FSM state. Projectiles start from transforms configured per attack id.
 */
using UnityEngine;
using UnityEngine.Events;
using Mirror;
using System;

namespace SolvaVo.FreeBlades
{
	public class GameEnemyFinalTerraformer : GameEnemy
	{
		public const string FSM_STATE_DIZZY = "Dizzy";

		public enum State
		{
			Standard,
			Attacking,
			Dizzy,
			Dying,
		}

		/// <summary>
		/// Every slot must be assigned, since the loops below dereference legs without null checks.
		/// </summary>
		[Tooltip("Nogi terraformer")]
		[SerializeField]
		GameEnemyFinalTerraformerLeg[] TerraformerLegs = new GameEnemyFinalTerraformerLeg[2];


		/* CONFIGS */

		[Tooltip("Pozycje spawnowania dla projectiles z danych ataków")]
		[SerializeField]
		ProjectileConfig[] projectileConfigs = new ProjectileConfig[] { };

		/// <summary>
		/// Matched by attackId in SpawnProjectile, where the first match wins.
		/// </summary>
		[Serializable]
		public class ProjectileConfig
		{
			[Tooltip("Id ataku dla danego projectile; uniqueId ataku")]
			public int attackId;
			[Tooltip("startTransform dla danego ataku")]
			public Transform startTransform;
		}

		/* END CONFIGS */

		State state = State.Standard;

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

		/* Dzieki temu zmienne zsynchronizowane moga sie zmienic na nowo podczas if(target.isLocalPlayer) */
		public override void ResetPlayer()
		{
			base.ResetPlayer();

			ResetParts();

			StartState(State.Standard);
		}

		/* Dzieki temu zmienne zsynchronizowane moga sie zmienic na nowo podczas if(target.isLocalPlayer) */
		public override void ResetPlayerParameters()
		{
			base.ResetPlayerParameters();

			ResetParts();

			StartState(State.Standard);
		}

		/// <summary>
		/// The custom state is checked after the base state machine update.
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

		/* Odpalanie standardowej animacji lub interrupt it start FSM normalnej dla Fencera odpowiedniki */
		public void StartFsmStateDizzy()
		{
			if(!IsDeathState())
			{
				StartFsmState(FSM_STATE_DIZZY);
			}
		}

		/* State */

		public State GetState()
		{
			return state;
		}

		public void StartState(State state)
		{
			this.state = state;

			switch(state)
			{
				case State.Standard:
					break;
				case State.Attacking:
					break;
				case State.Dizzy:
					break;
				case State.Dying:
					break;
			}
		}

		/// <summary>
		/// Standard, Attacking and Dizzy each switch to Dying when not alive. Dying has no exit
		/// here.
		/// </summary>
		void RunState(float time)
		{
			switch(state)
			{
				case State.Standard:
					if(!IsAlive())
						StartState(State.Dying);
					break;
				case State.Attacking:
					if(!IsAlive())
						StartState(State.Dying);
					break;
				case State.Dizzy:
					if(!IsAlive())
						StartState(State.Dying);
					break;
				case State.Dying:
					break;
			}
		}

		/// <summary>
		/// Returns early if any other leg is already dead, so only the first leg destroyed plays
		/// this. With two legs the first loss proceeds and the second returns.
		/// </summary>
		void SetLegDestroyAnimationParameter(GameEnemyFinalTerraformerLeg terraformerLeg)
		{
			for(int i = 0, n = TerraformerLegs.Length; i < n; i++)
			{
				if(TerraformerLegs[i] != terraformerLeg)
					if(!TerraformerLegs[i].IsAlive())
						return;
			}

			for(int i = 0, n = TerraformerLegs.Length; i < n; i++)
			{
				// Sets each leg's destroy parameter to 1 for a dead leg and 0 for a live one.
				AnimationSetFloat(TerraformerLegs[i].GetLegDestroyParameterHash(), TerraformerLegs[i].IsAlive() ? 0 : 1);
			}

			// The destroyed leg is forced to 1 even if it still reports alive at call time.
			AnimationSetFloat(terraformerLeg.GetLegDestroyParameterHash(), 1);

			StartAnimation(terraformerLeg.GetLegDestroyAnimationHash(), 0.05f, 0);

			StartFsmStateDizzy();
		}

		public void StartStateLegDestroyed(GameEnemyFinalTerraformerLeg terraformerLeg)
		{
			SetLegDestroyAnimationParameter(terraformerLeg);
		}

		/* ResetPlayer, ResetPlayerParameters */
		private void ResetParts()
		{
			// Cleared before summing; for example, legs with 300 and 200 MaxHP give 500.
			MaxHP = 0f;

			for(int i = 0, n = TerraformerLegs.Length; i < n; i++)
			{
				TerraformerLegs[i].ResetPart(this);
				MaxHP += TerraformerLegs[i].MaxHP;
				TerraformerLegs[i].RegisterActionSetHealth(LegActionSetHealth);
			}

			HP = MaxHP;
			SetHealth(1f, true);
		}

		public void LegActionSetHealth(float health, HpChangeTypes HpChangeType)
		{
			// This local HP hides the HP property inside this method.
			float HP = 0f;

			for(int i = 0, n = TerraformerLegs.Length; i < n; i++)
			{
				// Negative leg HP counts as zero, so 120 and -30 give 120.
				HP += Mathf.Max(0f, TerraformerLegs[i].HP);
			}

			SetHp(HP, HpChangeTypes.Standard);
		}

		/* BUFFS */

		public override void InitBuffs()
		{
			base.InitBuffs();

			for(int i = 0, n = TerraformerLegs.Length; i < n; i++)
			{
				TerraformerLegs[i].InitBuffs();
			}
		}

		public override void DoUpdateBuffs(float _time)
		{
			base.DoUpdateBuffs(_time);

			for(int i = 0, n = TerraformerLegs.Length; i < n; i++)
			{
				TerraformerLegs[i].DoUpdateBuffs(_time);
			}
		}

		public override void DoFixedUpdateBuffs(float _fixedTime)
		{
			base.DoFixedUpdateBuffs(_fixedTime);

			for(int i = 0, n = TerraformerLegs.Length; i < n; i++)
			{
				TerraformerLegs[i].DoFixedUpdateBuffs(_fixedTime);
			}
		}

		public override void DestroyBuffs()
		{
			base.DestroyBuffs();

			for(int i = 0, n = TerraformerLegs.Length; i < n; i++)
			{
				TerraformerLegs[i].DestroyBuffs();
			}
		}

		public override bool SpawnProjectile(AttacksConfig.Projectile _projectileConfig, int projectileAttackId)
		{
			// Fails without spawning when there is no prefab or spawning is not allowed.
			if(_projectileConfig.Prefab == null || !Projectile.CanSpawnProjectile())
				return false;

			ProjectileConfig _projectileConfig2 = null;

			for(int i = 0, n = projectileConfigs.Length; i < n; i++)
			{
				if(projectileConfigs[i].attackId == projectileAttackId)
				{
					_projectileConfig2 = projectileConfigs[i];
					break;
				}
			}

			// An attack with no config entry, or with no start transform, spawns nothing.
			if(_projectileConfig2 == null || _projectileConfig2.startTransform == null)
				return false;

			GameObject go = PreloadManager.Spawn(_projectileConfig.Prefab);
			Projectile projectile = go.GetComponent<Projectile>();

			// A spawned object without a Projectile component is destroyed, and the spawn fails.
			if(projectile == null)
			{
				InitializerUtils.Destroy(go, false);
				return false;
			}

			// The transform and speed are set after StartProjectile, and the network spawn runs
			// last.
			projectile.StartProjectile(_projectileConfig, this);

			go.transform.forward = _projectileConfig2.startTransform.forward;
			go.transform.position = _projectileConfig2.startTransform.position;
			projectile.SetSpeedForward(_projectileConfig.Speed);

			FreeBladesNetworkPlayer.SpawnGameObject(go);
			return true;
		}

		/* NetWorking */

		public override void OnChildSerializeAll(NetworkWriter writer)
		{
			base.OnChildSerializeAll(writer);

			/* State */
			writer.WriteByte((byte)state);

			OnChildSerializeAllCrossFadeAnimator(writer);
		}

		public override void OnChildDeserializeAll(NetworkReader reader)
		{
			base.OnChildDeserializeAll(reader);

			/* State */
			State state = (State)reader.ReadByte();
			// StartState runs only when the received state differs from the current one.
			if(this.state != state)
			{
				StartState(state);
			}

			OnChildDeserializeAllCrossFadeAnimator(reader);
		}
	}
}
