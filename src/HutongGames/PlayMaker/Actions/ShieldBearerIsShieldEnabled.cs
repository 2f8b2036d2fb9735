/*
 * Asks the owner's shield bearer whether the shield at shieldId is active. It finishes with
 * Success if so, or with Failure when the shield is not active or the owner has no shield bearer
 * component.
 */
using SolvaVo.FreeBlades;
using UnityEngine;

namespace HutongGames.PlayMaker.Actions {
	[ActionCategory("AI")]
	[Tooltip("ShieldBearerIsShieldEnabled: czy dany shield jest enablowany dla bearera")]
	public class ShieldBearerIsShieldEnabled : FsmStateAction {
		public FsmInt shieldId;
		
		[RequiredField]
		public FsmEvent Success;
		
		[RequiredField]
		public FsmEvent Failure;
		
		public override void OnEnter() {
			this.IsShieldActive();
		}

		/// <summary>
		/// Sends the event when one is assigned and finishes in either case, so every path ends the
		/// action in the same frame.
		/// </summary>
		protected void FinishFsm(FsmEvent _event) {
			if (_event != null) {
				base.Fsm.Event(_event);
			}
			base.Finish();
		}

		private void IsShieldActive() {
			GameEnemyPmzShieldBearer pmzBearer = base.Owner.GetComponent<GameEnemyPmzShieldBearer>();
			if (pmzBearer != null) {
				if (pmzBearer.IsShieldActive(this.shieldId.Value)) {
					this.FinishFsm(this.Success);
				} else {
					this.FinishFsm(this.Failure);
				}
			} else {
				this.FinishFsm(this.Failure);
			}
		}

	}
}
