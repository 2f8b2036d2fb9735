/*
 * Reuses the AiFaceEnemy turning flow and replaces only its completion step: StartFinish sets or
 * clears the controller's lock on facing the target, sends FinishEvent if set, and then finishes.
 */
using UnityEngine;
using HutongGames.PlayMaker;

namespace HutongGames.PlayMaker.Actions
{
	[ActionCategory("AI")]
	[Tooltip(@"Odwraca się w kierunku targetu i zaczyna/przerywa lockowanie patrzenia w kierunku targetu.
Przydatne aby np. był cały czas zwrócony w kierunku targetu. Nawet jak idzie do tyłu")]
	public class AiLockFacingTarget : AiFaceEnemy
	{
		[Tooltip("Czy ma zacząć czy przerwać lockowanie w kierunku targetu")]
		public FsmBool lockFacing;

		protected override void StartFinish()
		{
			if(lockFacing.Value)
				AiController.LockFacingTarget();
			else
				AiController.RemoveLockFacingTarget();

			if(FinishEvent!=null)
				Fsm.Event(FinishEvent);

			Finish();
		}
	}
}
