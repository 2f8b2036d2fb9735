/*
 * Declares the giver layout that Buff_FinisherEvadeGrenade copies from: float 0 is the timer, int
 * 0 the projectile attack id and int 1 the use count.
 */
using UnityEngine;
using Mirror;

namespace SolvaVo.FreeBlades
{
    public class Buff_FinisherEvadeGrenadeGiver : BuffRun
	{
        public const int ID = 86;

        public const int FinisherTimerFloatParameter = 0;

        public const int FinisherProjectileAttackIdIntParameter = 0;
        public const int FinisherUseNumberIntParameter = 1;

        public override int floatArrayLength { get { return 1; } }
        public override int intArrayLength { get { return 2; } }
    }
}
