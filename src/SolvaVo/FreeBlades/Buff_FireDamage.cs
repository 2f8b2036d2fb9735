/*
 * Plain fire damage buff with ID 34, which other fire buff IDs are offset from, using the Fire FX
 * type.
 */
using UnityEngine;
using Mirror;

namespace SolvaVo.FreeBlades
{
    public class Buff_FireDamage : Buff_Damage
    {
        public const int ID = 34;

        public override FXManager.BuffTypes BuffType()
        {
            return FXManager.BuffTypes.Fire;
        }
    }
}
