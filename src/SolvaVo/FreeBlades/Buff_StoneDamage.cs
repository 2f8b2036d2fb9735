/*
 * Stone damage buff with ID 42, referenced by the other stone buffs, using the Stone FX type.
 */
using UnityEngine;
using Mirror;

namespace SolvaVo.FreeBlades
{
    public class Buff_StoneDamage : Buff_Damage
    {
        public const int ID = 42;

        public override FXManager.BuffTypes BuffType()
        {
            return FXManager.BuffTypes.Stone;
        }
    }
}
