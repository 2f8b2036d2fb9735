/*
 * Wind damage buff with ID 46, referenced by the other wind buffs, using the Wind FX type.
 */
using UnityEngine;
using Mirror;

namespace SolvaVo.FreeBlades
{
    public class Buff_WindDamage : Buff_Damage
    {
        public const int ID = 46;

        public override FXManager.BuffTypes BuffType()
        {
            return FXManager.BuffTypes.Wind;
        }
    }
}
