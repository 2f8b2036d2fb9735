/*
 * Stone resistance buff with ID 44, whose resistance id is Buff_StoneDamage.ID itself.
 */
using UnityEngine;
using Mirror;

namespace SolvaVo.FreeBlades
{
    public class Buff_StoneDamageResistance : Buff_DamageResistance
    {
        public const int ID = 44;

        public override int FloatDamageResistanceId()
        {
            return Buff_StoneDamage.ID; // 42
        }
    }
}
