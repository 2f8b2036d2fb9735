/*
 * Turns the AI character to face left or right and then sets or clears the controller's facing
 * lock. OnEnter only arms Waiting and the work happens in OnUpdate. It waits for any current
 * rotation to stop, turns the character if it faces the wrong side, and waits for that rotation
 * too before StartFinish applies the lock and fires FinishEvent.
 */
using UnityEngine;
using HutongGames.PlayMaker;

namespace HutongGames.PlayMaker.Actions
{
	[ActionCategory("AI")]
	[Tooltip(@"Odwraca się w kierunku targetu i zaczyna/przerywa lockowanie patrzenia w kierunku targetu.
Przydatne aby np. był cały czas zwrócony w danym kierunku. Nawet jak idzie do tyłu")]
	public class AiLockFacing : FsmStateAction
	{
		[Tooltip("Facing left or right")]
		public FsmBool facingLeft;

		[Tooltip("Czy ma zacząć czy przerwać lockowanie w kierunku targetu")]
		public FsmBool lockFacing;

		[Tooltip("Odpala się po zakończeniu obracania, nie po rozpoczęciu obracania")]
		public FsmEvent FinishEvent;
		protected SolvaVo.FreeBlades.AiController AiController;
		protected SolvaVo.FreeBlades.GameCharacter GameCharacter;
		bool Waiting;

		public override void Reset()
		{
			FinishEvent = null;
			AiController=null;
			GameCharacter=null;
			lockFacing = true;
		}

		public override void OnEnter()
		{
			AiController = Fsm.GameObject.GetComponent<SolvaVo.FreeBlades.AiController>();
			GameCharacter = AiController.GetPlayer();

			Waiting = true;
		}

		protected virtual void StartFinish()
		{
			if(lockFacing.Value)
				AiController.LockFacing(facingLeft.Value);
			else
				AiController.RemoveLockFacing();
			Finish();
			if(FinishEvent!=null)
				Fsm.Event(FinishEvent);
		}

		void CheckIsRotating()
		{
			if(Waiting && AiController.IsRotating()==false)
			{
				if(facingLeft.Value==true && GameCharacter.IsFacingLeft())
				{
					StartFinish();
					return;
				}
				else if(facingLeft.Value==false && GameCharacter.IsFacingRight())
				{
					StartFinish();
					return;
				}
				// Reached only when the character faces the wrong side: any target lock is dropped
				// and walking is stopped while it turns, and Waiting is cleared so the turn is
				// issued once.
				AiController.RemoveLockFacingTarget();
				GameCharacter.FaceTarget(facingLeft.Value);
				AiController.StopWalking();
				Waiting=false;
			}
			// If the controller reports no rotation right after FaceTarget, this finishes in the
			// same update; otherwise later updates land here once rotation stops.
			if(!Waiting && AiController.IsRotating()==false)
			{
				StartFinish();
				return;
			}
		}

		public override void OnUpdate()
		{
			CheckIsRotating();
		}
	}
}
