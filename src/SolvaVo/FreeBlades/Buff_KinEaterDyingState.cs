/*
 * A KinEater state buff that makes three ignore-type bools read true and sets knockdown resistance
 * to 0. It has no damage scaling and no float array. Its bools are registered through
 * SetBoolCache, while its float side uses the single type 21 from FloatParameterType.
 * FxIdIntParameter and BuffType supply the effect id slot and the KinEaterDying effect to
 * BuffRunWithFx.
 */
namespace SolvaVo.FreeBlades
{
  public class Buff_KinEaterDyingState : BuffRunWithFx
  {
    public const int ID = 19;
    public const int FinisherFxIdIntParameter = 0;

    internal override int BoolParameterType()
    {
      return -1;
    }

    /// <summary>
    /// These three types must be the same three that ModifyBoolParameter returns true for; hit
    /// animation and interrupt are not included.
    /// </summary>
    public override void SetBoolCache(BuffElementArray buffArray, BuffElement buff, int element) {
      buffArray.AddBoolParameterCache(BuffElement.PARAMETER_BOOL_IGNORE_ATTACK_STAGGER, element);
      buffArray.AddBoolParameterCache(BuffElement.PARAMETER_BOOL_IGNORE_ATTACK_PUSH, element);
      buffArray.AddBoolParameterCache(BuffElement.PARAMETER_BOOL_IGNORE_ATTACK_STOPFRAME, element);
    }

    public override bool ModifyBoolParameter(BuffElement buff, int parameterType, bool startValue)
    {
      if (parameterType == BuffElement.PARAMETER_BOOL_IGNORE_ATTACK_STAGGER)
        return true;
      if (parameterType == BuffElement.PARAMETER_BOOL_IGNORE_ATTACK_PUSH)
        return true;
      if (parameterType == BuffElement.PARAMETER_BOOL_IGNORE_ATTACK_STOPFRAME)
        return true;
      return startValue;
    }

    internal override int FloatParameterType()
    {
      return 21;
    }

    public override float ModifyFloatParameter(BuffElement buff, int parameterType, float startValue, IBuffTarget target,
      IBuffTarget owner)
    {
      // Any start value becomes 0. Since floatArrayLength is not overridden, this buff reads no
      // float of its own.
      if (parameterType == BuffElement.PARAMETER_FLOAT_KNOCKDOWN_RESISTANCE)
        return 0;
      return startValue;
    }

    public override int intArrayLength => 1;

    /// <summary>
    /// Int slot 0, the only int, holds the effect id.
    /// </summary>
    public override int FxIdIntParameter()
    {
      return FinisherFxIdIntParameter;
    }

    public override FXManager.BuffTypes BuffType()
    {
      return FXManager.BuffTypes.KinEaterDying;
    }
  }
}
