/*
 * Heavy combo that requires a repeat count of 4 on one target.
 */
using UnityEngine;
using static SolvaVo.FreeBlades.GameCharacter;

namespace SolvaVo.FreeBlades
{
    public class QuadHeavyComboGroupStyleListener : HeavyComboGroupStyleListener
    {
        protected override int repeatRequirement => 4;
    }
}
