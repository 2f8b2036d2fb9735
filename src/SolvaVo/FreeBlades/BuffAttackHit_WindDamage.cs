/*
 * Overrides the id hooks of BuffAttackHit_Damage for wind. The bonus id is Buff_WindDamage.ID
 * minus two, and both the bool and buff ids are Buff_WindDamage.ID itself.
 */
using UnityEngine;
using Mirror;

namespace SolvaVo.FreeBlades
{
    public class BuffAttackHit_WindDamage : BuffAttackHit_Damage
    {
        public const int ID = Buff_WindDamage.ID + 3; // 49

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
            return Buff_WindDamage.ID; // 46
        }
    }
}
