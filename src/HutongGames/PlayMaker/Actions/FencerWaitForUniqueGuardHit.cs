/*
 * Waits for the owner's IFencer to report unique guard hits, passing both the time window and the
 * counter to WasUniqueGuardHit, and sends Success once it does. With everyFrame off, one check on
 * entry decides between Success and Failure. With everyFrame on, a missing fencer sends Failure at
 * once; otherwise OnUpdate repeats the check each frame and never sends Failure.
 */
using SolvaVo.FreeBlades;
using UnityEngine;

namespace HutongGames.PlayMaker.Actions {
	[ActionCategory("AI")]
	[Tooltip("FencerWasUniqueGuardHit: czeka aż w danym czasie gracz uderzy unikalnie w fencera")]
	public class FencerWaitForUniqueGuardHit : FsmStateAction {
		[Tooltip("Ile ciosów danego typu się odpaliło")]
		public FsmInt counter;
		
		[Tooltip("W jakim czasie ciosy danego typu się odpaliły")]
		public FsmFloat time;
		
		[RequiredField]
		[Tooltip("odpala się po failu revive")]
		public FsmEvent Success;
		
		[Tooltip("odpala się po failu revive")]
		public FsmEvent Failure;
		
		[Tooltip("Repeat every frame while the state is active.")]
		public bool everyFrame;

		private IFencer Fencer;
		
		public override void Reset() {
			this.counter = 0;
			this.time = 0.0f;
			this.Success = null;
			this.Failure = null;
			this.everyFrame = true;
		}

		private void StartFsm(FsmEvent _event) {
			if (_event != null) {
				base.Fsm.Event(_event);
			}
		}

		public override void OnEnter() {
			this.Fencer = base.Owner.GetComponent<IFencer>();
			if (this.Fencer != null && !everyFrame) {
				if (Check()) {
					this.StartFsm(this.Success);
					base.Finish();
				} else {
					this.StartFsm(this.Failure);
					base.Finish();
				}
			} else if (everyFrame == false || this.Fencer == null) {
				this.StartFsm(this.Failure);
				base.Finish();
			}
		}
		
		private bool Check() {
			return this.Fencer.WasUniqueGuardHit(this.time.Value, this.counter.Value);
		}

		public override void OnUpdate() {
			if (Check()) {
				this.StartFsm(this.Success);
				base.Finish();
			}
		}
		
	}
}
