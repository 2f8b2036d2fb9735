/*
 * PlayMaker action that, on entering its state, finds the Hazard on the chosen object and calls
 * SynchronizeGoToState with the selected state. It finishes at once, and a missing object or
 * component is skipped.
 */
using UnityEngine;
using HutongGames.PlayMaker;
using HutongGames.PlayMaker.Actions;

namespace SolvaVo.FreeBlades
{
	[ActionCategory("Hazard")]
	[HutongGames.PlayMaker.Tooltip("Odpala dany stan dla hazardu")]
	public class FsmHazardGoToState : FsmStateActionWithComment
	{

		[HutongGames.PlayMaker.Tooltip("game object z hazardem")]
		[RequiredField]
		public FsmOwnerDefault hazard;

		[ObjectType( typeof( SolvaVo.FreeBlades.Hazard.State))]
        public FsmEnum state;

		public override void Reset()
		{
			hazard = null;
		}

		public override void OnEnter()
		{
			GameObject go = Fsm.GetOwnerDefaultTarget( hazard);

			if (go != null)
			{
				Hazard hazard = go.GetComponent< Hazard>();

				if (hazard != null)
				{
					hazard.SynchronizeGoToState( (Hazard.State)state.Value);
				}
			}

			// Finishes on every path, so the action never stays running.
			Finish();
		}
	}
}
