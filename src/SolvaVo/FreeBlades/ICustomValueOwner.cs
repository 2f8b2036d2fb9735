/*
 * Exposes a custom float value and its maximum, and a setter. Callers can subscribe or unsubscribe
 * to callbacks that take a float.
 */
using System;

namespace SolvaVo.FreeBlades
{
	public interface ICustomValueOwner
	{
		float GetCustomValue();
		float GetCustomValueMax();
		void ActionSetCustomValue(float customValue);
		void RegisterActionSetCustomValue(Action<float> _event);
		void UnregisterActionSetCustomValue(Action<float> _event);
	}
}
