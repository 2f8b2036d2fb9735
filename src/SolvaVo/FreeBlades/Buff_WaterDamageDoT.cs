/*
 * Water damage-over-time buff: its ID is an offset from the water resistance ID, its DoT id is an
 * offset from Buff_WaterDamage.ID, and it uses the Water FX type.
 */
using UnityEngine;
using Mirror;

namespace SolvaVo.FreeBlades
{
    public class Buff_WaterDamageDoT : Buff_DamageDoT
    {
        public const int ID = Buff_WaterDamageResistance.ID + 61; // 113

        public override int FloatDamageDoTId()
        {
            return Buff_WaterDamage.ID + 28; // 78
        }

        public override FXManager.BuffTypes BuffType()
        {
            return FXManager.BuffTypes.Water;
        }
    }
}
