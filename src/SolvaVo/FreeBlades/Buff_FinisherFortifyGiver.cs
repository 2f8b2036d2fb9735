/*
 * Declares the giver layout that Buff_FinisherFortify copies from: float 0 is the timer, float 1
 * the cut damage resistance multiplier, and int 0 the use count.
 */
using UnityEngine;
using Mirror;

namespace SolvaVo.FreeBlades
{
    public class Buff_FinisherFortifyGiver : BuffRun
	{
        public const int ID = 73;

        public const int FinisherTimerFloatParameter = 0;
        public const int FinisherCutDamageResistanceFloatParameter = 1;

        public const int FinisherUseNumberIntParameter = 0;

        public override int floatArrayLength { get { return 2; } }
        public override int intArrayLength { get { return 1; } }
    }
}
