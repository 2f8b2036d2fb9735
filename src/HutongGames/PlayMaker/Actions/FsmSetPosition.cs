/*
 * Sets a GameObject's position from a stored vector and/or single axes and applies it through the
 * network player with the chosen synchronization type. It does not write the transform directly.
 * The everyFrame and lateUpdate flags decide whether the write happens once on entry, in every
 * Update, or in LateUpdate. OnPreprocess makes the FSM deliver LateUpdate calls when lateUpdate is
 * on.
 */
using System;
using SolvaVo.FreeBlades;
using UnityEngine;

namespace HutongGames.PlayMaker.Actions {
	[ActionCategory(ActionCategory.Transform)]
	[Tooltip("Sets the Position of a Game Object. To leave any axis unchanged, set variable to 'None'.")]
	public class FsmSetPosition : FsmStateAction {
		[RequiredField]
		[Tooltip("The GameObject to position.")]
		public FsmOwnerDefault gameObject;

		[UIHint(UIHint.Variable)]
		[Tooltip("Use a stored Vector3 position, and/or set individual axis below.")]
		public FsmVector3 vector;

		public FsmFloat x;

		public FsmFloat y;

		public FsmFloat z;

		[Tooltip("Use local or world space.")]
		public Space space;

		[Tooltip("Repeat every frame.")]
		public bool everyFrame;

		[Tooltip("Perform in LateUpdate. This is useful if you want to override the position of objects that are animated or otherwise positioned in Update.")]
		public bool lateUpdate;

		[Tooltip("Jaki jest typ synchronizacji networkingowej")]
		public SynchronizationType synchronization;

		public override void Reset() {
			this.gameObject = null;
			this.vector = null;
			this.x = new FsmFloat {
				UseVariable = true
			};
			this.y = new FsmFloat {
				UseVariable = true
			};
			this.z = new FsmFloat {
				UseVariable = true
			};
			this.space = Space.Self;
			this.everyFrame = false;
			this.lateUpdate = false;
		}

		public override void OnPreprocess() {
			if (this.lateUpdate)
				base.Fsm.HandleLateUpdate = true;
		}

		public override void OnEnter() {
			// One-shot mode; in the other modes the writes happen in OnUpdate or OnLateUpdate
			// instead of here.
			if (!this.everyFrame && !this.lateUpdate) { // Jak nie każda klatka i nie late update
				this.DoSetPosition();
				base.Finish();
			}
		}

		public override void OnUpdate() {
			if (!this.lateUpdate)
				this.DoSetPosition();
		}

		/// <summary>
		/// With lateUpdate on and everyFrame off, this is where the single write and the Finish
		/// happen.
		/// </summary>
		public override void OnLateUpdate() {
			if (this.lateUpdate)
				this.DoSetPosition();

			if (!this.everyFrame)
				base.Finish();
		}

		// Set the position of the game object
		private void DoSetPosition() {
			GameObject go = base.Fsm.GetOwnerDefaultTarget(this.gameObject);
			if (go == null)
				return;

			Vector3 position;
			// With no stored vector, the current position in the chosen space is the base, so
			// unset axes keep their values; for example, world position (1, 2, 3) with only x = 5
			// becomes (5, 2, 3).
			if (this.vector.IsNone) {
				if (this.space == Space.World)
					position = go.transform.position;
				else
					position = go.transform.localPosition;
			} else {
				position = this.vector.Value;
			}

			if (!this.x.IsNone)
				position.x = this.x.Value;
			if (!this.y.IsNone)
				position.y = this.y.Value;
			if (!this.z.IsNone)
				position.z = this.z.Value;

			// The boolean is true for Space.Self, marking the position as local.
			FreeBladesNetworkPlayer.SetPosition(synchronization, go.transform, this.space != Space.World, position);
		}
	}
}
