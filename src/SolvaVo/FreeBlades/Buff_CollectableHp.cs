/*
 * The health collectable buff stores one health-per-kill value. Under the CheckValidCollectable
 * pass it either merges that value into the target's buff 150 through Buff_FinisherHp, or adds and
 * starts that buff. It then replicates the result.
 */
using Mirror;
using UnityEngine;

namespace SolvaVo.FreeBlades
{
    public class Buff_CollectableHp : BuffRun
    {
        public const int ID = 149;

        public const int finisherHealthPerKillFloatParameter = 0;

        public override int floatArrayLength { get { return 1; } }

        /// <summary>
        /// The per-collectable use number itself becomes the health value, converted to a float;
        /// for example, a share of 3 is stored as 3.0. The giver is not read.
        /// </summary>
        public static void SetParameters(BuffElement receiver, BuffElement giver, IBuffTarget owner, int useNumber)
        {
            receiver.f[finisherHealthPerKillFloatParameter] = useNumber;
        }

        internal override int ApplyParameterType()
        {
            return (int)CollectableGiverApplyParameterType.CheckValidCollectable;
        }

        public override void ApplyBuffs(BuffElement buff, int parameterType, BuffComponent target, IBuffTarget owner, int depth)
        {
            if (parameterType == (int)CollectableGiverApplyParameterType.CheckValidCollectable)
            {
                BuffElement finisherBuff = target.GetBuffCached(150);
                if (finisherBuff != null)
                {
                    Buff_FinisherHp.AddParametersFromCollectable(finisherBuff, buff);
                    // Restarts after merging so the finisher's start logic sees the raised total.
                    finisherBuff.DoEnd(owner, false);
                    finisherBuff.DoStart(owner);
                    FreeBladesNetworkPlayer.NetworkReplaceBuffCached(SynchronizationType.FromLocalPlayer, target, finisherBuff, owner);
                }
                else
                {
                    finisherBuff = target.AddBuffCached(150);
                    if (finisherBuff != null)
                    {
                        Buff_FinisherHp.SetParametersFromCollectable(finisherBuff, buff);
                        finisherBuff.DoStart(owner);
                        FreeBladesNetworkPlayer.NetworkReplaceBuffCached(SynchronizationType.FromLocalPlayer, target, finisherBuff, owner);
                    }
                }
            }
        }
    }
}
