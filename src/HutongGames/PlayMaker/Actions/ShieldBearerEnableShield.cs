/*
 * Turns each of the owner shield bearer's shields on or off from the matching enable entry and
 * sends every change over the network. It then reads the shields back and sends Failure at the
 * first one whose state differs, otherwise Success.
 */
using SolvaVo.FreeBlades;
using UnityEngine;

namespace HutongGames.PlayMaker.Actions {
	[ActionCategory("AI")]
	[Tooltip("ShieldBearerEnableShield: enabluje dane shieldy dla bearera")]
	public class ShieldBearerEnableShield : FsmStateAction {

		public FsmBool[] enable;
		
		[RequiredField]
		public FsmEvent Success;
		
		[RequiredField]
		public FsmEvent Failure;
		
		public override void OnEnter() {
			this.StartRandomShield();
		}

		protected void FinishFsm(FsmEvent _event) {
			if (_event != null) {
				base.Fsm.Event(_event);
			}
			base.Finish();
		}

		private void StartRandomShield() {
			GameEnemyPmzShieldBearer pmzBearer = base.Owner.GetComponent<GameEnemyPmzShieldBearer>();
			if (pmzBearer != null) {
				// Only indices present in both arrays are touched; for example, 3 shields and 2
				// flags leave shield 2 as it was and unchecked.
				int shieldsCount = Mathf.Min(pmzBearer.shields.Length, this.enable.Length);

				for (int i = 0; i < shieldsCount; i++) {
					if (this.enable[i].Value) {
						pmzBearer.shields[i].shield.EnableShield();
						FreeBladesNetworkPlayer.ShieldBearerEnableShield(SynchronizationType.FromServerOnly, pmzBearer, i, true);
					} else {
						pmzBearer.shields[i].shield.DisableShield();
						FreeBladesNetworkPlayer.ShieldBearerEnableShield(SynchronizationType.FromServerOnly, pmzBearer, i, false);
					}
				}

				for (int i = 0; i < shieldsCount; i++) {
					if (pmzBearer.shields[i].shield.IsActive() != this.enable[i].Value) {
						this.FinishFsm(this.Failure);
						return;
					}
				}

				this.FinishFsm(this.Success);
			} else {
				this.FinishFsm(this.Failure);
			}
		}

	}
}
