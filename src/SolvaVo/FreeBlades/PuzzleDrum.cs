/*
 * Drum driven by external-action codes: 10 returns to WAITING and clears the target's rotation,
 * 100 starts COMPLETED, and 200 and 210 show and hide a use prompt. While COMPLETED, Update spins
 * rotationTarget about its local y axis from the state timer. Without an external action the drum
 * stays in WAITING.
 */
using UnityEngine;

namespace SolvaVo.FreeBlades
{
	public class PuzzleDrum : MonoBehaviour
	{
		private enum State
		{
			WAITING,
			COMPLETED
		}

		public PuzzleItemToActivate puzzleItem;

		public IExternalAction puzzleExternalAction;

		public Transform textTarget;

		public GameObject rotationTarget;

		private DynamicTextHud dynamicTextHud;

		public const string PUZZLE_DRUM_TEXT = "Press Circle To Use";

		private State state;

		private float timer;

		private void Start()
		{
			if (puzzleExternalAction != null)
			{
				puzzleExternalAction.RegisterActionExternal(ActionExternal);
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
				StartState(State.COMPLETED);
				break;
			case 200:
				// The prompt HUD is created once and reused afterwards.
				if (dynamicTextHud == null)
				{
					dynamicTextHud = Hud.CreateDynamicTextHud(textTarget, Vector3.zero, "Press Circle To Use");
				}
				else
				{
					dynamicTextHud.SetText(textTarget, Vector3.zero, "Press Circle To Use");
				}
				break;
			case 210:
				if (dynamicTextHud != null)
				{
					// Setting null text hides the prompt but keeps the HUD.
					dynamicTextHud.SetText(textTarget, Vector3.zero, null);
				}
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
				rotationTarget.transform.localRotation = Quaternion.identity;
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
			// Covers COMPLETED. The y angle is set from the timer rather than added to, at 90
			// degrees per second: after 2 s it is at 180. X and z are kept.
			default:
			{
				Quaternion localRotation = rotationTarget.transform.localRotation;
				Vector3 eulerAngles = localRotation.eulerAngles;
				eulerAngles.y = timer * 90f;
				localRotation.eulerAngles = eulerAngles;
				rotationTarget.transform.localRotation = localRotation;
				break;
			}
			case State.WAITING:
				break;
			}
		}

		private void Update()
		{
			RunState(Time.deltaTime);
		}
	}
}
