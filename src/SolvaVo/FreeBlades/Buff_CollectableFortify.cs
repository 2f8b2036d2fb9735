/*
 * The Fortify collectable buff holds the finisher timer, a cut damage resistance value and the use
 * number for one collectable. Under the CheckValidCollectable pass it passes these to the target's
 * buff 74 through Buff_FinisherFortify. An existing buff is merged and restarted; otherwise a new
 * one is added and started. The result is then replicated.
 */
using Mirror;
using UnityEngine;

namespace SolvaVo.FreeBlades
{
    public class Buff_CollectableFortify : BuffRun
    {
        public const int ID = 143;

        public const int FinisherTimerFloatParameter = 0;
        public const int FinisherCutDamageResistanceFloatParameter = 1;

        public const int FinisherUseNumberIntParameter = 0;

        public override int floatArrayLength { get { return 2; } }
        public override int intArrayLength { get { return 1; } }

        /// <summary>
        /// The giver and this buff both keep the timer and the resistance in float slots 0 and 1,
        /// so the copy is one to one. The owner argument is not used.
        /// </summary>
        public static void SetParameters(BuffElement receiver, BuffElement giver, IBuffTarget owner, int useNumber)
        {
            receiver.i[FinisherUseNumberIntParameter] = useNumber;

            receiver.f[FinisherTimerFloatParameter] = giver.f[Buff_CollectableFortifyGiver.FinisherTimerFloatParameter];
            receiver.f[FinisherCutDamageResistanceFloatParameter] = giver.f[Buff_CollectableFortifyGiver.FinisherCutDamageResistanceFloatParameter];
        }

        internal override int ApplyParameterType()
        {
            return (int)CollectableGiverApplyParameterType.CheckValidCollectable;
        }

        public override void ApplyBuffs(BuffElement buff, int parameterType, BuffComponent target, IBuffTarget owner, int depth)
        {
            if (parameterType == (int)CollectableGiverApplyParameterType.CheckValidCollectable)
            {
                BuffElement finisherBuff = target.GetBuffCached(74);
                if (finisherBuff != null)
                {
                    Buff_FinisherFortify.AddParametersFromCollectable(finisherBuff, buff, target);
                    // Ends and restarts the buff so the merged values go through the finisher's
                    // start logic again.
                    finisherBuff.DoEnd(owner, false);
                    finisherBuff.DoStart(owner);
                    FreeBladesNetworkPlayer.NetworkReplaceBuffCached(SynchronizationType.FromLocalPlayer, target, finisherBuff, owner);
                }
                else
                {
                    finisherBuff = target.AddBuffCached(74);
                    if (finisherBuff != null)
                    {
                        Buff_FinisherFortify.SetParametersFromCollectable(finisherBuff, buff, target);
                        finisherBuff.DoStart(owner);
                        FreeBladesNetworkPlayer.NetworkReplaceBuffCached(SynchronizationType.FromLocalPlayer, target, finisherBuff, owner);
                    }
                }
            }
        }
    }
}
