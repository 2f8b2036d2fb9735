/*
 * Waits until the owner's IFencer reports no guard hit within the given time window, then sends
 * Success. With everyFrame off, one check on entry sends Success or Failure at once. With
 * everyFrame on, OnUpdate repeats the check each frame and only ever sends Success.
 */
using SolvaVo.FreeBlades;
using UnityEngine;

namespace HutongGames.PlayMaker.Actions {
	[ActionCategory("AI")]
	[Tooltip("FencerWaitForNoGuardHit: czeka aż w danym czasie nie było żadnego unikalnego hita")]
	public class FencerWaitForNoGuardHit : FsmStateAction {
		[Tooltip("W jakim czasie ciosy danego typu się nie odpaliły")]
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
			return !this.Fencer.WasGuardHit(this.time.Value);
		}

		public override void OnUpdate() {
			if (Check()) {
				this.StartFsm(this.Success);
				base.Finish();
			}
		}

	}
}
