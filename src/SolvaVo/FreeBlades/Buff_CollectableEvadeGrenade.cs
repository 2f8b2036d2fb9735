/*
 * The evade-grenade form of the collectable buff. It holds the finisher timer, one projectile
 * attack id and the per-collectable use number, plus the attack config object and key when the
 * owner is a GameCharacter. Buff_CollectableEvadeGrenadeGiver.AddBuffToCollectable fills it
 * through SetParameters. Under the CheckValidCollectable pass, ApplyBuffs merges into or creates
 * the target's buff 87 through Buff_FinisherEvadeGrenade, starts it and replicates it.
 */
using Mirror;
using UnityEngine;

namespace SolvaVo.FreeBlades
{
    public class Buff_CollectableEvadeGrenade : BuffRun
    {
        public const int ID = 141;
        /// <summary>
        /// Slots are numbered per array kind. In the int array, the projectile id and the use
        /// number sit at 0 and 1, as they do in the giver's layout.
        /// </summary>
        public const int FinisherTimerFloatParameter = 0;
        public const int FinisherAttackConfigGameObjectParameter = 0;
        public const int FinisherProjectileAttackIdIntParameter = 0;
        public const int FinisherUseNumberIntParameter = 1;
        public const int FinisherAttackConfigIdStringParameter = 0;
        public override int floatArrayLength { get { return 1; } }
        public override int gameObjectArrayLength { get { return 1; } }
        public override int intArrayLength { get { return 2; } }
        public override int stringArrayLength { get { return 1; } }

        /// <summary>
        /// useNumber replaces whatever the giver stored; the giver's own use-number slot is not
        /// copied.
        /// </summary>
        public static void SetParameters(BuffElement receiver, BuffElement giver, IBuffTarget owner, int useNumber)
        {
            receiver.i[FinisherUseNumberIntParameter] = useNumber;

            receiver.f[FinisherTimerFloatParameter] = giver.f[Buff_CollectableEvadeGrenadeGiver.FinisherTimerFloatParameter];

            receiver.i[FinisherProjectileAttackIdIntParameter] = giver.i[Buff_CollectableEvadeGrenadeGiver.FinisherProjectileAttackIdIntParameter];
            GameCharacter gameCharacter = owner as GameCharacter;
            if (gameCharacter != null)
            {
                receiver.g[FinisherAttackConfigGameObjectParameter] = gameCharacter.AttacksKonfig.gameObject;
                receiver.s[FinisherAttackConfigIdStringParameter] = gameCharacter.AttackConfigKey;
            }
        }

        internal override int ApplyParameterType()
        {
            return (int)CollectableGiverApplyParameterType.CheckValidCollectable;
        }

        public override void ApplyBuffs(BuffElement buff, int parameterType, BuffComponent target, IBuffTarget owner, int depth)
        {
            if (parameterType == (int)CollectableGiverApplyParameterType.CheckValidCollectable)
            {
                BuffElement finisherBuff = target.GetBuffCached(87);
                if (finisherBuff != null)
                {
                    Buff_FinisherEvadeGrenade.AddParametersFromCollectable(finisherBuff, buff, target);
                    // Restarts after merging so the finisher's start logic sees the added values.
                    // A freshly added buff in the branch below only needs DoStart.
                    finisherBuff.DoEnd(owner, false);
                    finisherBuff.DoStart(owner);
                FreeBladesNetworkPlayer.NetworkReplaceBuffCached(SynchronizationType.FromLocalPlayer, target, finisherBuff, owner);
                }
                else
                {
                    finisherBuff = target.AddBuffCached(87);
                    if (finisherBuff != null)
                    {
                        Buff_FinisherEvadeGrenade.SetParametersFromCollectable(finisherBuff, buff, target);
                        finisherBuff.DoStart(owner);
                        FreeBladesNetworkPlayer.NetworkReplaceBuffCached(SynchronizationType.FromLocalPlayer, target, finisherBuff, owner);
                    }
                }
            }
        }
    }
}
