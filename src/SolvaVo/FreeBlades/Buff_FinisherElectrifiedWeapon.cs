/*
 * Defines the electrified-weapon finisher buff, whose state lives in parallel float, int,
 * GameObject and string slot arrays addressed by the constants below. Values arrive by three
 * routes: from a giver buff plus a hit target (SetParameters/AddParameters), from a collectable
 * buff element (the FromCollectable pair), or from network-serialized data (AddBuffsSerialized,
 * which diffs, restarts and re-broadcasts). Every route copies the giver's values slot by slot
 * through the giver's own index constants, because the two layouts differ. Per-frame updates hand
 * the timer and use-count slots to BuffRun.DoUpdateTimerAndUsage.
 */
using UnityEngine;
using Mirror;

namespace SolvaVo.FreeBlades
{
	public class Buff_FinisherElectrifiedWeapon : BuffRunWithFx
	{
        public const int ID = 72;
        public const int staticType = ID;

        /// <summary>
        /// Float slot 0 is the timer and slot 1 the cut damage bonus; floatArrayLength below must
        /// stay at 2 to cover them.
        /// </summary>
        public const int FinisherTimerFloatParameter = 0;
        public const int CutDamageBonusFloatParameter = 1;

        /// <summary>
        /// Int slots 4 to 6 do not line up with the giver: the giver keeps the tag attack id at 4
        /// and the attack tag at 5, and has no FX id slot at all.
        /// </summary>
        public const int FinisherProjectileAttackIdIntParameter = 0;
        public const int FinisherProjectileSpinAttackIdIntParameter = 1;
        public const int FinisherProjectileLauncherAttackIdIntParameter = 2;
        public const int FinisherUseNumberIntParameter = 3;
        public const int FinisherFxIdIntParameter = 4;
        public const int FinisherProjectileTagAttackIdIntParameter = 5;
        public const int FinisherAttackTagIntParameter = 6;

        /// <summary>
        /// The GameObject slot holds the attack config object and the string slot its key;
        /// SetParametersFromSerialized uses the key to look the object up again.
        /// </summary>
        public const int FinisherAttackConfigGameObjectParameter = 0;

        public const int FinisherAttackConfigIdStringParameter = 0;

        /// <summary>
        /// Each length must be the highest slot index of its kind plus one: 2 floats, 7 ints, 1
        /// GameObject, 1 string.
        /// </summary>
        public override int floatArrayLength { get { return 2; } }
        public override int intArrayLength { get { return 7; } }
        public override int gameObjectArrayLength { get { return 1; } }
        public override int stringArrayLength { get { return 1; } }

        /// <summary>
        /// Sets the timer and use count from the giver, passing the giver index before the receiver
        /// index for each, then copies the remaining fields.
        /// </summary>
        public static void SetParameters(BuffElement receiver, BuffElement giver, IWeaponHitboxOwner Target)
        {
            BuffRun.SetBuffTimeAndUsage(receiver, giver, Buff_FinisherElectrifiedWeaponGiver.FinisherTimerFloatParameter, FinisherTimerFloatParameter, Buff_FinisherElectrifiedWeaponGiver.FinisherUseNumberIntParameter, FinisherUseNumberIntParameter);

            SetCustomParameters(receiver, giver, Target);
        }

        /// <summary>
        /// Differs from SetParameters only in going through BuffRun.AddBuffTimeAndUsage for timer
        /// and uses; the custom fields are overwritten in both cases.
        /// </summary>
        public static void AddParameters(BuffElement receiver, BuffElement giver, IWeaponHitboxOwner Target)
        {
            BuffRun.AddBuffTimeAndUsage(receiver, giver, Buff_FinisherElectrifiedWeaponGiver.FinisherTimerFloatParameter, FinisherTimerFloatParameter, Buff_FinisherElectrifiedWeaponGiver.FinisherUseNumberIntParameter, FinisherUseNumberIntParameter);

            SetCustomParameters(receiver, giver, Target);
        }

        /// <summary>
        /// Copies the three projectile attack ids, the tag attack id, the attack tag and the cut
        /// damage bonus, reading each from the giver's index and writing to this class's index.
        /// </summary>
        public static void SetCustomParameters(BuffElement receiver, BuffElement giver, IWeaponHitboxOwner Target)
        {
            receiver.i[FinisherProjectileAttackIdIntParameter] = giver.i[Buff_FinisherElectrifiedWeaponGiver.FinisherProjectileAttackIdIntParameter];
            receiver.i[FinisherProjectileSpinAttackIdIntParameter] = giver.i[Buff_FinisherElectrifiedWeaponGiver.FinisherProjectileSpinAttackIdIntParameter];
            receiver.i[FinisherProjectileLauncherAttackIdIntParameter] = giver.i[Buff_FinisherElectrifiedWeaponGiver.FinisherProjectileLauncherAttackIdIntParameter];
            receiver.i[FinisherProjectileTagAttackIdIntParameter] = giver.i[Buff_FinisherElectrifiedWeaponGiver.FinisherProjectileTagAttackIdIntParameter];
            receiver.i[FinisherAttackTagIntParameter] = giver.i[Buff_FinisherElectrifiedWeaponGiver.FinisherAttackTagIntParameter];

            receiver.f[CutDamageBonusFloatParameter] = giver.f[Buff_FinisherElectrifiedWeaponGiver.CutDamageBonusFloatParameter];

            // Only a GameCharacter target supplies an attack config; for any other
            // IWeaponHitboxOwner, or a null target, the GameObject and string slots keep whatever
            // they already held.
            GameCharacter targetCharacter = Target as GameCharacter;
            if (targetCharacter != null)
            {
                receiver.g[FinisherAttackConfigGameObjectParameter] = targetCharacter.AttacksKonfig.gameObject;

                receiver.s[FinisherAttackConfigIdStringParameter] = targetCharacter.AttackConfigKey;
            }
        }


        /// <summary>
        /// Collectable route: there is no hit target, so the attack config comes from the giver's
        /// own slots, and the target component's ActionUpdateBuff is called once the values are in
        /// place.
        /// </summary>
        public static void SetParametersFromCollectable(BuffElement receiver, BuffElement giver, BuffComponent target)
        {
            BuffRun.SetBuffTimeAndUsage(receiver, giver, Buff_FinisherElectrifiedWeaponGiver.FinisherTimerFloatParameter, FinisherTimerFloatParameter, Buff_FinisherElectrifiedWeaponGiver.FinisherUseNumberIntParameter, FinisherUseNumberIntParameter);

            SetCustomParametersFromCollectable(receiver, giver);

            target.ActionUpdateBuff(receiver);
        }

        /// <summary>
        /// Add-path counterpart of SetParametersFromCollectable, using AddBuffTimeAndUsage for
        /// timer and uses.
        /// </summary>
        public static void AddParametersFromCollectable(BuffElement receiver, BuffElement giver, BuffComponent target)
        {
            BuffRun.AddBuffTimeAndUsage(receiver, giver, Buff_FinisherElectrifiedWeaponGiver.FinisherTimerFloatParameter, FinisherTimerFloatParameter, Buff_FinisherElectrifiedWeaponGiver.FinisherUseNumberIntParameter, FinisherUseNumberIntParameter);

            SetCustomParametersFromCollectable(receiver, giver);

            target.ActionUpdateBuff(receiver);
        }

        /// <summary>
        /// Int and float slots are read with the giver's index constants, but the GameObject and
        /// string slots with this class's index 0, so a collectable giver must carry its config at
        /// g[0] and s[0].
        /// </summary>
        public static void SetCustomParametersFromCollectable(BuffElement receiver, BuffElement giver)
        {
            receiver.i[FinisherProjectileAttackIdIntParameter] = giver.i[Buff_FinisherElectrifiedWeaponGiver.FinisherProjectileAttackIdIntParameter];
            receiver.i[FinisherProjectileSpinAttackIdIntParameter] = giver.i[Buff_FinisherElectrifiedWeaponGiver.FinisherProjectileSpinAttackIdIntParameter];
            receiver.i[FinisherProjectileLauncherAttackIdIntParameter] = giver.i[Buff_FinisherElectrifiedWeaponGiver.FinisherProjectileLauncherAttackIdIntParameter];
            receiver.i[FinisherProjectileTagAttackIdIntParameter] = giver.i[Buff_FinisherElectrifiedWeaponGiver.FinisherProjectileTagAttackIdIntParameter];
            receiver.i[FinisherAttackTagIntParameter] = giver.i[Buff_FinisherElectrifiedWeaponGiver.FinisherAttackTagIntParameter];

            receiver.f[CutDamageBonusFloatParameter] = giver.f[Buff_FinisherElectrifiedWeaponGiver.CutDamageBonusFloatParameter];

            receiver.g[FinisherAttackConfigGameObjectParameter] = giver.g[FinisherAttackConfigGameObjectParameter];

            receiver.s[FinisherAttackConfigIdStringParameter] = giver.s[FinisherAttackConfigIdStringParameter];
        }


        /// <summary>
        /// Rebuilds a receiver from network data: it copies everything, then clears the FX id slot
        /// to 0 so no FX id from the serialized data is kept.
        /// </summary>
        public static void SetParametersFromSerialized(BuffElement receiver, BuffElementSerialized giver, BuffComponent target)
        {
            receiver.Copy(giver);
            receiver.i[FinisherFxIdIntParameter] = 0;


            // The GameObject reference is restored by looking up the config key; with a null or
            // empty key, or when no config is found, this method does not assign the GameObject
            // slot.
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
        /// Returns true as soon as any synced slot differs, comparing floats with exact equality;
        /// the FX id is not compared, in line with its reset above.
        /// </summary>
        public static bool IsBuffSerializedChanged(BuffElement receiver, BuffElementSerialized buff)
        {
            if (receiver.f[FinisherTimerFloatParameter] != buff.f[FinisherTimerFloatParameter]) return true;
            if (receiver.i[FinisherUseNumberIntParameter] != buff.i[FinisherUseNumberIntParameter]) return true;

            if (receiver.i[FinisherProjectileAttackIdIntParameter] != buff.i[FinisherProjectileAttackIdIntParameter]) return true;
            if (receiver.i[FinisherProjectileSpinAttackIdIntParameter] != buff.i[FinisherProjectileSpinAttackIdIntParameter]) return true;
            if (receiver.i[FinisherProjectileLauncherAttackIdIntParameter] != buff.i[FinisherProjectileLauncherAttackIdIntParameter]) return true;
            if (receiver.i[FinisherProjectileTagAttackIdIntParameter] != buff.i[FinisherProjectileTagAttackIdIntParameter]) return true;
            if (receiver.i[FinisherAttackTagIntParameter] != buff.i[FinisherAttackTagIntParameter]) return true;

            if (receiver.f[CutDamageBonusFloatParameter] != buff.f[CutDamageBonusFloatParameter]) return true;

            // A missing config GameObject counts as a change even when every value matches, so a
            // receiver whose config lookup failed is re-applied on each later sync.
            if (receiver.g[FinisherAttackConfigGameObjectParameter] == null) return true;

            if (receiver.s[FinisherAttackConfigIdStringParameter] != buff.s[FinisherAttackConfigIdStringParameter]) return true;

            return false;
        }

        /// <summary>
        /// Merges a serialized buff into the target. An existing element is restarted only when
        /// IsBuffSerializedChanged reports a difference and is otherwise left alone, while a
        /// missing one is added, filled and started; both paths then re-broadcast with
        /// SynchronizationType.FromLocalPlayer.
        /// </summary>
        public static void AddBuffsSerialized(BuffElementSerialized buff, BuffComponent target, IBuffTarget owner)
        {
            BuffElement receiver = target.GetBuffCached(ID);

            if (receiver != null)
            {
                if (IsBuffSerializedChanged(receiver, buff))
                {
                    // DoEnd runs while the element still holds its old values, and DoStart runs
                    // only after the new ones are in place.
                    receiver.DoEnd(owner);
                    SetParametersFromSerialized(receiver, buff, target);
                    receiver.DoStart(owner);
                    FreeBladesNetworkPlayer.NetworkReplaceBuffCached(SynchronizationType.FromLocalPlayer, target, receiver, owner);
                }
            }
            else
            {
                receiver = target.AddBuffCached(ID);
                // If AddBuffCached returns null, nothing is applied or sent.
                if (receiver != null)
                {
                    SetParametersFromSerialized(receiver, buff, target);
                    receiver.DoStart(owner);
                    FreeBladesNetworkPlayer.NetworkReplaceBuffCached(SynchronizationType.FromLocalPlayer, target, receiver, owner);
                }
            }
        }

        /// <summary>
        /// Passes the timer and use-count slots to BuffRun.DoUpdateTimerAndUsage and returns its
        /// result unchanged.
        /// </summary>
        public override bool DoUpdate(float timer, float time, BuffElement buff, IBuffTarget target)
        {
            return BuffRun.DoUpdateTimerAndUsage(timer, buff, FinisherTimerFloatParameter, FinisherUseNumberIntParameter);
        }
        /// <summary>
        /// Tells BuffRunWithFx that the FX id lives in int slot 4.
        /// </summary>
        public override int FxIdIntParameter()
        {
            return FinisherFxIdIntParameter;
        }

        public override FXManager.BuffTypes BuffType()
        {
            return FXManager.BuffTypes.ElectrifiedWeapon;
        }
    }
}
