/*
 * Overrides the id hooks of BuffAttackHit_Damage for water. The bonus and bool ids are the water
 * damage and resistance IDs minus three, and BuffDamageId is Buff_WaterDamage.ID itself.
 */
using UnityEngine;
using Mirror;

namespace SolvaVo.FreeBlades
{
    public class BuffAttackHit_WaterDamage : BuffAttackHit_Damage
    {
        public const int ID = Buff_WaterDamage.ID + 3; // 53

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
            return Buff_WaterDamage.ID; // 50
        }
    }
}
