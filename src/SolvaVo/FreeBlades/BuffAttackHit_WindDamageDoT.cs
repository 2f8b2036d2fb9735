/*
 * Damage-over-time counterpart of the wind hit. It keeps the wind hit's bonus and bool ids, while
 * BuffDamageId points at Buff_WindDamageDoT rather than the direct damage buff.
 */
using UnityEngine;
using Mirror;

namespace SolvaVo.FreeBlades
{
    public class BuffAttackHit_WindDamageDoT : BuffAttackHit_DamageDoT
    {
        public const int ID = Buff_WindDamage.ID + 68; // 114

        public override int FloatDamageBonusId()
        {
            return Buff_WindDamage.ID - 2; // 44
        }

        public override int BoolDamageId()
        {
            return Buff_WindDamage.ID; // 46
        }

        public override int BuffDamageId()
        {
            return Buff_WindDamageDoT.ID; // 115
        }
    }
}
