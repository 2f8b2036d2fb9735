/*
 * Fire damage-over-time buff: its ID is an offset from the fire resistance ID, its
 * FloatDamageDoTId is a further offset from that ID, and it uses the Fire FX type.
 */
using UnityEngine;
using Mirror;

namespace SolvaVo.FreeBlades
{
    public class Buff_FireDamageDoT : Buff_DamageDoT
    {
        public const int ID = Buff_FireDamageResistance.ID + 69; // 105

        public override int FloatDamageDoTId()
        {
            return Buff_FireDamageResistance.ID + 38; // 74
        }

        public override FXManager.BuffTypes BuffType()
        {
            return FXManager.BuffTypes.Fire;
        }
    }
}
