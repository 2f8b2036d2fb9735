/*
 * Reads the drillbot component on the FSM's own GameObject once on entry and turns its current
 * state into one of four FSM events. When the GameObject has no such component it sends the
 * Invalid event instead. The component is looked up again on every entry, and the action finishes
 * in the same frame.
 */
using SolvaVo.FreeBlades;
using UnityEngine;

namespace HutongGames.PlayMaker.Actions {
	[ActionCategory("AI")]
	[Tooltip("Natychmiast zwraca jaki jest aktualny stan drillbota.")]
	public class AiDrillbotGetState : FsmStateAction {
		[RequiredField]
		[Tooltip("Drillbot Standard state")]
		public FsmEvent Standard;
		
		[RequiredField]
		[Tooltip("Drillbot Dizzy state")]
		public FsmEvent Dizzy;
		
		[RequiredField]
		[Tooltip("Drillbot Attacking state")]
		public FsmEvent Attacking;
		
		[RequiredField]
		[Tooltip("Drillbot Dying state")]
		public FsmEvent Dying;

		[RequiredField]
		[Tooltip("Brak targetu.")]
		public FsmEvent Invalid;

		/// <summary>
		/// Filled by GetComponent at each entry, so Reset only has to clear it.
		/// </summary>
		private GameEnemyDrillbot GameEnemyDrillbot = null;

		public override void Reset() {
			this.GameEnemyDrillbot = null;
		}

		/// <summary>
		/// Sends the event only when one is assigned; an empty slot sends nothing.
		/// </summary>
		private void StartFsm(FsmEvent _event) {
			if (_event != null) {
				base.Fsm.Event(_event);
			}
		}

		public override void OnEnter() {
			this.GameEnemyDrillbot = base.Fsm.GameObject.GetComponent<GameEnemyDrillbot>();
			if (this.GameEnemyDrillbot != null) {
				var state = this.GameEnemyDrillbot.GetState();
				// A state value with no case here sends no event, but the action still reaches
				// Finish below.
				switch (state) {
					case GameEnemyDrillbot.State.Standard:
						this.StartFsm(this.Standard);
						break;
					case GameEnemyDrillbot.State.Dizzy:
						this.StartFsm(this.Dizzy);
						break;
					case GameEnemyDrillbot.State.Attacking:
						this.StartFsm(this.Attacking);
						break;
					case GameEnemyDrillbot.State.Dying:
						this.StartFsm(this.Dying);
						break;
				}
			} else {
				this.StartFsm(this.Invalid);
			}
			base.Finish();
		}
	}
}
