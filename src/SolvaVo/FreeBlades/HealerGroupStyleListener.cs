/*
 * Succeeds on a revive whose transferred HP is at least maxHpTransferredPercent of maxHp; with
 * maxHp 200 and 25 percent, the threshold is 50.
 */
using System;
using UnityEngine;

namespace SolvaVo.FreeBlades
{
    public class HealerGroupStyleListener : GroupStyleListener
    {
        [Range(0f, 100f)]
        public int maxHpTransferredPercent;

        public override void OnRevive(GameCharacter healer, float maxHp, float hpTransferred)
        {
            if (hpTransferred >= maxHp * (maxHpTransferredPercent * 0.01f))
            {
                Success();
            }
        }
    }
}
