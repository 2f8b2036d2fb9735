/*
 * PlayMaker action that, on entering its state, finds the HazardGroup on the chosen object and
 * calls SynchronizeGoToState with the selected state. It finishes at once even if no group is
 * found.
 */
using UnityEngine;
using HutongGames.PlayMaker;
using HutongGames.PlayMaker.Actions;

namespace SolvaVo.FreeBlades
{
	[ActionCategory("Hazard")]
	[HutongGames.PlayMaker.Tooltip("Odpala dany stan dla hazard group")]
	public class FsmHazardGroupGoToState : FsmStateActionWithComment
	{

		[HutongGames.PlayMaker.Tooltip("game object z hazardem")]
		[RequiredField]
		public FsmOwnerDefault hazardGroup;

		[ObjectType( typeof( SolvaVo.FreeBlades.Hazard.State))]
        public FsmEnum state;

		public override void Reset()
		{
			hazardGroup = null;
		}

		public override void OnEnter()
		{
			GameObject go = Fsm.GetOwnerDefaultTarget( hazardGroup);

			if (go != null)
			{
				HazardGroup hazardGroup = go.GetComponent< HazardGroup>();

				if (hazardGroup != null)
				{
					// The enum value is cast to Hazard.State, the same type the group receives.
					hazardGroup.SynchronizeGoToState( (Hazard.State)state.Value);
				}
			}

			Finish();
		}
	}
}
