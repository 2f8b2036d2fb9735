/*
 * Ice damage-over-time buff: its ID is an offset from the ice resistance ID, its DoT id is an
 * offset from Buff_IceDamage.ID, and it uses the Ice FX type.
 */
using UnityEngine;
using Mirror;

namespace SolvaVo.FreeBlades
{
    public class Buff_IceDamageDoT : Buff_DamageDoT
    {
        public const int ID = Buff_IceDamageResistance.ID + 67; // 107

        public override int FloatDamageDoTId()
        {
            return Buff_IceDamage.ID + 37; // 75
        }

        public override FXManager.BuffTypes BuffType()
        {
            return FXManager.BuffTypes.Ice;
        }
    }
}
