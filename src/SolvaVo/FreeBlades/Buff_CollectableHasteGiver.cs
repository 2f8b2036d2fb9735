/*
 * The Haste giver exposes its slot ids, use number and collectable type to Buff_CollectableGiver,
 * which does the rolling and spawning. It fills each spawned collectable with a
 * Buff_CollectableHaste.
 */
using Mirror;
using UnityEngine;

namespace SolvaVo.FreeBlades
{
    public class Buff_CollectableHasteGiver : Buff_CollectableGiver
    {
        public const int ID = 144;

        /// <summary>
        /// The probability sits in float slot 3, between attack speed and evade stagger. The
        /// collectable buff drops it, so evade stagger moves from slot 4 here to slot 3 there.
        /// </summary>
        public const int FinisherTimerFloatParameter = 0;
        public const int FinisherMoveSpeedMultiplierFloatParameter = 1;
        public const int FinisherAttackSpeedMultiplierFloatParameter = 2;
        public const int FinisherCollectableProbabilityFloatParameter = 3;
        public const int FinisherEvadeStaggerMultiplierFloatParameter = 4;

        public const int FinisherUseNumberIntParameter = 0;
        public const int FinisherAttackUseCostIntParameter = 1;
        public const int FinisherEvadeUseCostIntParameter = 2;
        /// <summary>
        /// Bool slot 0 is the only bool slot. The base DoStart writes it, and the first spawn
        /// trigger clears it.
        /// </summary>
        public const int FinisherCollectableSpawnEnabledBoolParameter = 0;

        public override int floatArrayLength { get { return 5; } }
        public override int intArrayLength { get { return 3; } }
        public override int boolArrayLength { get { return 1; } }

        public override int FinisherCollectableSpawnEnabledBoolParameterId()
        {
            return FinisherCollectableSpawnEnabledBoolParameter;
        }

        public override int FinisherCollectableProbabilityFloatParameterId()
        {
            return FinisherCollectableProbabilityFloatParameter;
        }

        public override int FinisherUseNumber(BuffElement buff)
        {
            return buff.i[FinisherUseNumberIntParameter];
        }

        /// <summary>
        /// Returns true while the giver is present and its rolled flag is still set. Returns false
        /// before a successful roll and after a spawn.
        /// </summary>
        public static bool IsBuffGiverAvailable(BuffComponent _buffComponent)
        {
            BuffElement giver = _buffComponent.GetBuffCached(Buff_CollectableHasteGiver.ID);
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
            return FXManager.CollectablesTypes.Haste;
        }

        /// <summary>
        /// Runs once for each spawned collectable. An existing collectable buff is refilled and its
        /// timer set to 0 rather than restarted, while a missing one is added, filled and started.
        /// Both paths replicate the result, and nothing is done if there is no buff component.
        /// </summary>
        public override void AddBuffToCollectable(BuffElement buff, BuffComponent target, IBuffTarget owner, ICollectable collectable, int currentUseNumber)
        {
            BuffComponent buffComponent = collectable.buffComponent;
            if (buffComponent != null)
            {
                BuffElement weaponGiver = buffComponent.GetBuffCached(Buff_CollectableHaste.ID);
                if (weaponGiver != null)
                {
                    Buff_CollectableHaste.SetParameters(weaponGiver, buff, owner, currentUseNumber);
                    weaponGiver.SetTimer(0);
                    FreeBladesNetworkPlayer.NetworkReplaceBuffCached(SynchronizationType.FromLocalPlayer, buffComponent, weaponGiver, owner);
                }
                else
                {
                    weaponGiver = buffComponent.AddBuffCached(Buff_CollectableHaste.ID);
                    if (weaponGiver != null)
                    {
                        Buff_CollectableHaste.SetParameters(weaponGiver, buff, owner, currentUseNumber);
                        weaponGiver.DoStart(owner);
                        FreeBladesNetworkPlayer.NetworkReplaceBuffCached(SynchronizationType.FromLocalPlayer, buffComponent, weaponGiver, owner);
                    }
                }
            }
        }	
    }
}
