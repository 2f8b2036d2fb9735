/*
 * A grenade giver built on Buff_CollectableGiver. The base DoStart rolls float slot 1 against a
 * random value, and the base ApplyBuffs spawns grenade collectables when a spawn trigger arrives.
 * This class names the slots and reports the use number from int slot 1. It also loads each
 * spawned collectable with a Buff_CollectableEvadeGrenade.
 */
using Mirror;
using UnityEngine;

namespace SolvaVo.FreeBlades
{
    public class Buff_CollectableEvadeGrenadeGiver : Buff_CollectableGiver
    {
        public const int ID = 140;

        /// <summary>
        /// Float slot 0 is passed on as the finisher timer. Slot 1 is the chance, in the 0 to 1
        /// range, that DoStart compares against; for example, 0.3 enables spawning on about three
        /// starts in ten.
        /// </summary>
        public const int FinisherTimerFloatParameter = 0;
        public const int FinisherCollectableProbabilityFloatParameter = 1;

        public const int FinisherCollectableSpawnEnabledBoolParameter = 0;

        public const int FinisherProjectileAttackIdIntParameter = 0;
        public const int FinisherUseNumberIntParameter = 1;

        public override int floatArrayLength { get { return 2; } }
        public override int boolArrayLength { get { return 1; } }
        public override int intArrayLength { get { return 2; } }


        public override int FinisherCollectableSpawnEnabledBoolParameterId()
        {
            return FinisherCollectableSpawnEnabledBoolParameter;
        }

        public override int FinisherCollectableProbabilityFloatParameterId()
        {
            return FinisherCollectableProbabilityFloatParameter;
        }

        /// <summary>
        /// Lets other code ask whether a grenade collectable is still pending. Returns false when
        /// the giver is absent, or when its roll failed or has already been used.
        /// </summary>
        public static bool IsBuffGiverAvailable(BuffComponent _buffComponent)
        {
            BuffElement giver = _buffComponent.GetBuffCached(Buff_CollectableEvadeGrenadeGiver.ID);
            if (giver != null)
            {
                if (giver.b[FinisherCollectableSpawnEnabledBoolParameter])
                {
                    return true;
                }
            }
            return false;
        }

        public override int FinisherUseNumber(BuffElement buff)
        {
            return buff.i[FinisherUseNumberIntParameter];
        }

        public override FXManager.CollectablesTypes CollectableType()
        {
            return FXManager.CollectablesTypes.Grenade;
        }

        /// <summary>
        /// If the collectable already has the buff, its parameters are rewritten and its timer is
        /// set back to 0 without calling DoStart. If the buff is missing, it is added, filled and
        /// started. Both paths replicate the result, and a collectable without a buff component is
        /// skipped.
        /// </summary>
        public override void AddBuffToCollectable(BuffElement buff, BuffComponent target, IBuffTarget owner, ICollectable collectable, int currentUseNumber)
        {
            BuffComponent buffComponent = collectable.buffComponent;
            if (buffComponent != null)
            {
                BuffElement weaponGiver = buffComponent.GetBuffCached(Buff_CollectableEvadeGrenade.ID);
                if (weaponGiver != null)
                {
                    Buff_CollectableEvadeGrenade.SetParameters(weaponGiver, buff, owner, currentUseNumber);
                    weaponGiver.SetTimer(0);
                FreeBladesNetworkPlayer.NetworkReplaceBuffCached(SynchronizationType.FromLocalPlayer, buffComponent, weaponGiver, owner);
                }
                else
                {
                    weaponGiver = buffComponent.AddBuffCached(Buff_CollectableEvadeGrenade.ID);
                    if (weaponGiver != null)
                    {
                        Buff_CollectableEvadeGrenade.SetParameters(weaponGiver, buff, owner, currentUseNumber);
                        weaponGiver.DoStart(owner);
                        FreeBladesNetworkPlayer.NetworkReplaceBuffCached(SynchronizationType.FromLocalPlayer, buffComponent, weaponGiver, owner);
                    }
                }
            }
        }
    }
}
