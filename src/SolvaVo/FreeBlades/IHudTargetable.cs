/*
 * Object shown on HUDs. It can enable or disable its HUD and attach or detach Hud instances. It
 * can also raise, or let callers subscribe to, its removal-as-current event.
 */
using System;
using UnityEngine;

namespace SolvaVo.FreeBlades
{
	public interface IHudTargetable
	{
		void EnableHud();
		void DisableHud();
		void AddHudTargetable(Hud hud);
		void RemoveHudTargetable(Hud hud);
		void ActionRemoveCurrentHudTargetable();
		void RegisterActionRemoveCurrentHudTargetable(Action _event);
		void UnregisterActionRemoveCurrentHudTargetable(Action _event);
	}
}
