/*
 * Wind resistance buff with ID 48, whose resistance id is Buff_WindDamage.ID minus one.
 */
using UnityEngine;
using Mirror;

namespace SolvaVo.FreeBlades
{
    public class Buff_WindDamageResistance : Buff_DamageResistance
    {
        public const int ID = 48;

        public override int FloatDamageResistanceId()
        {
            return Buff_WindDamage.ID - 1; // 45
        }
    }
}
