/*
 * PlayMaker action that maps the AI target's position onto the segment between two target markers
 * and places the moved object at the matching point between two move markers. OnEnter resolves all
 * five owner-default transforms and the AiController, and fails at once if any is missing or there
 * is no target. Otherwise it positions once and either finishes with an event or, with everyFrame,
 * repeats each frame in OnUpdate. Marker positions are read on every call, so moving markers are
 * followed.
 */
using HutongGames.PlayMaker;
using UnityEngine;
using UnityEngine.Serialization;

namespace SolvaVo.FreeBlades
{
	[ActionCategory("Ai")]
	[Tooltip("Synchronizuje move z pozycją Targetu danego AI: podobnie jak CTE_GameObjectSynchronizeMove")]
	public class AiSynchronizeMoveWithTarget : FsmStateAction
	{
		[RequiredField]
		[Tooltip("odpala się po zakończeniu przesunięcia. Jak everyFrame na true to nigdy sie nie odpala")]
		public FsmEvent SuccessEvent;

		[RequiredField]
		[Tooltip("odpala się po failu przesunięcia")]
		public FsmEvent FailEvent;

		[RequiredField]
		[Tooltip("pozycja do przesuwania")]
		public FsmOwnerDefault MovePosition;

		[RequiredField]
		[Tooltip("pozycja startowa")]
		public FsmOwnerDefault StartMovePosition;

		[RequiredField]
		[Tooltip("pozycja końcowa")]
		public FsmOwnerDefault EndMovePosition;

		[RequiredField]
		[Tooltip("pozycja startowa targetu")]
		public FsmOwnerDefault StartTargetPosition;

		[RequiredField]
		[Tooltip("pozycja końcowa targetu")]
		public FsmOwnerDefault EndTargetPosition;

		[Tooltip("Repeat every frame while the state is active.")]
		public bool everyFrame;
		
		[Tooltip("Jaki jest typ synchronizacji networkingowej")]
		public SynchronizationType synchronization;

		private AiController AiController;

		private Transform MovePositionTransform;
		private Transform StartMovePositionTransform;
		private Transform EndMovePositionTransform;
		private Transform StartTargetPositionTransform;
		private Transform EndTargetPositionTransform;
		
		public override void Reset()
		{
		}
    
		private void StartFsm(FsmEvent _event)
		{
			if (_event != null)
			{
				Fsm.Event(_event);
			}
		}

		public override void OnEnter()
		{
			// The controller is taken from the FSM's own GameObject, not from any of the
			// owner-default fields.
			this.AiController = Fsm.GameObject.GetComponent<AiController>();
			
			GameObject go = base.Fsm.GetOwnerDefaultTarget(MovePosition);
			if (go != null)
			{
				MovePositionTransform = go.transform;
			}
			
			go = base.Fsm.GetOwnerDefaultTarget(StartMovePosition);
			if (go != null)
			{
				StartMovePositionTransform = go.transform;
			}
			
			go = base.Fsm.GetOwnerDefaultTarget(EndMovePosition);
			if (go != null)
			{
				EndMovePositionTransform = go.transform;
			}
			
			go = base.Fsm.GetOwnerDefaultTarget(StartTargetPosition);
			if (go != null)
			{
				StartTargetPositionTransform = go.transform;
			}
			
			go = base.Fsm.GetOwnerDefaultTarget(EndTargetPosition);
			if (go != null)
			{
				EndTargetPositionTransform = go.transform;
			}
			
			// All five transforms and a current target are required; missing any one sends
			// FailEvent and finishes even when everyFrame is set.
			if (this.AiController != null && AiController.GetTarget() != null && MovePositionTransform != null && StartMovePositionTransform != null && EndMovePositionTransform != null && StartTargetPositionTransform != null && EndTargetPositionTransform != null)
			{
				if (SynchronizeMove())
				{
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
			if (this.AiController != null && AiController.GetTarget() != null && MovePositionTransform != null && StartMovePositionTransform != null && EndMovePositionTransform != null && StartTargetPositionTransform != null && EndTargetPositionTransform != null)
			{
				// Only failures end the repeating mode; a successful frame just keeps the state
				// running.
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
			if (target != null)
			{
				var originPos = target.GetPosition();
				var transformA_Pos = StartTargetPositionTransform.position;
				var transformB_Pos = EndTargetPositionTransform.position;
				var sqrMagnitude = (transformB_Pos - transformA_Pos).sqrMagnitude;
				// Coinciding start and end target markers give a zero-length segment, so no
				// projection exists and the move fails.
				if (sqrMagnitude <= 0)
				{
					return false;
				}
				// t is the projection of the target onto the line from A to B, as a fraction of
				// the segment's length: with A=(0,0,0), B=(10,0,0) and the target at (4,3,0),
				// dot((4,3,0),(10,0,0))=40 over 100 gives t=0.4. Targets past either end give t
				// below 0 or above 1.
				var t = -Vector3.Dot(transformA_Pos - originPos, transformB_Pos - transformA_Pos) / sqrMagnitude;
				// The same fraction is used between the move markers, so t=0.4 puts the object 40%
				// of the way from the start marker to the end marker with linear blending.
				FreeBladesNetworkPlayer.TransformSetPosition(synchronization, MovePositionTransform, BrinoVel.Utils.MassBlendTypeUtils.Blend(StartMovePositionTransform.position, EndMovePositionTransform.position, t, BrinoVel.Utils.MassBlendType.Linear));
				return true;
			}
			return false;
		}
	}

}
