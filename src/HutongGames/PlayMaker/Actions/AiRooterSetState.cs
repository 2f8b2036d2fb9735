/*
 * Requests a rooter state change by sending a numeric custom action for the rooter through the
 * network player with server-only synchronization, rather than setting the state on the component.
 * It then finishes in the same frame, and does nothing when the GameObject has no rooter.
 */
using SolvaVo.FreeBlades;
using UnityEngine;

namespace HutongGames.PlayMaker.Actions {
	[ActionCategory("AI")]
	[Tooltip("Natychmiast ustawia jaki jest aktualny stan rootera.")]
	public class AiRooterSetState : FsmStateAction {
		
		[Tooltip("Kin eater state do ustawienia")]
		public GameEnemyRooter.State state;

		private GameEnemyRooter GameEnemyRooter = null;

		public override void Reset() {
			this.GameEnemyRooter = null;
		}

		public override void OnEnter() {
			this.GameEnemyRooter = base.Fsm.GameObject.GetComponent<GameEnemyRooter>();
			if (this.GameEnemyRooter != null) {
				// Default code; a state without a case below keeps 1000, the same as Armored.
				int packetType = 1000;
				switch (this.state) {
					case GameEnemyRooter.State.Armored:
						packetType = 1000;
						break;
					case GameEnemyRooter.State.Exposed:
						packetType = 1010;
						break;
				}

				FreeBladesNetworkPlayer.GameCharacterCustomAction(SynchronizationType.FromServerOnly, GameEnemyRooter, null, packetType);
			}
			base.Finish();
		}
	}
}
