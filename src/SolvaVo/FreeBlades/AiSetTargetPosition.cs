/*
 * PlayMaker action that moves the owner-default object onto the current target of the AiController
 * on the FSM's own GameObject. It uses either the target's ground position or its plain position,
 * and applies it through FreeBladesNetworkPlayer with the chosen synchronization type. OnEnter
 * resolves the controller and the moved transform, then either fires SuccessEvent or FailEvent and
 * finishes, or, with everyFrame set, keeps repositioning in OnUpdate until a check fails.
 */
using HutongGames.PlayMaker;
using UnityEngine;

namespace SolvaVo.FreeBlades
{
	[ActionCategory("Ai")]
	[Tooltip("Ustawia dany obiekt w pozycji aktualnego targetu")]
	public class AiSetTargetPosition : FsmStateAction
	{
		[Tooltip("odpala się po zakończeniu przesunięcia. Jak everyFrame na true to nigdy sie nie odpala")]
		public FsmEvent SuccessEvent;

		[Tooltip("odpala się po failu przesunięcia")]
		public FsmEvent FailEvent;

		[RequiredField]
		[Tooltip("pozycja do przesuwania")]
		public FsmOwnerDefault MovePosition;

		[Tooltip("Czy użyć pozycji targetu na ziemi")]
		public FsmBool useGroundPosition;

		[Tooltip("Repeat every frame while the state is active.")]
		public bool everyFrame;
		
		[Tooltip("Jaki jest typ synchronizacji networkingowej")]
		public SynchronizationType synchronization;

		private AiController AiController;
		private Transform MovePositionTransform;
		
		public override void Reset()
		{
			// Ground position is the default; Reset is PlayMaker's hook for fresh or reset action
			// fields.
			useGroundPosition = true;
		}
    
		private void StartFsm(FsmEvent _event)
		{
			// A null event is skipped, so leaving SuccessEvent or FailEvent empty only suppresses
			// the transition.
			if (_event != null)
			{
				Fsm.Event(_event);
			}
		}

		public override void OnEnter()
		{
			this.AiController = Fsm.GameObject.GetComponent<AiController>();
			
			GameObject go = base.Fsm.GetOwnerDefaultTarget(MovePosition);
			if (go != null)
			{
				MovePositionTransform = go.transform;
			}
			
			if (this.AiController != null && AiController.GetTarget() != null && MovePositionTransform != null)
			{
				if (SynchronizeMove())
				{
					// With everyFrame the action stays active after a successful first move, so
					// SuccessEvent never fires and OnUpdate takes over.
					if (!everyFrame)
					{
						StartFsm(SuccessEvent);
						Finish();
						return;
					}
				}
				else
				{
					if(!everyFrame)
					{
						StartFsm(FailEvent);
						Finish();
						return;
					}
				}
			}
			else
			{
				StartFsm(FailEvent);
				Finish();
			}
		}
		
		public override void OnUpdate()
		{
			if (this.AiController != null && AiController.GetTarget() != null && MovePositionTransform != null)
			{
				if (!SynchronizeMove())
				{
					StartFsm(FailEvent);
					Finish();
					return;
				}
			}
			else
			{
				StartFsm(FailEvent);
				Finish();
			}
		}
		
		private bool SynchronizeMove()
		{
			ITargetable target = AiController.GetTarget();
			// An inactive target counts as a failure, which ends the action with FailEvent.
			if (target != null && target.IsActive())
			{
				var pos = useGroundPosition.Value ? target.GetGroundPosition() : target.GetPosition();
				FreeBladesNetworkPlayer.TransformSetPosition(synchronization, MovePositionTransform, pos);
				return true;
			}
			return false;
		}
	}

}
