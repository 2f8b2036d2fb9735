/*
 * A giver buff that, when its start roll succeeds, spawns electrified-weapon collectables and
 * loads each one with a Buff_CollectableElectrifiedWeapon. The spawning itself is done in
 * Buff_CollectableGiver. This class supplies only the slot ids for the spawn flag and the
 * probability, the base use number, the collectable type and AddBuffToCollectable.
 */
using Mirror;
using UnityEngine;

namespace SolvaVo.FreeBlades
{
    public class Buff_CollectableElectrifiedWeaponGiver : Buff_CollectableGiver
    {
        public const int ID = 138;

        /// <summary>
        /// Float slot 1 holds the probability read by the base DoStart. That pushes the cut damage
        /// bonus to slot 2, and the collectable buff's SetParameters moves it back to its own slot
        /// 1.
        /// </summary>
        public const int FinisherTimerFloatParameter = 0;
        public const int FinisherCollectableProbabilityFloatParameter = 1;
        public const int CutDamageBonusFloatParameter = 2;

        public const int FinisherCollectableSpawnEnabledBoolParameter = 0;

        public const int FinisherProjectileAttackIdIntParameter = 0;
        public const int FinisherProjectileSpinAttackIdIntParameter = 1;
        public const int FinisherProjectileLauncherAttackIdIntParameter = 2;
        public const int FinisherUseNumberIntParameter = 3;
        public const int FinisherProjectileTagAttackIdIntParameter = 4;
        public const int FinisherAttackTagIntParameter = 5;

        public override int floatArrayLength { get { return 3; } }
        public override int boolArrayLength { get { return 1; } }
        public override int intArrayLength { get { return 6; } }

        /// <summary>
        /// Returns true only while this giver is on the component and its spawn flag is still set.
        /// The start roll sets the flag and the first spawn trigger clears it, so after a spawn
        /// this returns false until the buff is started again.
        /// </summary>
        public static bool IsBuffGiverAvailable(BuffComponent _buffComponent)
        {
            BuffElement giver = _buffComponent.GetBuffCached(Buff_CollectableElectrifiedWeaponGiver.ID);
            if (giver != null)
            {
                if (giver.b[FinisherCollectableSpawnEnabledBoolParameter])
                {
                    return true;
                }
            }
            return false;
        }

        public override int FinisherCollectableSpawnEnabledBoolParameterId()
        {
            return FinisherCollectableSpawnEnabledBoolParameter;
        }

        public override int FinisherCollectableProbabilityFloatParameterId()
        {
            return FinisherCollectableProbabilityFloatParameter;
        }

        /// <summary>
        /// This is the total use count passed to the collectable config before it is split among
        /// the spawned collectables.
        /// </summary>
        public override int FinisherUseNumber(BuffElement buff)
        {
            return buff.i[FinisherUseNumberIntParameter];
        }

        public override FXManager.CollectablesTypes CollectableType()
        {
            return FXManager.CollectablesTypes.ElectrifiedWeapon;
        }

        /// <summary>
        /// Called once for each spawned collectable, with that collectable's share. If the
        /// collectable already has the buff, its values are overwritten and its timer is reset to 0
        /// instead of restarting it. Otherwise the buff is added and started. In both cases the
        /// state is replicated from the local player. Nothing happens if the collectable has no
        /// buff component or if adding the buff fails.
        /// </summary>
        public override void AddBuffToCollectable(BuffElement buff, BuffComponent target, IBuffTarget owner, ICollectable collectable, int currentUseNumber)
        {
            BuffComponent buffComponent = collectable.buffComponent;
            if (buffComponent != null)
            {
                BuffElement weaponGiver = buffComponent.GetBuffCached(Buff_CollectableElectrifiedWeapon.ID);
                if (weaponGiver != null)
                {
                    Buff_CollectableElectrifiedWeapon.SetParameters(weaponGiver, buff, owner, currentUseNumber);
                    weaponGiver.SetTimer(0);
                    FreeBladesNetworkPlayer.NetworkReplaceBuffCached(SynchronizationType.FromLocalPlayer, buffComponent, weaponGiver, owner);
                }
                else
                {
                    weaponGiver = buffComponent.AddBuffCached(Buff_CollectableElectrifiedWeapon.ID);
                    if (weaponGiver != null)
                    {
                        Buff_CollectableElectrifiedWeapon.SetParameters(weaponGiver, buff, owner, currentUseNumber);
                        weaponGiver.DoStart(owner);
                        FreeBladesNetworkPlayer.NetworkReplaceBuffCached(SynchronizationType.FromLocalPlayer, buffComponent, weaponGiver, owner);
                    }
                }
            }
        }
    }
}
