/*
 * Fire pit hazard run by timed states. StartAttack sets the anticipation and attack durations and
 * moves from Waiting or Vulnerable into Anticipation. RunState switches to Attacking after
 * anticipationTime, pulses hits until attackTime, then enters Dying. Dying waits for its cutscene,
 * then goes to Dead or back to Waiting depending on deathAfterAttack. StopAttack cuts an active
 * cycle short into Dying, or returns Vulnerable to Waiting.
 */
namespace SolvaVo.FreeBlades
{
using UnityEngine;
public class FirePit : Geyser, IHazardGroup
{
	#region Serializable
	/// <summary>
	/// czas anticipation
	/// </summary>
	[Tooltip("czas anticipation")]
	[SerializeField]
	private float anticipationTime = 10f;

	/// <summary>
	/// czas ataku
	/// </summary>
	[Tooltip("czas ataku")]
	[SerializeField]
	private float attackTime = 10f;

	#endregion

	#region StateMachine

		public void StartAttack( float anticipationTime, float attackTime)
		{
			// The passed durations overwrite the inspector values for this and later cycles.
			this.anticipationTime = anticipationTime;
			this.attackTime = attackTime;

			if (state == Hazard.State.Waiting || state == Hazard.State.Vulnerable)
			{
				StartState( Hazard.State.Anticipation);
			}
		}

		public void StopAttack()
		{
			if (state == Hazard.State.Anticipation || state == Hazard.State.Attacking)
			{
				StartState( Hazard.State.Dying);
			}
			else if (state == Hazard.State.Vulnerable)
			{
				StartState( Hazard.State.Waiting);
			}
		}

		public bool IsInState( Hazard.State state)
		{
			return this.state == state;
		}

		/// <summary>
		/// Uaktualnia zmienne związane z czasem dla stanu ograniczonego timerem
		/// </summary>
		protected override void RunState( float time)
		{
			stateTimer += time;

			switch (state)
			{
				case State.Waiting:
					break;
				case State.Anticipation:
					// The check is strict; with the default of 10, Attacking starts on the first
					// frame past 10 seconds.
					if (stateTimer > anticipationTime)
					{
						StartState( State.Attacking);
					}
					break;
				case State.Vulnerable:
					break;
				case State.Hitted:
					// Hitted lasts one frame before going back to Anticipation.
					StartState( State.Anticipation);
					break;
				case State.Attacking:
					if ( stateTimer > attackTime)
					{
						StartState( State.Dying);
					}
					else
					{
						UpdatePulseHit( time);
					}
					break;
				case State.Dying:
					
					if (CutsceneBase.IsCutsceneFinished( dyingCutscene))
					{
						if ( deathAfterAttack)
						{
							SynchronizeStartState( State.Dead);
						}
						else
						{
							StartState( State.Waiting);
						}
					}
					break;
				case State.Dead:
					break;
			}
		}

		#endregion
}
}
