/*
 * The Overcharge collectable buff stores the timer, the cut, fire and guard damage bonuses, the
 * fire damage-over-time values, an ignore tag and the use number. Under the CheckValidCollectable
 * pass, ApplyBuffs merges these into the target's buff 78 through Buff_FinisherOvercharge and
 * restarts it, or adds and starts a new one. It then replicates the result.
 */
using Mirror;
using UnityEngine;

namespace SolvaVo.FreeBlades
{
    public class Buff_CollectableOvercharge : BuffRun
    {
        public const int ID = 147;

        public const int FinisherTimerFloatParameter = 0;
        public const int FinisherCutDamageBonusFloatParameter = 1;
        public const int FinisherFireDamageBonusFloatParameter = 2;
        public const int FinisherFireDotDamageFloatParameter = 3;
        public const int FinisherFireDotTimerFloatParameter = 4;
        public const int FinisherGuardDamageBonusFloatParameter = 5;
        /// <summary>
        /// Int slot 0 holds the per-collectable use number, and int slot 1 holds the tag copied
        /// from the giver's int slot 1.
        /// </summary>
        public const int FinisherUseNumberIntParameter = 0;
        public const int FinisherIgnoreTagIntParameter = 1;

        public override int floatArrayLength { get { return 6; } }
        public override int intArrayLength { get { return 2; } }

        /// <summary>
        /// Reads the giver by raw index rather than by named constants, so it depends on the
        /// giver's float and int layout staying as it is.
        /// </summary>
        public static void SetParameters(BuffElement receiver, BuffElement giver, IBuffTarget owner, int useNumber)
        {
            receiver.i[FinisherUseNumberIntParameter] = useNumber;

            receiver.f[FinisherTimerFloatParameter] = giver.f[0];

            receiver.f[FinisherCutDamageBonusFloatParameter] = giver.f[1];
            receiver.f[FinisherFireDamageBonusFloatParameter] = giver.f[2];
            receiver.f[FinisherFireDotDamageFloatParameter] = giver.f[3];
            receiver.f[FinisherFireDotTimerFloatParameter] = giver.f[4];
            receiver.f[FinisherGuardDamageBonusFloatParameter] = giver.f[6];
            receiver.i[FinisherIgnoreTagIntParameter] = giver.i[1];
        }

        internal override int ApplyParameterType()
        {
            return (int)CollectableGiverApplyParameterType.CheckValidCollectable;
        }

        public override void ApplyBuffs(BuffElement buff, int parameterType, BuffComponent target, IBuffTarget owner, int depth)
        {
            if (parameterType == (int)CollectableGiverApplyParameterType.CheckValidCollectable)
            {
                BuffElement finisherBuff = target.GetBuffCached(78);
                if (finisherBuff != null)
                {
                    Buff_FinisherOvercharge.AddParametersFromCollectable(finisherBuff, buff, target);
                    // Ends and restarts the buff so the finisher's start logic runs on the merged
                    // values. A newly added buff only needs DoStart.
                    finisherBuff.DoEnd(owner, false);
                    finisherBuff.DoStart(owner);
                    FreeBladesNetworkPlayer.NetworkReplaceBuffCached(SynchronizationType.FromLocalPlayer, target, finisherBuff, owner);
                }
                else
                {
                    finisherBuff = target.AddBuffCached(78);
                    if (finisherBuff != null)
                    {
                        Buff_FinisherOvercharge.SetParametersFromCollectable(finisherBuff, buff, target);
                        finisherBuff.DoStart(owner);
                        FreeBladesNetworkPlayer.NetworkReplaceBuffCached(SynchronizationType.FromLocalPlayer, target, finisherBuff, owner);
                    }
                }
            }
        }
    }
}
