/*
 * The health giver lets Buff_CollectableGiver roll and spawn HP collectables, and puts a
 * Buff_CollectableHp on each one. Its health-per-kill float also serves as the use number, so the
 * health amount is what gets split among the collectables.
 */
using Mirror;
using UnityEngine;

namespace SolvaVo.FreeBlades
{
    public class Buff_CollectableHpGiver : Buff_CollectableGiver
    {
        public const int ID = 148;

        public const int finisherHealthPerKillFloatParameter = 0;
        public const int FinisherCollectableProbabilityFloatParameter = 1;

        public const int FinisherCollectableSpawnEnabledBoolParameter = 0;

        public override int floatArrayLength { get { return 2; } }
        public override int boolArrayLength { get { return 1; } }


        public override int FinisherCollectableSpawnEnabledBoolParameterId()
        {
            return FinisherCollectableSpawnEnabledBoolParameter;
        }

        public override int FinisherCollectableProbabilityFloatParameterId()
        {
            return FinisherCollectableProbabilityFloatParameter;
        }

        /// <summary>
        /// The cast truncates toward zero, so 2.7 becomes 2. The pieces given to the collectables
        /// come back as floats in Buff_CollectableHp.
        /// </summary>
        public override int FinisherUseNumber(BuffElement buff)
        {
            return (int)buff.f[finisherHealthPerKillFloatParameter];
        }

        /// <summary>
        /// Returns true only while the giver is present and its rolled spawn flag is still set.
        /// </summary>
        public static bool IsBuffGiverAvailable(BuffComponent _buffComponent)
        {
            BuffElement giver = _buffComponent.GetBuffCached(Buff_CollectableHpGiver.ID);
            if (giver != null)
            {
                if (giver.b[FinisherCollectableSpawnEnabledBoolParameter])
                {
                    return true;
                }
            }
            return false;
        }

        public override FXManager.CollectablesTypes CollectableType()
        {
            return FXManager.CollectablesTypes.HP;
        }

        /// <summary>
        /// For an existing collectable buff, the health share is rewritten and the timer zeroed.
        /// Otherwise the buff is added, filled and started. Both paths replicate the result from
        /// the local player.
        /// </summary>
        public override void AddBuffToCollectable(BuffElement buff, BuffComponent target, IBuffTarget owner, ICollectable collectable, int currentUseNumber)
        {
            BuffComponent buffComponent = collectable.buffComponent;
            if (buffComponent != null)
            {
                BuffElement weaponGiver = buffComponent.GetBuffCached(Buff_CollectableHp.ID);
                if (weaponGiver != null)
                {
                    Buff_CollectableHp.SetParameters(weaponGiver, buff, owner, currentUseNumber);
                    weaponGiver.SetTimer(0);
                    FreeBladesNetworkPlayer.NetworkReplaceBuffCached(SynchronizationType.FromLocalPlayer, buffComponent, weaponGiver, owner);
                }
                else
                {
                    weaponGiver = buffComponent.AddBuffCached(Buff_CollectableHp.ID);
                    if (weaponGiver != null)
                    {
                        Buff_CollectableHp.SetParameters(weaponGiver, buff, owner, currentUseNumber);
                        weaponGiver.DoStart(owner);
                        FreeBladesNetworkPlayer.NetworkReplaceBuffCached(SynchronizationType.FromLocalPlayer, buffComponent, weaponGiver, owner);
                    }
                }
            }
        }
    }
}
