/*
 * An external action that can be activated and deactivated, started from GameInput for an
 * ExternalActionUser, and asked whether it is occupied. It notifies subscribers with an int and
 * the user.
 */
using BrataDor;
using System;

namespace SolvaVo.FreeBlades
{
	public interface IExternalAction
	{
		void Activate();
		void Deactivate();
		bool StartExternalActionUsingInput(GameInput gameInput, ExternalActionUser externalActionUser);
		void RegisterActionExternal(Action<int, ExternalActionUser> _event);
		void UnregisterActionExternal(Action<int, ExternalActionUser> _event);
		bool IsOccupant();
	}
}
