/*
 * Pushes the state chosen in the inspector onto the drillbot component of the FSM's GameObject
 * through StartState and finishes in the same frame. With no drillbot present, nothing happens and
 * no event is sent.
 */
using SolvaVo.FreeBlades;
using UnityEngine;

namespace HutongGames.PlayMaker.Actions {
	[ActionCategory("AI")]
	[Tooltip("Natychmiast ustawia jaki jest aktualny stan drillbota.")]
	public class AiDrillbotSetState : FsmStateAction {
		
		[Tooltip("Drillbot state do ustawienia")]
		public GameEnemyDrillbot.State state;

		private GameEnemyDrillbot GameEnemyDrillbot = null;

		public override void Reset() {
			this.GameEnemyDrillbot = null;
		}

		private void StartFsm(FsmEvent _event) {
			if (_event != null) {
				base.Fsm.Event(_event);
			}
		}

		public override void OnEnter() {
			this.GameEnemyDrillbot = base.Fsm.GameObject.GetComponent<GameEnemyDrillbot>();
			if (this.GameEnemyDrillbot != null) {
				this.GameEnemyDrillbot.StartState(this.state);
			}
			base.Finish();
		}
	}
}
