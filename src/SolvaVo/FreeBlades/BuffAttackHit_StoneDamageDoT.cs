/*
 * Damage-over-time counterpart of the stone hit. It uses the same bonus and bool ids as
 * BuffAttackHit_StoneDamage, with BuffDamageId pointing at Buff_StoneDamageDoT instead of the
 * direct damage buff.
 */
using UnityEngine;
using Mirror;

namespace SolvaVo.FreeBlades
{
    public class BuffAttackHit_StoneDamageDoT : BuffAttackHit_DamageDoT
    {
        public const int ID = Buff_StoneDamage.ID + 68; // 110

        public override int FloatDamageBonusId()
        {
            return Buff_StoneDamage.ID - 1; // 41
        }

        public override int BoolDamageId()
        {
            return Buff_StoneDamageResistance.ID - 1; // 43
        }

        public override int BuffDamageId()
        {
            return Buff_StoneDamageDoT.ID; // 111
        }
    }
}
