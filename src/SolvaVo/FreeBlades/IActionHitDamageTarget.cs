/*
 * Lets callers subscribe to hit damage, receiving the target, the IWeaponHitboxOwner and a float.
 */
using System;

namespace SolvaVo.FreeBlades
{
	public interface IActionHitDamageTarget
	{
		void RegisterActionHitDamage(Action<IActionHitDamageTarget, IWeaponHitboxOwner, float> _event);
		void UnregisterActionHitDamage(Action<IActionHitDamageTarget, IWeaponHitboxOwner, float> _event);
	}
}
