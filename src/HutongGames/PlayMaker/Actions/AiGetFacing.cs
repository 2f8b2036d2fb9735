/*
 * Sends LeftEvent or RightEvent from the facing of the character held by the AI controller, then
 * always finishes. A missing controller or character sends InvalidEvent, which is optional.
 */
using HutongGames.PlayMaker;
using SolvaVo.FreeBlades;
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
	[ActionCategory("AI"), Tooltip("Get Ai Player facing (left, right).")]
	public class AiGetFacing : FsmStateAction
	{
		private SolvaVo.FreeBlades.AiController AiController;
		
		[RequiredField]
		[Tooltip("Ai Player is facing left")]
		public FsmEvent LeftEvent;
		[RequiredField]
		[Tooltip("Ai Player is facing right")]
		public FsmEvent RightEvent;
		[Tooltip("No Ai Player available")]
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
				GameCharacter aiPlayer = AiController.GetPlayer();
				// Unity's bool conversion is used, so a destroyed character also counts as
				// missing.
				if (aiPlayer)
				{
					if (aiPlayer.IsFacingRight())
					{
						// Only IsFacingRight is checked. Any other facing is reported as left.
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
