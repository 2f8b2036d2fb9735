/*
 * Reuses the guard-break state as a standard-parry stagger, overriding only its duration with the
 * owner's ParryStandard_Stagger.
 */
using UnityEngine;

namespace SolvaVo.FreeBlades
{
    public class LocomotionStateParryStandardStagger : LocomotionStateGuardBreak
    {
        public LocomotionStateParryStandardStagger(bool canBeInterruptedByHit) : base(canBeInterruptedByHit)
        {
        }

        public override float StaggerTime
        {
            get
            {
                return Owner.ParryStandard_Stagger;
            }
        }
    }
}
