/*
 * Damage-over-time counterpart of the water hit. It uses the same bonus and bool ids as
 * BuffAttackHit_WaterDamage, with BuffDamageId pointing at Buff_WaterDamageDoT instead of the
 * direct damage buff.
 */
using UnityEngine;
using Mirror;

namespace SolvaVo.FreeBlades
{
    public class BuffAttackHit_WaterDamageDoT : BuffAttackHit_DamageDoT
    {
        public const int ID = Buff_WaterDamage.ID + 62; // 112

        public override int FloatDamageBonusId()
        {
            return Buff_WaterDamage.ID - 3; // 47
        }

        public override int BoolDamageId()
        {
            return Buff_WaterDamageResistance.ID - 3; // 49
        }

        public override int BuffDamageId()
        {
            return Buff_WaterDamageDoT.ID; // 113
        }
    }
}
