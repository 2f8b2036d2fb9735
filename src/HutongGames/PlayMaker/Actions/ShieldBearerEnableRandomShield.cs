/*
 * Brings the owner's shield bearer to exactly enableNumber active shields, choosing at random
 * which ones change. It snapshots every shield's state and plans the target in willBeActive. It
 * then applies the plan to each shield and mirrors every change over the network. Finally it
 * recounts live shields and sends Success only if the count equals enableNumber, otherwise
 * Failure.
 */
using SolvaVo.FreeBlades;
using UnityEngine;

namespace HutongGames.PlayMaker.Actions {
	[ActionCategory("AI")]
	[Tooltip("ShieldBearerEnableRandomShield: enabluje losowego shielda dla bearera")]
	public class ShieldBearerEnableRandomShield : FsmStateAction {

		public FsmInt enableNumber;
		
		[RequiredField]
		public FsmEvent Success;
		
		[RequiredField]
		public FsmEvent Failure;
		
		/// <summary>
		/// Reused scratch buffers, reallocated only when the shield count changes.
		/// </summary>
		private bool[] isActive;
		private bool[] willBeActive;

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
				int shieldsCount = pmzBearer.shields.Length;
				if (this.isActive == null || this.isActive.Length != shieldsCount) {
					this.isActive = new bool[shieldsCount];
					this.willBeActive = new bool[shieldsCount];
				}

				int activeSheldsCount = 0;
				for (int i = 0; i < shieldsCount; i++) {
					this.isActive[i] = pmzBearer.shields[i].shield.IsActive();
					this.willBeActive[i] = this.isActive[i];
					if (this.isActive[i]) {
						activeSheldsCount++;
					}
				}

				// A target of 0 or of the full count needs no random choice, so every shield is
				// simply planned off or on.
				if (this.enableNumber.Value == 0) {
					for (int i = 0; i < shieldsCount; i++) {
						this.willBeActive[i] = false;
					}
				} else if (this.enableNumber.Value == shieldsCount) {
					for (int i = 0; i < shieldsCount; i++) {
						this.willBeActive[i] = true;
					}
				} else {
					// Here enableNumber lies strictly between 0 and the count, so at least one
					// shield is on and one is off, and both scans find a target; for example, with
					// 4 shields and 0 and 1 active, starts 1 and 3 swap shield 1 for shield 3.
					if (activeSheldsCount == this.enableNumber.Value) { // Jak taka sama liczba to wyłącz jeden i włącz inny
						int randStart = UnityEngine.Random.Range(0, shieldsCount);
						int willDisable = 0;
						for (int i = 0; i < shieldsCount; i++) {
							willDisable = (i + randStart) % shieldsCount;
							if (this.isActive[willDisable]) {
								break;
							}
						}
						randStart = UnityEngine.Random.Range(0, shieldsCount);
						int willEnable = 0;
						for (int i = 0; i < shieldsCount; i++) {
							willEnable = (i + randStart) % shieldsCount;
							if (!this.isActive[willEnable]) {
								break;
							}
						}

						this.willBeActive[willDisable] = false;
						this.willBeActive[willEnable] = true;
					} else if (activeSheldsCount < this.enableNumber.Value) { // Jak mniejsza liczba to włącz nowe
						int randId;
						int checkCount = (this.enableNumber.Value - activeSheldsCount);
						// Each pass scans circularly from a random start for the first shield not
						// yet planned on, so repeated picks never reuse one; if enableNumber
						// exceeds the count, the extra passes find nothing and the final check
						// sends Failure.
						for (int j = 0; j < checkCount; j++) {
							int randStart = UnityEngine.Random.Range(0, shieldsCount);
							for (int i = 0; i < shieldsCount; i++) {
								randId = (i + randStart) % shieldsCount;
								if (!this.willBeActive[randId]) {
									this.willBeActive[randId] = true;
									break;
								}
							}
						}
					} else { // Jak większa to wyłącz nowe
						int randId;
						int checkCount = (activeSheldsCount - this.enableNumber.Value);
						for (int j = 0; j < checkCount; j++) {
							int randStart = UnityEngine.Random.Range(0, shieldsCount);
							for (int i = 0; i < shieldsCount; i++) {
								randId = (i + randStart) % shieldsCount;
								if (this.willBeActive[randId]) {
									this.willBeActive[randId] = false;
									break;
								}
							}
						}
					}
				}

				for (int i = 0; i < shieldsCount; i++) {
					if (this.willBeActive[i]) {
						pmzBearer.shields[i].shield.EnableShield();
						FreeBladesNetworkPlayer.ShieldBearerEnableShield(SynchronizationType.FromServerOnly, pmzBearer, i, true);
					} else {
						pmzBearer.shields[i].shield.DisableShield();
						FreeBladesNetworkPlayer.ShieldBearerEnableShield(SynchronizationType.FromServerOnly, pmzBearer, i, false);
					}
				}

				// Counts again from the shields themselves instead of the plan, so a shield that
				// did not switch makes the result Failure.
				activeSheldsCount = 0;
				for (int i = 0; i < shieldsCount; i++) {
					this.isActive[i] = pmzBearer.shields[i].shield.IsActive();
					if (this.isActive[i]) {
						activeSheldsCount++;
					}
				}

				if (activeSheldsCount == this.enableNumber.Value) {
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
