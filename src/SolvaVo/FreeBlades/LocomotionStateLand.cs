/*
 * Landing state: plays the land animation, applies land stagger to moving and attacking, then
 * switches to walk and signals the landing.
 */
using UnityEngine;

namespace SolvaVo.FreeBlades
{
	public class LocomotionStateLand : GameCharacterLocomotionState
	{
		public override void OnEnter()
		{
			Owner.StartJumpLandAnimation(Owner.ToLandCrossfade, 0.0f);

			Owner.SetStaggerMove(Owner.LandStagger);
			Owner.SetStaggerAttack(Owner.LandStagger);
			Owner.RefreshStagger();
			Owner.StartLocomotionStateWalk(50);
			Owner.OnLand();
		}
	}
}
