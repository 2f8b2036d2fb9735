/*
 * A KinEater state with the same parameter effects as the normal and blinded states. Five
 * ignore-type bools read true, knockdown resistance is replaced with 0, and both cut damage
 * resistances are scaled by f[0]. Both parameter-type methods return -1, so the handled types are
 * registered through SetBoolCache and SetFloatCache. Each list must agree with its Modify method.
 * BuffType selects the KinEaterRage effect, and the effect id is kept in int slot 0.
 */
namespace SolvaVo.FreeBlades
{
  public class Buff_KinEaterRageState : BuffRunWithFx
  {
    public const int ID = 17;
    public const int FLOAT_CUT_DAMAGE_RESISTANCE_ID = 0;
    public const int FinisherFxIdIntParameter = 0;

    internal override int BoolParameterType()
    {
      // -1; the five bool types are registered in SetBoolCache.
      return -1;
    }

    /// <summary>
    /// This list must match ModifyBoolParameter.
    /// </summary>
    public override void SetBoolCache(BuffElementArray buffArray, BuffElement buff, int element) {
      buffArray.AddBoolParameterCache(BuffElement.PARAMETER_BOOL_IGNORE_ATTACK_STAGGER, element);
      buffArray.AddBoolParameterCache(BuffElement.PARAMETER_BOOL_IGNORE_ATTACK_PUSH, element);
      buffArray.AddBoolParameterCache(BuffElement.PARAMETER_BOOL_IGNORE_ATTACK_STOPFRAME, element);
      buffArray.AddBoolParameterCache(BuffElement.PARAMETER_BOOL_IGNORE_HIT_ANIMATION, element);
      buffArray.AddBoolParameterCache(BuffElement.PARAMETER_BOOL_IGNORE_INTERRUPT_ON_HIT, element);
    }

    public override bool ModifyBoolParameter(BuffElement buff, int parameterType, bool startValue)
    {
      if (parameterType == BuffElement.PARAMETER_BOOL_IGNORE_ATTACK_STAGGER)
        return true;
      if (parameterType == BuffElement.PARAMETER_BOOL_IGNORE_ATTACK_PUSH)
        return true;
      if (parameterType == BuffElement.PARAMETER_BOOL_IGNORE_ATTACK_STOPFRAME)
        return true;
      if (parameterType == BuffElement.PARAMETER_BOOL_IGNORE_HIT_ANIMATION)
        return true;
      if (parameterType == BuffElement.PARAMETER_BOOL_IGNORE_INTERRUPT_ON_HIT)
        return true;
      return startValue;
    }

    internal override int FloatParameterType()
    {
      // -1; the handled float types are listed in SetFloatCache.
      return -1;
    }

    /// <summary>
    /// Must match the three types handled by ModifyFloatParameter.
    /// </summary>
    public override void SetFloatCache(BuffElementArray buffArray, BuffElement buff, int element) {
      buffArray.AddFloatParameterCache(BuffElement.PARAMETER_FLOAT_KNOCKDOWN_RESISTANCE, element);
      buffArray.AddFloatParameterCache(BuffElement.PARAMETER_FLOAT_CUT_DAMAGE_RESISTANCE, element);
      buffArray.AddFloatParameterCache(BuffElement.PARAMETER_FLOAT_CUT_HEAVY_DAMAGE_RESISTANCE, element);
    }

    public override float ModifyFloatParameter(BuffElement buff, int parameterType, float startValue, IBuffTarget target,
      IBuffTarget owner)
    {
      if (parameterType == BuffElement.PARAMETER_FLOAT_KNOCKDOWN_RESISTANCE)
        return 0;
      // For example, a start of 1.0 with f[0] = 0.75 gives 0.75. A factor above 1 would raise the
      // resistance.
      if (parameterType == BuffElement.PARAMETER_FLOAT_CUT_DAMAGE_RESISTANCE || parameterType == BuffElement.PARAMETER_FLOAT_CUT_HEAVY_DAMAGE_RESISTANCE)
        return startValue * buff.f[FLOAT_CUT_DAMAGE_RESISTANCE_ID];
      return startValue;
    }

    public override int floatArrayLength => 1;

    public override int intArrayLength => 1;

    public override int FxIdIntParameter()
    {
      return FinisherFxIdIntParameter;
    }

    public override FXManager.BuffTypes BuffType()
    {
      return FXManager.BuffTypes.KinEaterRage;
    }
  }
}
