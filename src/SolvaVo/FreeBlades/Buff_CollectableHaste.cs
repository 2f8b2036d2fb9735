/*
 * The Haste collectable buff carries the finisher timer, the move speed, attack speed and evade
 * stagger multipliers, the attack and evade use costs, and the use number from
 * Buff_CollectableHasteGiver. On the CheckValidCollectable pass, ApplyBuffs hands these to the
 * target's buff 76 through Buff_FinisherHaste. It merges and restarts an existing buff or adds and
 * starts a new one, then replicates the result from the local player.
 */
using Mirror;
using UnityEngine;

namespace SolvaVo.FreeBlades
{
    public class Buff_CollectableHaste : BuffRun
    {
        public const int ID = 145;

        /// <summary>
        /// This float layout differs from the giver's. The giver keeps its probability at slot 3,
        /// which pushes evade stagger to slot 4 there; here evade stagger is slot 3.
        /// </summary>
        public const int FinisherTimerFloatParameter = 0;
        public const int FinisherMoveSpeedMultiplierFloatParameter = 1;
        public const int FinisherAttackSpeedMultiplierFloatParameter = 2;
        public const int FinisherEvadeStaggerMultiplierFloatParameter = 3;

        public const int FinisherUseNumberIntParameter = 0;
        public const int FinisherAttackUseCostIntParameter = 1;
        public const int FinisherEvadeUseCostIntParameter = 2;

        public override int floatArrayLength { get { return 4; } }
        public override int intArrayLength { get { return 3; } }

        /// <summary>
        /// Maps the giver's slots onto this layout one value at a time. useNumber is the
        /// per-collectable share, not the giver's int slot 0. The owner argument is not read.
        /// </summary>
        public static void SetParameters(BuffElement receiver, BuffElement giver, IBuffTarget owner, int useNumber)
        {
            receiver.i[FinisherUseNumberIntParameter] = useNumber;

            receiver.f[FinisherTimerFloatParameter] = giver.f[Buff_CollectableHasteGiver.FinisherTimerFloatParameter];
            receiver.f[FinisherMoveSpeedMultiplierFloatParameter] = giver.f[Buff_CollectableHasteGiver.FinisherMoveSpeedMultiplierFloatParameter];
            receiver.f[FinisherAttackSpeedMultiplierFloatParameter] = giver.f[Buff_CollectableHasteGiver.FinisherAttackSpeedMultiplierFloatParameter];
            receiver.f[FinisherEvadeStaggerMultiplierFloatParameter] = giver.f[Buff_CollectableHasteGiver.FinisherEvadeStaggerMultiplierFloatParameter];
            receiver.i[FinisherAttackUseCostIntParameter] = giver.i[Buff_CollectableHasteGiver.FinisherAttackUseCostIntParameter];
            receiver.i[FinisherEvadeUseCostIntParameter] = giver.i[Buff_CollectableHasteGiver.FinisherEvadeUseCostIntParameter];
        }

        internal override int ApplyParameterType()
        {
            return (int)CollectableGiverApplyParameterType.CheckValidCollectable;
        }

        public override void ApplyBuffs(BuffElement buff, int parameterType, BuffComponent target, IBuffTarget owner, int depth)
        {
            if (parameterType == (int)CollectableGiverApplyParameterType.CheckValidCollectable)
            {
                BuffElement finisherBuff = target.GetBuffCached(76);
                if (finisherBuff != null)
                {
                    Buff_FinisherHaste.AddParametersFromCollectable(finisherBuff, buff, target);
                    // The buff is ended without the finish flag and started again, so the merged
                    // multipliers pass through its start logic.
                    finisherBuff.DoEnd(owner, false);
                    finisherBuff.DoStart(owner);
                    FreeBladesNetworkPlayer.NetworkReplaceBuffCached(SynchronizationType.FromLocalPlayer, target, finisherBuff, owner);
                }
                else
                {
                    finisherBuff = target.AddBuffCached(76);
                    if (finisherBuff != null)
                    {
                        Buff_FinisherHaste.SetParametersFromCollectable(finisherBuff, buff, target);
                        finisherBuff.DoStart(owner);
                        FreeBladesNetworkPlayer.NetworkReplaceBuffCached(SynchronizationType.FromLocalPlayer, target, finisherBuff, owner);
                    }
                }
            }
        }
    }
}
