/*
 * Use switch driven by external-action codes. Code 100 enters USING and calls Use on the switch
 * target, falling back to WAITING if there is no target or Use refuses. While USING, it waits each
 * frame for the target's CanUse; it then activates the external action and returns to WAITING.
 * Codes 10, 200 and 210 reset the switch and show or hide the prompt.
 */
using UnityEngine;

namespace SolvaVo.FreeBlades
{
	public class PuzzleSwitch : MonoBehaviour
	{
		private enum State
		{
			WAITING,
			USING,
			COMPLETED
		}

		public const string PUZZLE_USE_TEXT = "Press Circle To Use";

		public IExternalAction puzzleExternalAction;

		public Transform textTarget;

		public GameObject switchTarget;

		private PuzzleSwitchTargetInterface switchTargetInterface;

		private DynamicTextHud dynamicTextHud;

		private State state;

		private float timer;

		private void Start()
		{
			if (puzzleExternalAction != null)
			{
				puzzleExternalAction.RegisterActionExternal(ActionExternal);
			}
			if (switchTarget != null)
			{
				// The target interface is looked up once; a switchTarget added later is ignored.
				switchTargetInterface = switchTarget.GetComponent<PuzzleSwitchTargetInterface>();
			}
		}

		private void ShowHelpText()
		{
			if (dynamicTextHud == null)
			{
				dynamicTextHud = Hud.CreateDynamicTextHud(textTarget, Vector3.zero, "Press Circle To Use");
			}
			else
			{
				dynamicTextHud.SetText(textTarget, Vector3.zero, "Press Circle To Use");
			}
		}

		private void HideHelpText()
		{
			if (dynamicTextHud != null)
			{
				dynamicTextHud.SetText(textTarget, Vector3.zero, null);
			}
		}

		private void ActionExternal(int type, ExternalActionUser externalActionUser)
		{
			switch (type)
			{
			case 10:
				StartState(State.WAITING);
				break;
			case 100:
				StartState(State.USING);
				break;
			case 200:
				ShowHelpText();
				break;
			case 210:
				HideHelpText();
				break;
			}
		}

		private void StartState(State _state)
		{
			state = _state;
			timer = 0f;
			switch (state)
			{
			case State.WAITING:
				// The prompt comes back after use if someone is still occupying the switch.
				if (puzzleExternalAction.IsOccupant())
				{
					ShowHelpText();
				}
				break;
			case State.USING:
				if (switchTargetInterface != null)
				{
					if (!switchTargetInterface.Use())
					{
						StartState(State.WAITING);
					}
				}
				else
				{
					StartState(State.WAITING);
				}
				break;
			case State.COMPLETED:
				break;
			}
		}

		private void RunState(float time)
		{
			timer += time;
			switch (state)
			{
			// Covers USING. With PuzzleSwitchMove as the target, CanUse turns true when its move
			// completes, so activation follows the end of the move.
			default:
				if (switchTargetInterface != null && switchTargetInterface.CanUse())
				{
					puzzleExternalAction.Activate();
					StartState(State.WAITING);
				}
				break;
			case State.WAITING:
			case State.COMPLETED:
				break;
			}
		}

		private void Update()
		{
			RunState(Time.deltaTime);
		}
	}
}
