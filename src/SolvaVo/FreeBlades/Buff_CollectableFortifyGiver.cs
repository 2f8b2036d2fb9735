/*
 * The Fortify giver supplies Buff_CollectableGiver with its slot ids, its use number and its
 * collectable type. It writes a Buff_CollectableFortify onto each collectable that the base class
 * spawns.
 */
using Mirror;
using UnityEngine;

namespace SolvaVo.FreeBlades
{
    public class Buff_CollectableFortifyGiver : Buff_CollectableGiver
    {
        public const int ID = 142;

        /// <summary>
        /// The probability sits in float slot 2 here, after the two values that are copied to the
        /// collectable. The grenade and weapon givers keep it in slot 1 instead.
        /// </summary>
        public const int FinisherTimerFloatParameter = 0;
        public const int FinisherCutDamageResistanceFloatParameter = 1;
        public const int FinisherCollectableProbabilityFloatParameter = 2;

        /// <summary>
        /// Int and bool slots are numbered separately, so these two constants both being 0 refers
        /// to different arrays.
        /// </summary>
        public const int FinisherUseNumberIntParameter = 0;
        public const int FinisherCollectableSpawnEnabledBoolParameter = 0;

        public override int floatArrayLength { get { return 3; } }
        public override int intArrayLength { get { return 1; } }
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
        /// Returns true only when the giver exists and the spawn flag from its DoStart roll has not
        /// yet been consumed by a spawn.
        /// </summary>
        public static bool IsBuffGiverAvailable(BuffComponent _buffComponent)
        {
            BuffElement giver = _buffComponent.GetBuffCached(Buff_CollectableFortifyGiver.ID);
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
            return FXManager.CollectablesTypes.Fortify;
        }

        /// <summary>
        /// Here buff is this giver, collectable is the freshly spawned one, and currentUseNumber is
        /// its share from the base class's split. If the collectable already carries the buff, it
        /// keeps it and gets new values with a zeroed timer. Otherwise the buff is added and
        /// started. Either way the result is replicated.
        /// </summary>
        public override void AddBuffToCollectable(BuffElement buff, BuffComponent target, IBuffTarget owner, ICollectable collectable, int currentUseNumber)
        {
            BuffComponent buffComponent = collectable.buffComponent;
            if (buffComponent != null)
            {
                BuffElement weaponGiver = buffComponent.GetBuffCached(Buff_CollectableFortify.ID);
                if (weaponGiver != null)
                {
                    Buff_CollectableFortify.SetParameters(weaponGiver, buff, owner, currentUseNumber);
                    weaponGiver.SetTimer(0);
                    FreeBladesNetworkPlayer.NetworkReplaceBuffCached(SynchronizationType.FromLocalPlayer, buffComponent, weaponGiver, owner);
                }
                else
                {
                    weaponGiver = buffComponent.AddBuffCached(Buff_CollectableFortify.ID);
                    if (weaponGiver != null)
                    {
                        Buff_CollectableFortify.SetParameters(weaponGiver, buff, owner, currentUseNumber);
                        weaponGiver.DoStart(owner);
                        FreeBladesNetworkPlayer.NetworkReplaceBuffCached(SynchronizationType.FromLocalPlayer, buffComponent, weaponGiver, owner);
                    }
                }
            }
        }
    }
}
