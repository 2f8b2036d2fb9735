/*
 * Sends one event from a shield state. The state comes from the AI controller when one exists;
 * otherwise it is read from a Shield component on the same GameObject. ENABLED and DISABLED have
 * their own events. DEAD, any other state, and a missing shield all send InvalidEvent. The action
 * always finishes in the same frame.
 */
using HutongGames.PlayMaker;
using SolvaVo.FreeBlades;
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
	[ActionCategory("AI"), Tooltip("Natychmiast zwraca jaki jest aktualny stan shielda.\nZwraca tylko jeden stan.")]
	public class AiGetShieldState : FsmStateAction
	{
		private SolvaVo.FreeBlades.AiController AiController;

		[RequiredField]
		[Tooltip("Shield jest zenablowany.")]
		public FsmEvent EnabledEvent;
		[RequiredField]
		[Tooltip("Shield jest zdisablowany.")]
		public FsmEvent DisabledEvent;
		[RequiredField]
		[Tooltip("Brak Shielda.")]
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
				// A present controller is always used, and the Shield component fallback is not
				// consulted.
				var state = AiController.GetShieldState();
				switch(state)
				{
					case Shield.State.ENABLED:
						StartFsm(EnabledEvent);
						break;
					case Shield.State.DISABLED:
						StartFsm(DisabledEvent);
						break;
					// A dead shield is reported the same way as having no shield.
					case Shield.State.DEAD:
						StartFsm(InvalidEvent);
						break;
					default:
						StartFsm(InvalidEvent);
						break;
				}
			}
			else
			{
				// The fallback works for objects without an AI controller that carry a Shield
				// directly.
				var shield = Fsm.GameObject.GetComponent<Shield>();
				if (shield != null)
				{
					var state = shield.GetState();
					switch(state)
					{
						case Shield.State.ENABLED:
							StartFsm(EnabledEvent);
							break;
						case Shield.State.DISABLED:
							StartFsm(DisabledEvent);
							break;
						case Shield.State.DEAD:
							StartFsm(InvalidEvent);
							break;
						default:
							StartFsm(InvalidEvent);
							break;
					}
				}
				else
				{
					StartFsm(InvalidEvent);
				}
			}
			Finish();
		}		
	}
}
