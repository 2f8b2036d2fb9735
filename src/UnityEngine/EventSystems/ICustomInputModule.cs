/*
 * Input module contract: its type, button hold, press and release by string name, last input time
 * per pad, and acceleration.
 */
using BrataDor.InputControl;
using UnityEngine;

namespace UnityEngine.EventSystems
{
	public interface ICustomInputModule
	{
		InputModuleType GetInputModuleType();

		bool ButtonHold(string buttonInputType);
		bool ButtonPressed(string buttonInputType);
		bool ButtonReleased(string buttonInputType);
		float GetLastInputTime(int padId);

		Vector3 GetAcceleration();
	}
}
