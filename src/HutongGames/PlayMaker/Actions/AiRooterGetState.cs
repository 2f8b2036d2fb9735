/*
 * Maps the rooter component's current state, read once on entry, to ArmoredEvent or ExposedEvent.
 * When the FSM's GameObject has no rooter it sends InvalidEvent instead, and the action finishes
 * in the same frame either way.
 */
using SolvaVo.FreeBlades;
using UnityEngine;

namespace HutongGames.PlayMaker.Actions {
	[ActionCategory("AI")]
	[Tooltip("Natychmiast zwraca jaki jest aktualny stan rootera")]
	public class AiRooterGetState : FsmStateAction {
		[RequiredField]
		[Tooltip("Rooter Armored state")]
		public FsmEvent ArmoredEvent;
		[RequiredField]
		[Tooltip("Rooter exposed state")]
		public FsmEvent ExposedEvent;
		
		[RequiredField]
		[Tooltip("Brak targetu.")]
		public FsmEvent InvalidEvent;
		
		private GameEnemyRooter GameEnemyRooter = null;

		public override void Reset() {
			this.GameEnemyRooter = null;
		}

		private void StartFsm(FsmEvent _event) {
			if (_event != null) {
				base.Fsm.Event(_event);
			}
		}

		public override void OnEnter() {
			this.GameEnemyRooter = base.Fsm.GameObject.GetComponent<GameEnemyRooter>();
			if (this.GameEnemyRooter != null) {
				var state = this.GameEnemyRooter.GetState();
				// Only two states have a case; any other value sends no event but still reaches
				// Finish.
				switch (state) {
					case GameEnemyRooter.State.Armored:
						this.StartFsm(this.ArmoredEvent);
						break;
					case GameEnemyRooter.State.Exposed:
						this.StartFsm(this.ExposedEvent);
						break;
				}
			} else {
				this.StartFsm(this.InvalidEvent);
			}
			base.Finish();
		}
	}
}
