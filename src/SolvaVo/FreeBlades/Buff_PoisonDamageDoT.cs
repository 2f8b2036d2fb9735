/*
 * Poison damage-over-time buff: its ID is an offset from the poison resistance ID, its DoT id is
 * an offset from Buff_PoisonDamage.ID, and it uses the Poison FX type.
 */
using UnityEngine;
using Mirror;

namespace SolvaVo.FreeBlades
{
    public class Buff_PoisonDamageDoT : Buff_DamageDoT
    {
        public const int ID = Buff_PoisonDamageResistance.ID + 77; // 109

        public override int FloatDamageDoTId()
        {
            return Buff_PoisonDamage.ID + 43; // 73
        }

        public override FXManager.BuffTypes BuffType()
        {
            return FXManager.BuffTypes.Poison;
        }
    }
}
