/*
 * Reuses the guard-break state as a parry-finisher stagger, overriding only its duration with the
 * owner's ParryFinisher_Stagger.
 */
using UnityEngine;

namespace SolvaVo.FreeBlades
{
    public class LocomotionStateParryFinisherStagger : LocomotionStateGuardBreak
    {
        public LocomotionStateParryFinisherStagger(bool canBeInterruptedByHit) : base(canBeInterruptedByHit)
        {
        }

        public override float StaggerTime
        {
            get
            {
                return Owner.ParryFinisher_Stagger;
            }
        }
    }
}
