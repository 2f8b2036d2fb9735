/*
 * Wind damage bonus buff with ID 47, whose FloatDamageBonusId is Buff_WindDamage.ID minus two.
 */
using UnityEngine;
using Mirror;

namespace SolvaVo.FreeBlades
{
    public class Buff_WindDamageBonus : Buff_DamageBonus
    {
        public const int ID = 47;

        public override int FloatDamageBonusId()
        {
            return Buff_WindDamage.ID - 2; // 44
        }
    }
}
