/*
 * Turns on the owner's weapons on entry; hiding is handed to the owner, and show requests are
 * refused because the weapon is already out.
 */
using UnityEngine;

namespace SolvaVo.FreeBlades
{
	public class WeaponStateActive : GameCharacterWeaponState
	{
		public override void OnEnter() {
			base.OnEnter();

			Owner.ForceUpdateWeapons(true);
		}

		public override bool CanHideWeapon() {
			return true;
		}

		public override bool HideWeapon(bool immediate = false) {
			return Owner.StartWeaponStateHidden();
		}

		public override bool CanShowWeapon() {
			return false;
		}
	}
}
