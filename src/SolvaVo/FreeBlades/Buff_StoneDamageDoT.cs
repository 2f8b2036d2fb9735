/*
 * Stone damage-over-time buff: its ID is an offset from the stone resistance ID, its DoT id is an
 * offset from Buff_StoneDamage.ID, and it uses the Stone FX type.
 */
using UnityEngine;
using Mirror;

namespace SolvaVo.FreeBlades
{
    public class Buff_StoneDamageDoT : Buff_DamageDoT
    {
        public const int ID = Buff_StoneDamageResistance.ID + 67; // 111

        public override int FloatDamageDoTId()
        {
            return Buff_StoneDamage.ID + 34; // 76
        }

        public override FXManager.BuffTypes BuffType()
        {
            return FXManager.BuffTypes.Stone;
        }
    }
}
