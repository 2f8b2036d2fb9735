/*
 * Poison resistance buff with ID 32, whose resistance id is Buff_PoisonDamage.ID plus three.
 */
using UnityEngine;
using Mirror;

namespace SolvaVo.FreeBlades
{
    public class Buff_PoisonDamageResistance : Buff_DamageResistance
    {
        public const int ID = 32;

        public override int FloatDamageResistanceId()
        {
            return Buff_PoisonDamage.ID + 3; // 33
        }
    }
}
