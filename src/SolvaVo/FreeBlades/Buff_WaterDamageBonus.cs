/*
 * Water damage bonus buff with ID 51, whose FloatDamageBonusId is Buff_WaterDamage.ID minus three.
 */
using UnityEngine;
using Mirror;

namespace SolvaVo.FreeBlades
{
    public class Buff_WaterDamageBonus : Buff_DamageBonus
    {
        public const int ID = 51;

        public override int FloatDamageBonusId()
        {
            return Buff_WaterDamage.ID - 3; // 47
        }
    }
}
