/*
 * Implements an enemy with two states, Armored and Exposed, that change which hit effects and
 * sounds it produces. The state starts as Armored and resets to Armored, CustomAction ids 1000 and
 * 1010 switch it, and it is sent over the network as one byte after the base data. Each of the
 * eight hit-effect lookups first asks the base class; while Armored, armoredHitEffectConfig may
 * then replace that result, which is reverted if the priority drops. Locomotion is reduced to a
 * rooter walk, none, fight and a no-hit idle death, and falling is disabled.
 */
using UnityEngine;
using Mirror;

namespace SolvaVo.FreeBlades
{
    public class GameEnemyRooter : GameEnemy
    {
        public enum State
        {
			Armored = 0,
			Exposed = 1
        }

        /// <summary>
        /// The field starts as Armored because that member is 0, the default value of a new field.
        /// </summary>
        private State state;

        /// <summary>
        /// These are the action ids CustomAction recognises; any other id is ignored.
        /// </summary>
        public const int CUSTOM_ACTION_SET_ARMORED = 1000;
		public const int CUSTOM_ACTION_SET_EXPOSED = 1010;

		[Tooltip("Config effektów dla stanu armored, dla exposed użyte są z CharacterFxManager")]
        public HitEffect armoredHitEffectConfig;

        protected override void InitLocomotionStates()
		{
			locomotionState = null;
			previousLocomotionState = null;

			// Normal locomotion states

			InitLocomotionStateWalkRooter();
			InitLocomotionStateNone();

			// Special locomotion states

			InitLocomotionStateFight(isAttackSnapAvailable);
			InitLocomotionStateIdleDeathNoHit();
		}

		/// <summary>
		/// Falling is never available for this enemy type.
		/// </summary>
		public override bool IsFallAvailable()
        {
            return false;
        }

        /// <summary>
        /// Basic states are limited to spawn, run, death, death finished and none.
        /// </summary>
        protected override void InitBasicStates()
		{
			basicState = null;
			previousBasicState = null;

			InitBasicStateSpawn();
			InitBasicStateRun();
			InitBasicStateDeath();
			InitBasicStateDeathFinished();
			InitBasicStateNone();
		}

        protected void InitLocomotionStateWalkRooter()
		{
			locomotionStateWalk = new LocomotionStateWalkRooter();
            locomotionStateWalk.Owner = this;
		}

		#region === Player stats ===
		/// <summary>
		/// Since state starts as Armored and StartState returns early on an unchanged state, this
		/// call only has an effect once the enemy has been left Exposed.
		/// </summary>
		public override void ResetPlayer()
		{
			base.ResetPlayer();

            // Reset state
            StartState(State.Armored);
		}
		
		public override void ResetPlayerParameters()
		{
			base.ResetPlayerParameters();

            // Reset state
            StartState(State.Armored);
		}
		#endregion

        #region === State ===
		/// <summary>
		/// Returns at once when the state is unchanged, so repeated calls do nothing. Otherwise it
		/// only records the new state, since the Armored case adds no further work.
		/// </summary>
		public void StartState(State state)
        {
			// Already in this state
			if (this.state == state)
			{
				return;
			}

			this.state = state;

            switch (state)
            {
				case State.Armored:
				break;
            }
        }

		public State GetState()
		{
			return state;
		}
		#endregion

        #region === Special Actions ===
		/// <summary>
		/// Only the two action ids change state; target is not read, and any other id falls through
		/// with no effect.
		/// </summary>
		public override void CustomAction(GameObject target, int actionID)
		{
			switch (actionID)
			{
                case CUSTOM_ACTION_SET_ARMORED:
				StartState(State.Armored);
				break;

                case CUSTOM_ACTION_SET_EXPOSED:
				StartState(State.Exposed);
				break;
			}
		}
		#endregion

		#region === FX & SFX ===
		/// <summary>
		/// Takes the base result first, then snapshots it; while Armored, the armored config may
		/// overwrite both out values. If that leaves Priority below the snapshot, both values are
		/// restored, so the armored effect wins only at equal or higher priority. Example: base
		/// gives priority 5 and value 2; armored gives priority 3 and value 7, so 5 and 2 come
		/// back. If armored gives priority 5 and value 7, the 7 is kept. The seven lookups below
		/// follow the same pattern.
		/// </summary>
		public override void GetHitEffect_SlashFX(string key, ref int Priority, ref int Value)
		{
			base.GetHitEffect_SlashFX(key, ref Priority, ref Value);

			var priority = Priority;
			var value = Value;

			switch (state)
			{
				case State.Armored:
				HitEffect.GetHitEffect_SlashFX(armoredHitEffectConfig, key, ref Priority, ref Value);
				break;

				case State.Exposed:
				break;
			}

			if (Priority < priority)
			{
				Priority = priority;
				Value = value;
			}
		}

		public override void GetHitEffect_HitFX(string key, ref int Priority, ref int Value)
		{
			base.GetHitEffect_HitFX(key, ref Priority, ref Value);

			var priority = Priority;
			var value = Value;

			switch (state)
			{
				case State.Armored:
				HitEffect.GetHitEffect_HitFX(armoredHitEffectConfig, key, ref Priority, ref Value);
				break;

				case State.Exposed:
				break;
			}

			if (Priority < priority)
			{
				Priority = priority;
				Value = value;
			}
		}

		public override void GetHitEffect_GuardFX(string key, ref int Priority, ref int Value)
		{
			base.GetHitEffect_GuardFX(key, ref Priority, ref Value);

			var priority = Priority;
			var value = Value;

			switch (state)
			{
				case State.Armored:
				HitEffect.GetHitEffect_GuardFX(armoredHitEffectConfig, key, ref Priority, ref Value);
				break;

				case State.Exposed:
				break;
			}

			if (Priority < priority)
			{
				Priority = priority;
				Value = value;
			}
		}

		public override void GetHitEffect_ParryFX(string key, ref int Priority, ref int Value)
		{
			base.GetHitEffect_ParryFX(key, ref Priority, ref Value);

			var priority = Priority;
			var value = Value;

			switch (state)
			{
				case State.Armored:
				HitEffect.GetHitEffect_ParryFX(armoredHitEffectConfig, key, ref Priority, ref Value);
				break;

				case State.Exposed:
				break;
			}

			if (Priority < priority)
			{
				Priority = priority;
				Value = value;
			}
		}

		public override void GetHitEffect_SlashSFX(string key, ref int Priority, ref int Value)
		{
			base.GetHitEffect_SlashSFX(key, ref Priority, ref Value);

			var priority = Priority;
			var value = Value;

			switch (state)
			{
				case State.Armored:
				HitEffect.GetHitEffect_SlashSFX(armoredHitEffectConfig, key, ref Priority, ref Value);
				break;

				case State.Exposed:
				break;
			}

			if (Priority < priority)
			{
				Priority = priority;
				Value = value;
			}
		}

		public override void GetHitEffect_HitSFX(string key, ref int Priority, ref int Value)
		{
			base.GetHitEffect_HitSFX(key, ref Priority, ref Value);

			var priority = Priority;
			var value = Value;

			switch (state)
			{
				case State.Armored:
				HitEffect.GetHitEffect_HitSFX(armoredHitEffectConfig, key, ref Priority, ref Value);
				break;

				case State.Exposed:
				break;
			}

			if (Priority < priority)
			{
				Priority = priority;
				Value = value;
			}
		}

		public override void GetHitEffect_GuardSFX(string key, ref int Priority, ref int Value)
		{
			base.GetHitEffect_GuardSFX(key, ref Priority, ref Value);

			var priority = Priority;
			var value = Value;

			switch (state)
			{
				case State.Armored:
				HitEffect.GetHitEffect_GuardSFX(armoredHitEffectConfig, key, ref Priority, ref Value);
				break;

				case State.Exposed:
				break;
			}

			if (Priority < priority)
			{
				Priority = priority;
				Value = value;
			}
		}

		public override void GetHitEffect_ParrySFX(string key, ref int Priority, ref int Value)
		{
			base.GetHitEffect_ParrySFX(key, ref Priority, ref Value);

			var priority = Priority;
			var value = Value;

			switch (state)
			{
				case State.Armored:
				HitEffect.GetHitEffect_ParrySFX(armoredHitEffectConfig, key, ref Priority, ref Value);
				break;

				case State.Exposed:
				break;
			}

			if (Priority < priority)
			{
				Priority = priority;
				Value = value;
			}
		}
		#endregion

        #region === Net ===
		/// <summary>
		/// Writes state as one byte after the base data; OnChildDeserializeAll must read it back at
		/// the same position.
		/// </summary>
		public override void OnChildSerializeAll(NetworkWriter writer)
		{
            base.OnChildSerializeAll(writer);

			writer.WriteByte((byte)state);
        }

		public override void OnChildDeserializeAll(NetworkReader reader)
		{
            base.OnChildDeserializeAll(reader);

            // State
            var dataState = (State)reader.ReadByte();
            // The byte is cast straight back to State and applied through StartState, so a
            // matching value leaves everything as it is.
            if (state != dataState)
            {
                StartState(dataState);
            }
        }
        #endregion
    }
}
