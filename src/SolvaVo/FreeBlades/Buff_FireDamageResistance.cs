/*
 * Fire resistance buff with ID 36, whose FloatDamageResistanceId returns its own ID.
 */
using UnityEngine;
using Mirror;

namespace SolvaVo.FreeBlades
{
    public class Buff_FireDamageResistance : Buff_DamageResistance
    {
        public const int ID = 36;

        public override int FloatDamageResistanceId()
        {
            return ID;
        }
    }
}
