/*
 * Overrides the id hooks of BuffAttackHit_Damage for stone. The bonus and bool ids are the stone
 * damage and resistance IDs minus one, and BuffDamageId is Buff_StoneDamage.ID itself.
 */
using UnityEngine;
using Mirror;

namespace SolvaVo.FreeBlades
{
    public class BuffAttackHit_StoneDamage : BuffAttackHit_Damage
    {
        public const int ID = Buff_StoneDamage.ID + 3; // 45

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
            return Buff_StoneDamage.ID; // 42
        }
    }
}
