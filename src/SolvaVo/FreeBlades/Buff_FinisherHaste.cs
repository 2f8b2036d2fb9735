/*
 * Defines the haste finisher buff, whose BuffElement holds a timer, a use count, three speed
 * multipliers and two use costs, filled from a collectable or a serialized copy. SetFloatCache and
 * SetApplyCache register the buff for the move, attack and evade-stagger parameters and for the
 * attack-start and evade-start applies. ModifyFloatParameter then scales those values, and
 * ApplyBuffs spends uses whenever an attack or evade starts. DoUpdate hands the timer and use
 * slots to BuffRun to count down.
 */
namespace SolvaVo.FreeBlades
{
    /// <summary>
    /// Haste: faster moves and attacks and a shorter evade cooldown. Each attack and each evade
    /// spends uses; the buff ends when the uses or the time run out.
    /// </summary>
    public class Buff_FinisherHaste : Buff_FinisherSerialized
    {
        /// <summary>
        /// staticType is only an alias of ID; AddBuffsSerialized looks the running buff up and adds
        /// it under ID.
        /// </summary>
        public const int ID = 76;
        public const int staticType = ID;

        public const int FinisherTimerFloatParameter = 0;
        public const int FinisherMoveSpeedMultiplierFloatParameter = 1;
        public const int FinisherAttackSpeedMultiplierFloatParameter = 2;
        public const int FinisherEvadeStaggerMultiplierFloatParameter = 3;

        /// <summary>
        /// Int slot 1 holds the effect id and slots 2 and 3 hold the per-attack and per-evade
        /// costs, so this int layout is one slot longer than the giver's.
        /// </summary>
        public const int FinisherUseNumberIntParameter = 0;
        public const int FinisherFxIdIntParameter = 1;
        public const int FinisherAttackUseCostIntParameter = 2;
        public const int FinisherEvadeUseCostIntParameter = 3;

        public override int floatArrayLength { get { return 4; } }
        public override int intArrayLength { get { return 4; } }

        /// <summary>
        /// Time and uses go through BuffRun.SetBuffTimeAndUsage, and the multipliers and costs are
        /// overwritten from the Buff_CollectableHaste slots. ActionUpdateBuff runs last so the
        /// target sees every written value.
        /// </summary>
        public static void SetParametersFromCollectable(BuffElement receiver, BuffElement giver, BuffComponent target)
        {
            BuffRun.SetBuffTimeAndUsage(receiver, giver, FinisherTimerFloatParameter, Buff_CollectableHaste.FinisherTimerFloatParameter, FinisherUseNumberIntParameter, Buff_CollectableHaste.FinisherUseNumberIntParameter);
            SetCustomParametersFromCollectable(receiver, giver);
            target.ActionUpdateBuff(receiver);
        }

        /// <summary>
        /// Differs from SetParametersFromCollectable only in using BuffRun.AddBuffTimeAndUsage for
        /// time and uses. The multipliers and costs are still replaced, not summed, so a second
        /// pickup brings in its own values.
        /// </summary>
        public static void AddParametersFromCollectable(BuffElement receiver, BuffElement giver, BuffComponent target)
        {
            BuffRun.AddBuffTimeAndUsage(receiver, giver, FinisherTimerFloatParameter, Buff_CollectableHaste.FinisherTimerFloatParameter, FinisherUseNumberIntParameter, Buff_CollectableHaste.FinisherUseNumberIntParameter);
            SetCustomParametersFromCollectable(receiver, giver);
            target.ActionUpdateBuff(receiver);
        }

        private static void SetCustomParametersFromCollectable(BuffElement receiver, BuffElement giver)
        {
            receiver.f[FinisherMoveSpeedMultiplierFloatParameter] = giver.f[Buff_CollectableHaste.FinisherMoveSpeedMultiplierFloatParameter];
            receiver.f[FinisherAttackSpeedMultiplierFloatParameter] = giver.f[Buff_CollectableHaste.FinisherAttackSpeedMultiplierFloatParameter];
            receiver.f[FinisherEvadeStaggerMultiplierFloatParameter] = giver.f[Buff_CollectableHaste.FinisherEvadeStaggerMultiplierFloatParameter];
            receiver.i[FinisherAttackUseCostIntParameter] = giver.i[Buff_CollectableHaste.FinisherAttackUseCostIntParameter];
            receiver.i[FinisherEvadeUseCostIntParameter] = giver.i[Buff_CollectableHaste.FinisherEvadeUseCostIntParameter];
        }

        public static void AddBuffsSerialized(BuffElementSerialized buff, BuffComponent target, IBuffTarget owner)
        {
            AddBuffsSerialized(ID, FinisherFxIdIntParameter, buff, target, owner);
        }

        /// <summary>
        /// Returns -1 instead of a single parameter type; SetFloatCache below registers the three
        /// multipliers this buff answers for.
        /// </summary>
        internal override int FloatParameterType() { return -1; }

        public override void SetFloatCache(BuffElementArray buffArray, BuffElement buff, int element)
        {
            buffArray.AddFloatParameterCache(ModifiedParameter.MoveSpeedMultiplier, element);
            buffArray.AddFloatParameterCache(ModifiedParameter.AttackSpeedMultiplier, element);
            buffArray.AddFloatParameterCache(ModifiedParameter.EvadeStaggerMultiplier, element);
        }

        /// <summary>
        /// Each multiplier scales the value it is asked about: a start value of 1.0 with a move
        /// multiplier of 1.5 gives 1.5. Any other parameter passes through unchanged.
        /// </summary>
        public override float ModifyFloatParameter(BuffElement buff, int parameterType, float startValue, IBuffTarget target, IBuffTarget owner)
        {
            switch (parameterType)
            {
                case ModifiedParameter.MoveSpeedMultiplier:
                    return startValue * buff.f[FinisherMoveSpeedMultiplierFloatParameter];
                case ModifiedParameter.AttackSpeedMultiplier:
                    return startValue * buff.f[FinisherAttackSpeedMultiplierFloatParameter];
                case ModifiedParameter.EvadeStaggerMultiplier:
                    return startValue * buff.f[FinisherEvadeStaggerMultiplierFloatParameter];
            }
            return startValue;
        }

        internal override int ApplyParameterType() { return -1; }

        /// <summary>
        /// Registering both attack start and evade start is what lets ApplyBuffs be called with
        /// either id.
        /// </summary>
        public override void SetApplyCache(BuffElementArray buffArray, BuffElement buff, int element)
        {
            buffArray.AddApplyParameterCache(BuffElement.PARAMETER_BOOL_START_ATTACK_BUFFS, element);
            buffArray.AddApplyParameterCache(BuffElement.PARAMETER_BOOL_START_EVADE_BUFFS, element);
        }

        public override void ApplyBuffs(BuffElement buff, int parameterType, BuffComponent target, IBuffTarget owner, int depth)
        {
            // Any id other than attack start counts as evade start. For example, with an attack
            // cost of 1, an evade cost of 2 and 5 uses, an attack leaves 4 uses and a following
            // evade leaves 2.
            int cost = parameterType == BuffElement.PARAMETER_BOOL_START_ATTACK_BUFFS ? buff.i[FinisherAttackUseCostIntParameter] : buff.i[FinisherEvadeUseCostIntParameter];
            UseCharges(buff, FinisherUseNumberIntParameter, cost, target, owner);
            // The effect count is set from the uses left after spending.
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
            return FXManager.BuffTypes.Haste;
        }
    }
}
