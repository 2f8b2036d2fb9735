/*
 * Overrides the three id hooks of BuffAttackHit_Damage for ice hits: the bonus and buff ids both
 * resolve to Buff_IceDamage.ID, and the bool id to the ice resistance ID.
 */
using UnityEngine;
using Mirror;

namespace SolvaVo.FreeBlades
{
    public class BuffAttackHit_IceDamage : BuffAttackHit_Damage
    {
        public const int ID = Buff_IceDamage.ID + 3; // 41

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
            return Buff_IceDamage.ID; // 38
        }
    }
}
