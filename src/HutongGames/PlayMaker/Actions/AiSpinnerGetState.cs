/*
 * Reads the spinner component's current state once on entry and sends the Standard, Spinning,
 * Dizzy or Dying event to match. When the FSM's GameObject has no spinner it sends Invalid
 * instead. The component is looked up on each entry, and the action always finishes in the same
 * frame.
 */
using SolvaVo.FreeBlades;
using UnityEngine;

namespace HutongGames.PlayMaker.Actions {
	[ActionCategory("AI")]
	[Tooltip("Natychmiast zwraca jaki jest aktualny stan spinnera.")]
	public class AiSpinnerGetState : FsmStateAction {
		[RequiredField]
		[Tooltip("Spinner Standard state")]
		public FsmEvent Standard;
		
		[RequiredField]
		[Tooltip("Spinner Spinning state")]
		public FsmEvent Spinning;
		
		[RequiredField]
		[Tooltip("Spinner Dizzy state")]
		public FsmEvent Dizzy;
		
		[RequiredField]
		[Tooltip("Spinner Dying state")]
		public FsmEvent Dying;

		[RequiredField]
		[Tooltip("Brak targetu.")]
		public FsmEvent Invalid;

		private GameEnemySpinner GameEnemySpinner = null;

		public override void Reset() {
			this.GameEnemySpinner = null;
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
			this.GameEnemySpinner = base.Fsm.GameObject.GetComponent<GameEnemySpinner>();
			if (this.GameEnemySpinner != null) {
				var state = this.GameEnemySpinner.GetState();
				// A state value with no case here sends no event, yet Finish is still called.
				switch (state) {
					case GameEnemySpinner.State.Standard:
						this.StartFsm(this.Standard);
						break;
					case GameEnemySpinner.State.Spinning:
						this.StartFsm(this.Spinning);
						break;
					case GameEnemySpinner.State.Dizzy:
						this.StartFsm(this.Dizzy);
						break;
					case GameEnemySpinner.State.Dying:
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
