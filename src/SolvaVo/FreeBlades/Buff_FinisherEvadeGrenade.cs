/*
 * Defines the evade-grenade finisher buff, which both spawns attack projectiles and tracks a use
 * count that it passes to DoSetFxCount. SetApplyCache registers the element under two apply
 * parameter types, and ApplyBuffs handles each. A damage-sources call adds and starts a
 * Buff_SpawnAttackProjectileFromConfig buff fed from this buff. A finisher-sources call spends one
 * use if any remain, syncs it and refreshes the FX count. Parameters arrive from a giver plus hit
 * target, from a collectable, or from serialized network data through AddBuffsSerialized's
 * diff-and-restart path.
 */
using UnityEngine;
using Mirror;

namespace SolvaVo.FreeBlades
{
	public class Buff_FinisherEvadeGrenade : BuffRunWithFx
	{
        public const int ID = Buff_FinisherEvadeGrenadeGiver.ID + 1; // 87
        public const int staticType = ID;

        /// <summary>
        /// Float slot 0 is the timer; the int slots are projectile attack id 0, use count 1 and FX
        /// id 2. The giver shares indexes 0 and 1 but has no FX slot.
        /// </summary>
        public const int FinisherTimerFloatParameter = 0;

        public const int FinisherProjectileAttackIdIntParameter = 0;
        public const int FinisherUseNumberIntParameter = 1;
        public const int FinisherFxIdIntParameter = 2;

        public const int FinisherAttackConfigGameObjectParameter = 0;

        public const int FinisherAttackConfigIdStringParameter = 0;

        /// <summary>
        /// Lengths must cover every index above: 1 float, 3 ints, 1 GameObject, 1 string.
        /// </summary>
        public override int floatArrayLength { get { return 1; } }
        public override int intArrayLength { get { return 3; } }
        public override int gameObjectArrayLength { get { return 1; } }
        public override int stringArrayLength { get { return 1; } }

        /// <summary>
        /// Returning -1 pairs with SetApplyCache below, which registers this element under two
        /// apply types itself.
        /// </summary>
        internal override int ApplyParameterType() { return -1; }

        public override void SetApplyCache(BuffElementArray buffArray,  BuffElement buff, int element)
        {
            buffArray.AddApplyParameterCache((int)BuffDamage.DamageSources, element);
            buffArray.AddApplyParameterCache((int)FinisherBuffs.DamageSources, element);
        }

        /// <summary>
        /// Any parameterType other than the two registered in SetApplyCache does nothing.
        /// </summary>
        public override void ApplyBuffs(BuffElement buff, int parameterType, BuffComponent target, IBuffTarget owner, int depth)
        {
            if (parameterType == (int)BuffDamage.DamageSources)
            {
                // Each damage-sources call adds a spawn buff to the target, passes it this buff
                // with the extra arguments -1 and 0, sets its timer to 0 and starts it on
                // target.buffTarget; no use is spent on this path.
                BuffElement spawnAttack = target.AddBuffCached(Buff_SpawnAttackProjectileFromConfig.ID);
                if (spawnAttack != null)
                {
                    Buff_SpawnAttackProjectileFromConfig.SetParameters(spawnAttack, buff, -1, 0);
                    spawnAttack.SetTimer(0);
					spawnAttack.DoStart(target.buffTarget);
                }
            }
            else if (parameterType == (int)FinisherBuffs.DamageSources)
            {
                // The use count is decremented only while positive, so it never goes below 0, and
                // the sync is sent only when it changed.
                if (buff.i[FinisherUseNumberIntParameter] > 0)
                {
                    buff.i[FinisherUseNumberIntParameter]--;
                    target.ActionUpdateBuff(buff);

                    // buff use count is shared between clients
                    FreeBladesNetworkPlayer.NetworkReplaceBuffCached(SynchronizationType.FromServerOnly, target, buff, owner);
                }
                // The FX count is refreshed on every finisher-sources call, including one where no
                // use was left to spend.
                DoSetFxCount(buff, owner, buff.i[FinisherUseNumberIntParameter]);
            }
        }

        /// <summary>
        /// After the base start, sets the FX count to the uses remaining in slot 1.
        /// </summary>
        public override void DoStart(BuffElement buff, IBuffTarget target)
        {
            base.DoStart(buff, target);
            DoSetFxCount(buff, target, buff.i[FinisherUseNumberIntParameter]);
        }

        /// <summary>
        /// Takes the timer and use count from the giver, with the giver index before the receiver
        /// index, then fills in the custom fields.
        /// </summary>
        public static void SetParameters(BuffElement receiver, BuffElement giver, IWeaponHitboxOwner Target)
		{
			BuffRun.SetBuffTimeAndUsage(receiver, giver, Buff_FinisherEvadeGrenadeGiver.FinisherTimerFloatParameter, FinisherTimerFloatParameter, Buff_FinisherEvadeGrenadeGiver.FinisherUseNumberIntParameter, FinisherUseNumberIntParameter);

			SetCustomParameters(receiver, giver, Target);
		}

		/// <summary>
		/// Add-path counterpart of SetParameters, using BuffRun.AddBuffTimeAndUsage for timer and
		/// uses.
		/// </summary>
		public static void AddParameters(BuffElement receiver, BuffElement giver, IWeaponHitboxOwner Target)
		{
			BuffRun.AddBuffTimeAndUsage(receiver, giver, Buff_FinisherEvadeGrenadeGiver.FinisherTimerFloatParameter, FinisherTimerFloatParameter, Buff_FinisherEvadeGrenadeGiver.FinisherUseNumberIntParameter, FinisherUseNumberIntParameter);

			SetCustomParameters(receiver, giver, Target);
		}

		/// <summary>
		/// Copies the projectile attack id. A GameCharacter target also supplies its config key and
		/// object; otherwise those slots stay as they were.
		/// </summary>
		public static void SetCustomParameters(BuffElement receiver, BuffElement giver, IWeaponHitboxOwner Target)
		{
			receiver.i[FinisherProjectileAttackIdIntParameter] = giver.i[Buff_FinisherEvadeGrenadeGiver.FinisherProjectileAttackIdIntParameter];

			GameCharacter targetCharacter = Target as GameCharacter;
			if (targetCharacter != null)
			{
				receiver.s[FinisherAttackConfigIdStringParameter] = targetCharacter.AttackConfigKey;
                receiver.g[FinisherAttackConfigGameObjectParameter] = targetCharacter.AttacksKonfig.gameObject;
            }
		}


        /// <summary>
        /// Collectable route: the config is taken from the giver's slots, and ActionUpdateBuff is
        /// called on the target component at the end.
        /// </summary>
        public static void SetParametersFromCollectable(BuffElement receiver, BuffElement giver, BuffComponent target)
        {
            BuffRun.SetBuffTimeAndUsage(receiver, giver, Buff_FinisherEvadeGrenadeGiver.FinisherTimerFloatParameter, FinisherTimerFloatParameter, Buff_FinisherEvadeGrenadeGiver.FinisherUseNumberIntParameter, FinisherUseNumberIntParameter);

            SetCustomParametersFromCollectable(receiver, giver);

            target.ActionUpdateBuff(receiver);
        }

        public static void AddParametersFromCollectable(BuffElement receiver, BuffElement giver, BuffComponent target)
        {
            BuffRun.AddBuffTimeAndUsage(receiver, giver, Buff_FinisherEvadeGrenadeGiver.FinisherTimerFloatParameter, FinisherTimerFloatParameter, Buff_FinisherEvadeGrenadeGiver.FinisherUseNumberIntParameter, FinisherUseNumberIntParameter);

            SetCustomParametersFromCollectable(receiver, giver);

            target.ActionUpdateBuff(receiver);
        }

        /// <summary>
        /// The GameObject and string slots are read from the giver at this class's index 0, not
        /// through a giver constant.
        /// </summary>
        public static void SetCustomParametersFromCollectable(BuffElement receiver, BuffElement giver)
        {
            receiver.i[FinisherProjectileAttackIdIntParameter] = giver.i[Buff_FinisherEvadeGrenadeGiver.FinisherProjectileAttackIdIntParameter];

            receiver.g[FinisherAttackConfigGameObjectParameter] = giver.g[FinisherAttackConfigGameObjectParameter];

            receiver.s[FinisherAttackConfigIdStringParameter] = giver.s[FinisherAttackConfigIdStringParameter];
        }


        /// <summary>
        /// Copies the serialized values and clears the FX id slot to 0. It then restores the config
        /// GameObject from its key, but only when the key is non-empty and the lookup finds a
        /// config.
        /// </summary>
        public static void SetParametersFromSerialized(BuffElement receiver, BuffElementSerialized giver, BuffComponent target)
        {
            receiver.Copy(giver);
            receiver.i[FinisherFxIdIntParameter] = 0;


            if (!string.IsNullOrEmpty(receiver.s[FinisherAttackConfigIdStringParameter]))
            {
                AttacksConfig config = GameCharacterConfigs.GetAttackConfig(receiver.s[FinisherAttackConfigIdStringParameter]);
                if (config != null)
                {
                    receiver.g[FinisherAttackConfigGameObjectParameter] = config.gameObject;
                }
            }

            target.ActionUpdateBuff(receiver);
        }

        /// <summary>
        /// Returns true when the timer, uses, projectile id or config key differ, or when the
        /// config GameObject is null; the FX id is not compared.
        /// </summary>
        public static bool IsBuffSerializedChanged(BuffElement receiver, BuffElementSerialized buff)
        {
            if (receiver.f[FinisherTimerFloatParameter] != buff.f[FinisherTimerFloatParameter]) return true;
            if (receiver.i[FinisherUseNumberIntParameter] != buff.i[FinisherUseNumberIntParameter]) return true;

            if (receiver.i[FinisherProjectileAttackIdIntParameter] != buff.i[FinisherProjectileAttackIdIntParameter]) return true;

            if (receiver.g[FinisherAttackConfigGameObjectParameter] == null) return true;

            if (receiver.s[FinisherAttackConfigIdStringParameter] != buff.s[FinisherAttackConfigIdStringParameter]) return true;

            return false;
        }

        /// <summary>
        /// Restarts an existing element only when it has changed, or adds and starts a new one, and
        /// re-broadcasts with FromLocalPlayer in both cases. A null from AddBuffCached leaves
        /// nothing applied.
        /// </summary>
        public static void AddBuffsSerialized(BuffElementSerialized buff, BuffComponent target, IBuffTarget owner)
        {
            BuffElement receiver = target.GetBuffCached(ID);

            if (receiver != null)
            {
                if (IsBuffSerializedChanged(receiver, buff))
                {
                    // DoEnd comes before the overwrite and DoStart after it, so each one sees a
                    // consistent set of values.
                    receiver.DoEnd(owner);
                    SetParametersFromSerialized(receiver, buff, target);
                    receiver.DoStart(owner);
                    FreeBladesNetworkPlayer.NetworkReplaceBuffCached(SynchronizationType.FromLocalPlayer, target, receiver, owner);
                }
            }
            else
            {
                receiver = target.AddBuffCached(ID);
                if (receiver != null)
                {
                    SetParametersFromSerialized(receiver, buff, target);
                    receiver.DoStart(owner);
                    FreeBladesNetworkPlayer.NetworkReplaceBuffCached(SynchronizationType.FromLocalPlayer, target, receiver, owner);
                }
            }
        }

        /// <summary>
        /// Passes through the result of BuffRun.DoUpdateTimerAndUsage on the timer and use slots.
        /// </summary>
        public override bool DoUpdate(float timer, float time, BuffElement buff, IBuffTarget target)
		{
			return BuffRun.DoUpdateTimerAndUsage(timer, buff, FinisherTimerFloatParameter, FinisherUseNumberIntParameter);
		}

        /// <summary>
        /// The FX id is kept in int slot 2.
        /// </summary>
        public override int FxIdIntParameter()
        {
			return FinisherFxIdIntParameter;
        }

        public override FXManager.BuffTypes BuffType()
        {
            return FXManager.BuffTypes.Granade;
        }
    }
}
