/*
 * Poison damage bonus buff with ID 31, whose FloatDamageBonusId is Buff_PoisonDamage.ID plus two.
 */
using UnityEngine;
using Mirror;

namespace SolvaVo.FreeBlades
{
    public class Buff_PoisonDamageBonus : Buff_DamageBonus
    {
        public const int ID = 31;

        public override int FloatDamageBonusId()
        {
            return Buff_PoisonDamage.ID + 2; // 32
        }
    }
}
