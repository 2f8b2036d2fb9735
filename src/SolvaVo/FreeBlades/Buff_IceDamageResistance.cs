/*
 * Ice resistance buff with ID 40, whose resistance id is Buff_IceDamage.ID plus one.
 */
using UnityEngine;
using Mirror;

namespace SolvaVo.FreeBlades
{
    public class Buff_IceDamageResistance : Buff_DamageResistance
    {
        public const int ID = 40;

        public override int FloatDamageResistanceId()
        {
            return Buff_IceDamage.ID + 1; // 39
        }
    }
}
