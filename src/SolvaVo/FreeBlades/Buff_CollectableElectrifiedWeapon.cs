/*
 * Carries the settings of an electrified-weapon pickup on the collectable and hands them to
 * whoever collects it as a finisher buff. The giver's AddBuffToCollectable calls SetParameters,
 * which copies the timer, the damage bonus and the attack ids. When the owner is a GameCharacter,
 * it also copies that character's attack config object and key. When the buff is applied under
 * CheckValidCollectable, ApplyBuffs has two paths. If the target already has buff 72, it merges
 * into it through Buff_FinisherElectrifiedWeapon and restarts it; otherwise it adds and starts a
 * fresh one. Either way the result is replicated from the local player.
 */
using Mirror;
using UnityEngine;

namespace SolvaVo.FreeBlades
{
    public class Buff_CollectableElectrifiedWeapon : BuffRun
    {
        public const int ID = 139;

        /// <summary>
        /// These are slot indices into this buff's own arrays. Each array kind is numbered
        /// separately, so a float slot and an int slot can both be 0. The giver's layout also
        /// stores a spawn probability, so the two layouts differ and SetParameters maps them slot
        /// by slot.
        /// </summary>
        public const int FinisherTimerFloatParameter = 0;
        public const int CutDamageBonusFloatParameter = 1;
        public const int FinisherAttackConfigGameObjectParameter = 0;
        public const int FinisherAttackConfigIdStringParameter = 0;
        public const int FinisherProjectileAttackIdIntParameter = 0;
        public const int FinisherProjectileSpinAttackIdIntParameter = 1;
        public const int FinisherProjectileLauncherAttackIdIntParameter = 2;
        public const int FinisherUseNumberIntParameter = 3;
        public const int FinisherProjectileTagAttackIdIntParameter = 4;
        public const int FinisherAttackTagIntParameter = 5;

        /// <summary>
        /// The array sizes must cover the highest slot index declared above: 2 floats, 1 game
        /// object, 1 string and 6 ints.
        /// </summary>
        public override int floatArrayLength { get { return 2; } }
        public override int gameObjectArrayLength { get { return 1; } }
        public override int stringArrayLength { get { return 1; } }
        public override int intArrayLength { get { return 6; } }


        /// <summary>
        /// Copies the giver buff's values into this buff's slots. useNumber is the share that the
        /// giver worked out for this one collectable, not the giver's own total. When owner is not
        /// a GameCharacter, the config object and key slots are left untouched.
        /// </summary>
        public static void SetParameters(BuffElement receiver, BuffElement giver, IBuffTarget owner, int useNumber)
        {
            receiver.i[FinisherUseNumberIntParameter] = useNumber;

            receiver.f[FinisherTimerFloatParameter] = giver.f[Buff_CollectableElectrifiedWeaponGiver.FinisherTimerFloatParameter];
            // The giver keeps the cut damage bonus in float slot 2; here it lands in slot 1.
            receiver.f[CutDamageBonusFloatParameter] = giver.f[Buff_CollectableElectrifiedWeaponGiver.CutDamageBonusFloatParameter];

            receiver.i[FinisherProjectileAttackIdIntParameter] = giver.i[Buff_CollectableElectrifiedWeaponGiver.FinisherProjectileAttackIdIntParameter];
            receiver.i[FinisherProjectileSpinAttackIdIntParameter] = giver.i[Buff_CollectableElectrifiedWeaponGiver.FinisherProjectileSpinAttackIdIntParameter];
            receiver.i[FinisherProjectileLauncherAttackIdIntParameter] = giver.i[Buff_CollectableElectrifiedWeaponGiver.FinisherProjectileLauncherAttackIdIntParameter];
            receiver.i[FinisherProjectileTagAttackIdIntParameter] = giver.i[Buff_CollectableElectrifiedWeaponGiver.FinisherProjectileTagAttackIdIntParameter];
            receiver.i[FinisherAttackTagIntParameter] = giver.i[Buff_CollectableElectrifiedWeaponGiver.FinisherAttackTagIntParameter];
            GameCharacter gameCharacter = owner as GameCharacter;
            if (gameCharacter != null)
            {
                receiver.g[FinisherAttackConfigGameObjectParameter] = gameCharacter.AttacksKonfig.gameObject;
                receiver.s[FinisherAttackConfigIdStringParameter] = gameCharacter.AttackConfigKey;
            }
        }

        /// <summary>
        /// Registers this buff for the CheckValidCollectable apply pass, which is the only
        /// parameter type that ApplyBuffs below reacts to.
        /// </summary>
        internal override int ApplyParameterType()
        {
            return (int)CollectableGiverApplyParameterType.CheckValidCollectable;
        }

        public override void ApplyBuffs(BuffElement buff, int parameterType, BuffComponent target, IBuffTarget owner, int depth)
        {
            if (parameterType == (int)CollectableGiverApplyParameterType.CheckValidCollectable)
            {
                BuffElement finisherBuff = target.GetBuffCached(72);
                if (finisherBuff != null)
                {
                    Buff_FinisherElectrifiedWeapon.AddParametersFromCollectable(finisherBuff, buff, target);
                    // The merged finisher buff is ended without the finish flag and started again,
                    // so that its start logic runs on the combined values.
                    finisherBuff.DoEnd(owner, false);
                    finisherBuff.DoStart(owner);
                    // Replication happens only after the local change is complete, so the
                    // replicated copy carries the merged parameters.
                    FreeBladesNetworkPlayer.NetworkReplaceBuffCached(SynchronizationType.FromLocalPlayer, target, finisherBuff, owner);
                }
                else
                {
                    finisherBuff = target.AddBuffCached(72);
                    if (finisherBuff != null)
                    {
                        Buff_FinisherElectrifiedWeapon.SetParametersFromCollectable(finisherBuff, buff, target);
                        finisherBuff.DoStart(owner);
                        FreeBladesNetworkPlayer.NetworkReplaceBuffCached(SynchronizationType.FromLocalPlayer, target, finisherBuff, owner);
                    }
                }
            }
        }
    }
}
