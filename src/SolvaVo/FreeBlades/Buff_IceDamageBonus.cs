/*
 * Ice damage bonus buff with ID 39, whose FloatDamageBonusId returns Buff_IceDamage.ID.
 */
using UnityEngine;
using Mirror;

namespace SolvaVo.FreeBlades
{
    public class Buff_IceDamageBonus : Buff_DamageBonus
    {
        public const int ID = 39;

        public override int FloatDamageBonusId()
        {
            return Buff_IceDamage.ID; // 38
        }
    }
}
