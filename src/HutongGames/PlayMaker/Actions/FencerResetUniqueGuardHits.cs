/*
 * Clears the unique guard hit record of the owner's IFencer component, if there is one, and
 * finishes in the same frame.
 */
using SolvaVo.FreeBlades;
using UnityEngine;

namespace HutongGames.PlayMaker.Actions {
	[ActionCategory("AI")]
	[Tooltip("FencerResetUniqueGuardHits: resetuje unikalne guard hity dla Fencera")]
	public class FencerResetUniqueGuardHits : FsmStateAction {
		
		public override void OnEnter() {
			IFencer fencer = base.Owner.GetComponent<IFencer>();
			if (fencer != null) {
				fencer.ResetUniqueGuardHits();
			}
			base.Finish();
		}

	}
}
