/*
 * Defines the overcharge finisher buff, which holds a timer, a use count, cut, fire and guard
 * bonuses, burn damage and time, and an ignore tag. SetFloatCache registers the three bonus
 * parameters, and ModifyFloatParameter applies them only while IsCharged holds. ApplyParameterType
 * ties ApplyBuffs to fire-damage hits, where the buff starts a burn on the hit target and spends a
 * use from the attacker's own buff component. DoUpdate hands the timer and use slots to BuffRun to
 * count down.
 */
namespace SolvaVo.FreeBlades
{
    /// <summary>
    /// Overcharge: attacks cut harder, deal extra fire damage that sets the target burning, and
    /// break guards faster. Every fire hit spends a use. Attacks with the ignore tag are not
    /// charged.
    /// </summary>
    public class Buff_FinisherOvercharge : Buff_FinisherSerialized
    {
        public const int ID = 78;
        public const int staticType = ID;

        public const int FinisherTimerFloatParameter = 0;
        public const int FinisherCutDamageBonusFloatParameter = 1;
        public const int FinisherFireDamageBonusFloatParameter = 2;
        public const int FinisherFireDotDamageFloatParameter = 3;
        public const int FinisherFireDotTimerFloatParameter = 4;
        public const int FinisherGuardDamageBonusFloatParameter = 5;

        public const int FinisherUseNumberIntParameter = 0;
        public const int FinisherFxIdIntParameter = 1;
        /// <summary>
        /// Int slot 1 is the effect id, so the ignore tag sits at slot 2 here but at slot 1 in the
        /// giver.
        /// </summary>
        public const int FinisherIgnoreTagIntParameter = 2;

        public override int floatArrayLength { get { return 6; } }
        public override int intArrayLength { get { return 3; } }

        public static void SetParametersFromCollectable(BuffElement receiver, BuffElement giver, BuffComponent target)
        {
            BuffRun.SetBuffTimeAndUsage(receiver, giver, FinisherTimerFloatParameter, Buff_CollectableOvercharge.FinisherTimerFloatParameter, FinisherUseNumberIntParameter, Buff_CollectableOvercharge.FinisherUseNumberIntParameter);
            SetCustomParametersFromCollectable(receiver, giver);
            target.ActionUpdateBuff(receiver);
        }

        /// <summary>
        /// Same as SetParametersFromCollectable except that time and uses go through
        /// BuffRun.AddBuffTimeAndUsage; the bonuses and the ignore tag are still overwritten.
        /// </summary>
        public static void AddParametersFromCollectable(BuffElement receiver, BuffElement giver, BuffComponent target)
        {
            BuffRun.AddBuffTimeAndUsage(receiver, giver, FinisherTimerFloatParameter, Buff_CollectableOvercharge.FinisherTimerFloatParameter, FinisherUseNumberIntParameter, Buff_CollectableOvercharge.FinisherUseNumberIntParameter);
            SetCustomParametersFromCollectable(receiver, giver);
            target.ActionUpdateBuff(receiver);
        }

        private static void SetCustomParametersFromCollectable(BuffElement receiver, BuffElement giver)
        {
            // Float slots 1 to 5 are copied index for index using this class's own constants, so
            // the giver must keep its bonus and burn floats in those same slots.
            for (int n = FinisherCutDamageBonusFloatParameter; n <= FinisherGuardDamageBonusFloatParameter; n++)
            {
                receiver.f[n] = giver.f[n];
            }
            receiver.i[FinisherIgnoreTagIntParameter] = giver.i[Buff_CollectableOvercharge.FinisherIgnoreTagIntParameter];
        }

        public static void AddBuffsSerialized(BuffElementSerialized buff, BuffComponent target, IBuffTarget owner)
        {
            AddBuffsSerialized(ID, FinisherFxIdIntParameter, buff, target, owner);
        }

        /// <summary>
        /// An attack is uncharged only when the owner is a GameCharacter, a nonzero ignore tag is
        /// set, and the current attack carries that tag. A tag of 0 means every attack is charged.
        /// </summary>
        private static bool IsCharged(BuffElement buff, IBuffTarget owner)
        {
            GameCharacter character = owner as GameCharacter;
            return character == null || buff.i[FinisherIgnoreTagIntParameter] == 0 || !character.IsCurrentAttackWithTag(buff.i[FinisherIgnoreTagIntParameter]);
        }

        internal override int FloatParameterType() { return -1; }

        public override void SetFloatCache(BuffElementArray buffArray, BuffElement buff, int element)
        {
            buffArray.AddFloatParameterCache(BuffComponent.PARAMETER_FLOAT_CUT_DAMAGE_BONUS, element);
            buffArray.AddFloatParameterCache(BuffComponent.PARAMETER_FLOAT_FIRE_DAMAGE_BONUS, element);
            buffArray.AddFloatParameterCache(BuffElement.PARAMETER_FLOAT_GUARD_DAMAGE_BONUS, element);
        }

        public override float ModifyFloatParameter(BuffElement buff, int parameterType, float startValue, IBuffTarget target, IBuffTarget owner)
        {
            // An ignored attack gets the start value back for every parameter.
            if (!IsCharged(buff, owner))
            {
                return startValue;
            }
            // Cut and guard bonuses multiply while the fire bonus adds: a cut of 10 with bonus 1.5
            // gives 15, and a fire value of 0 with bonus 5 gives 5.
            switch (parameterType)
            {
                case BuffComponent.PARAMETER_FLOAT_CUT_DAMAGE_BONUS:
                    return startValue * buff.f[FinisherCutDamageBonusFloatParameter];
                case BuffComponent.PARAMETER_FLOAT_FIRE_DAMAGE_BONUS:
                    return startValue + buff.f[FinisherFireDamageBonusFloatParameter];
                case BuffElement.PARAMETER_FLOAT_GUARD_DAMAGE_BONUS:
                    return startValue * buff.f[FinisherGuardDamageBonusFloatParameter];
            }
            return startValue;
        }

        /// <summary>
        /// Returns the fire-damage id rather than -1. Unlike the haste buff, this class has no
        /// SetApplyCache override.
        /// </summary>
        internal override int ApplyParameterType() { return BuffComponent.PARAMETER_BOOL_FIRE_DAMAGE; }

        /// <summary>
        /// A fire hit sets the target burning and spends a use of the attacker's overcharge.
        /// </summary>
        public override void ApplyBuffs(BuffElement buff, int parameterType, BuffComponent target, IBuffTarget owner, int depth)
        {
            if (parameterType != BuffComponent.PARAMETER_BOOL_FIRE_DAMAGE || owner == null || owner.buffComponent == null)
            {
                return;
            }
            // A burn starts only when burn damage is positive. It uses slot 3 as its damage, slot
            // 4 as its time and Buff_FireDamageDoT as its kind.
            if (buff.f[FinisherFireDotDamageFloatParameter] > 0f)
            {
                BuffAttackHit_DamageDoT.ApplyDoTBuff(buff, parameterType, target, owner, Buff_FireDamageDoT.ID, 0f, buff.f[FinisherFireDotTimerFloatParameter], buff.f[FinisherFireDotDamageFloatParameter]);
            }
            // The use is taken from owner.buffComponent, the attacker, not from the hit target
            // passed in. This is why a missing owner component makes the method return early
            // above.
            UseCharges(buff, FinisherUseNumberIntParameter, 1, owner.buffComponent, owner);
            DoSetFxCount(buff, owner, buff.i[FinisherUseNumberIntParameter]);
        }

        public override bool DoUpdate(float timer, float time, BuffElement buff, IBuffTarget target)
        {
            return BuffRun.DoUpdateTimerAndUsage(timer, buff, FinisherTimerFloatParameter, FinisherUseNumberIntParameter);
        }

        public override int FxIdIntParameter()
        {
            return FinisherFxIdIntParameter;
        }

        public override FXManager.BuffTypes BuffType()
        {
            return FXManager.BuffTypes.Overcharge;
        }
    }
}
