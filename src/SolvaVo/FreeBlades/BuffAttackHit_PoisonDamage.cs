/*
 * Overrides the id hooks of BuffAttackHit_Damage for poison. The bonus and bool ids are offsets
 * from the poison damage and resistance IDs, and BuffDamageId is Buff_PoisonDamage.ID itself.
 */
using UnityEngine;
using Mirror;

namespace SolvaVo.FreeBlades
{
    public class BuffAttackHit_PoisonDamage : BuffAttackHit_Damage
    {
        public const int ID = Buff_PoisonDamage.ID + 3; // 33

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
            return Buff_PoisonDamage.ID; // 30
        }
    }
}
