/*
 * Water damage buff with ID 50, referenced by the other water buffs, using the Water FX type.
 */
using UnityEngine;
using Mirror;

namespace SolvaVo.FreeBlades
{
    public class Buff_WaterDamage : Buff_Damage
    {
        public const int ID = 50;

        public override FXManager.BuffTypes BuffType()
        {
            return FXManager.BuffTypes.Water;
        }
    }
}
