/*
 * Stone damage bonus buff with ID 43, whose FloatDamageBonusId is Buff_StoneDamage.ID minus one.
 */
using UnityEngine;
using Mirror;

namespace SolvaVo.FreeBlades
{
    public class Buff_StoneDamageBonus : Buff_DamageBonus
    {
        public const int ID = 43;

        public override int FloatDamageBonusId()
        {
            return Buff_StoneDamage.ID - 1; // 41
        }
    }
}
