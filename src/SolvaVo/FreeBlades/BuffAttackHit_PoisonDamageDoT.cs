/*
 * Damage-over-time counterpart of the poison hit. It uses the same bonus and bool ids as
 * BuffAttackHit_PoisonDamage, with BuffDamageId pointing at Buff_PoisonDamageDoT instead of the
 * direct damage buff.
 */
using UnityEngine;
using Mirror;

namespace SolvaVo.FreeBlades
{
    public class BuffAttackHit_PoisonDamageDoT : BuffAttackHit_DamageDoT
    {
        public const int ID = Buff_PoisonDamage.ID + 78; // 108

        public override int FloatDamageBonusId()
        {
            return Buff_PoisonDamage.ID + 2; // 32
        }

        public override int BoolDamageId()
        {
            return Buff_PoisonDamageResistance.ID + 2; // 34
        }

        public override int BuffDamageId()
        {
            return Buff_PoisonDamageDoT.ID; // 109
        }
    }
}
