/*
 * Tells whether the AI controller's target lies to the left or right of the controlled character.
 * It compares their world z coordinates and ignores the character's facing. A missing controller,
 * character or target sends InvalidEvent. The action always finishes in the same frame.
 */
using System.Linq;
using HutongGames.PlayMaker;
using SolvaVo.FreeBlades;
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
	[ActionCategory("AI"), Tooltip("Get Ai Target position relative to Ai Player in absolute world direction (left, right).")]
	public class AiGetTargetAbsolutePosition : FsmStateAction
	{
		private SolvaVo.FreeBlades.AiController AiController;
		
		[RequiredField]
		[Tooltip("Ai Target is left from Ai Player")]
		public FsmEvent LeftEvent;
		[RequiredField]
		[Tooltip("Ai Target is right from Ai Player")]
		public FsmEvent RightEvent;
		[Tooltip("No Ai Target or Ai Player available")]
		public FsmEvent InvalidEvent;

		public override void Reset()
		{
			AiController = null;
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
			AiController = Fsm.GameObject.GetComponent<SolvaVo.FreeBlades.AiController>();
			if (AiController != null)
			{
				ITargetable target = AiController.GetTarget();
				GameCharacter aiPlayer = AiController.GetPlayer();
				// Both a live character, tested through Unity's bool conversion, and a non-null
				// target are needed.
				if (aiPlayer && target != null)
				{
					Vector3 playerPos = aiPlayer.transform.position;
					// Only the z axis is compared. For example, a target at z 5 with the player at
					// z 3 sends RightEvent. Equal z values send LeftEvent.
					if (target.GetPosition().z > playerPos.z)
					{
						StartFsm(RightEvent);
					}
					else
					{
						StartFsm(LeftEvent);
					}
				}
				else
				{
					StartFsm(InvalidEvent);
				}
			}
			else
			{
				StartFsm(InvalidEvent);
			}
			
			Finish();
		}		
	}
}
