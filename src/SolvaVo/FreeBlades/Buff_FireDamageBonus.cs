/*
 * Fire damage bonus buff with ID 35, whose FloatDamageBonusId returns that same ID.
 */
using UnityEngine;
using Mirror;

namespace SolvaVo.FreeBlades
{
    public class Buff_FireDamageBonus : Buff_DamageBonus
    {
        public const int ID = 35;

        public override int FloatDamageBonusId()
        {
            return ID;
        }
    }
}
