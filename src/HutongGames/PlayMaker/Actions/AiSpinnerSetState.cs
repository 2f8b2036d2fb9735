/*
 * Hands the state chosen in the inspector to the spinner component's SynchronizeStartState on the
 * FSM's GameObject and finishes at once. When there is no spinner, the action does nothing else
 * and sends no event.
 */
using SolvaVo.FreeBlades;
using UnityEngine;

namespace HutongGames.PlayMaker.Actions {
	[ActionCategory("AI")]
	[Tooltip("Natychmiast ustawia jaki jest aktualny stan spinnera.")]
	public class AiSpinnerSetState : FsmStateAction {
		
		[Tooltip("Spinner state do ustawienia")]
		public GameEnemySpinner.State state;

		private GameEnemySpinner GameEnemySpinner = null;

		public override void Reset() {
			this.GameEnemySpinner = null;
		}

		private void StartFsm(FsmEvent _event) {
			if (_event != null) {
				base.Fsm.Event(_event);
			}
		}

		public override void OnEnter() {
			this.GameEnemySpinner = base.Fsm.GameObject.GetComponent<GameEnemySpinner>();
			if (this.GameEnemySpinner != null) {
				this.GameEnemySpinner.SynchronizeStartState(this.state);
			}
			base.Finish();
		}
	}
}
