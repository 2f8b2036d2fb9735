/*
 * Declares the default weapon-state hooks for a character: hiding and showing the weapon are
 * refused unless a subclass overrides them, while the weapon counts as active by default.
 */
using UnityEngine;

namespace SolvaVo.FreeBlades
{

    public class GameCharacterWeaponState : GameCharacterState
    {
        // hide

        public virtual bool CanHideWeapon()
        {
            return false;
        }

        public virtual bool HideWeapon(bool immediate = false)
        {
            return false;
        }

        // show

        public virtual bool CanShowWeapon()
        {
            return false;
        }

        public virtual bool ShowWeapon(bool immediate = false)
        {
            return false;
        }

        // active

        public virtual bool WeaponActive()
        {
            return true;
        }
    }
}
