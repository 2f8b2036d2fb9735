/*
 * Water resistance buff with ID 52, whose resistance id is Buff_WaterDamage.ID minus two.
 */
using UnityEngine;
using Mirror;

namespace SolvaVo.FreeBlades
{
    public class Buff_WaterDamageResistance : Buff_DamageResistance
    {
        public const int ID = 52;

        public override int FloatDamageResistanceId()
        {
            return Buff_WaterDamage.ID - 2; // 48
        }
    }
}
