/*
 * Poison damage buff with ID 30, referenced by the other poison buffs, using the Poison FX type.
 */
using UnityEngine;
using Mirror;

namespace SolvaVo.FreeBlades
{
    public class Buff_PoisonDamage : Buff_Damage
    {
        public const int ID = 30;

        public override FXManager.BuffTypes BuffType()
        {
            return FXManager.BuffTypes.Poison;
        }
    }
}
