/*
 * Overrides the id hooks of BuffAttackHit_DamageDoT for ice. The bonus and bool ids match the
 * direct ice hit, while BuffDamageId points at Buff_IceDamageDoT instead.
 */
using UnityEngine;
using Mirror;

namespace SolvaVo.FreeBlades
{
    public class BuffAttackHit_IceDamageDoT : BuffAttackHit_DamageDoT
    {
        public const int ID = Buff_IceDamage.ID + 68; // 106

        public override int FloatDamageBonusId()
        {
            return Buff_IceDamage.ID; // 38
        }

        public override int BoolDamageId()
        {
            return Buff_IceDamageResistance.ID; // 40
        }

        public override int BuffDamageId()
        {
            return Buff_IceDamageDoT.ID; // 107
        }
    }
}
