/*
 * Forces a named state on the PlayMakerFSM of the target GameObject and finishes in the same
 * frame. It skips silently when the object, the FSM component or the name is missing or empty.
 */
using HutongGames.PlayMaker;

namespace HutongGames.PlayMaker.Actions {
	[ActionCategory(ActionCategory.Debug)]
	[Tooltip("Start Fsm State")]
	public class FsmSetState : FsmStateAction {
		[RequiredField]
		[Tooltip("The GameObject to Start Fsm State.")]
		public FsmOwnerDefault gameObject;

		[RequiredField]
		[Tooltip("State Name")]
		public FsmString stateName;

		public override void Reset() {
			this.gameObject = null;
			this.stateName = null;
		}

		public override void OnEnter() {
			this.DoStartStateName();
			base.Finish();
		}

		private void DoStartStateName() {
			UnityEngine.GameObject gameObject = base.Fsm.GetOwnerDefaultTarget(this.gameObject);
			if (gameObject == null) {
				return;
			}
			PlayMakerFSM component = gameObject.GetComponent<PlayMakerFSM>();
			if (component == null) {
				return;
			}
			if (this.stateName == null) {
				return;
			}
			if (string.IsNullOrEmpty(this.stateName.Value)) {
				return;
			}
			// Only an enabled FSM is switched; a disabled one is left as it is.
			if (component && component.enabled) {
				component.SetState(this.stateName.Value);
			}
		}
	}
}
