/*
 * Wind damage-over-time buff: its ID is an offset from the wind resistance ID, its DoT id is an
 * offset from Buff_WindDamage.ID, and it uses the Wind FX type.
 */
using UnityEngine;
using Mirror;

namespace SolvaVo.FreeBlades
{
    public class Buff_WindDamageDoT : Buff_DamageDoT
    {
        public const int ID = Buff_WindDamageResistance.ID + 67; // 115

        public override int FloatDamageDoTId()
        {
            return Buff_WindDamage.ID + 31; // 77
        }

        public override FXManager.BuffTypes BuffType()
        {
            return FXManager.BuffTypes.Wind;
        }
    }
}
