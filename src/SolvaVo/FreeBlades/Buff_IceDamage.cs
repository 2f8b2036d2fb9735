/*
 * Ice damage buff with ID 38, referenced by the other ice buffs, using the Ice FX type.
 */
using UnityEngine;
using Mirror;

namespace SolvaVo.FreeBlades
{
    public class Buff_IceDamage : Buff_Damage
    {
        public const int ID = 38;

        public override FXManager.BuffTypes BuffType()
        {
            return FXManager.BuffTypes.Ice;
        }
    }
}
