namespace SolvaVo.FreeBlades
{
  public class Buff_KinEaterBlindedState : BuffRunWithFx
  {
    public const int ID = 16;
    public const int FLOAT_CUT_DAMAGE_RESISTANCE_ID = 0;
    public const int FinisherFxIdIntParameter = 0;

    /// <summary>
    /// Returning -1 means this buff touches several bool parameters, so it registers them through
    /// SetBoolCache instead.
    /// </summary>
    internal override int BoolParameterType()
    {
      return -1;
    }

    /// <summary>
    /// Every type registered here must also be handled in ModifyBoolParameter, and the reverse, or
    /// the two will disagree. The buff's own ID (16) is also passed as a bool parameter type.
    /// </summary>
    public override void SetBoolCache(BuffElementArray buffArray, BuffElement buff, int element) {
      buffArray.AddBoolParameterCache(15, element);
      buffArray.AddBoolParameterCache(ID, element);
      buffArray.AddBoolParameterCache(17, element);
      buffArray.AddBoolParameterCache(52, element);
      buffArray.AddBoolParameterCache(53, element);
    }

    public override bool ModifyBoolParameter(BuffElement buff, int parameterType, bool startValue)
    {
      if (parameterType == 15)
        return true;
      if (parameterType == ID)
        return true;
      if (parameterType == 17)
        return true;
      if (parameterType == 52)
        return true;
      if (parameterType == 53)
        return true;
      return startValue;
    }

    internal override int FloatParameterType()
    {
      return -1;
    }

    /// <summary>
    /// Registers the three float types that ModifyFloatParameter changes.
    /// </summary>
    public override void SetFloatCache(BuffElementArray buffArray, BuffElement buff, int element) {
      buffArray.AddFloatParameterCache(21, element);
      buffArray.AddFloatParameterCache(19, element);
      buffArray.AddFloatParameterCache(83, element);
    }

    public override float ModifyFloatParameter(BuffElement buff, int parameterType, float startValue, IBuffTarget target,
      IBuffTarget owner)
    {
      // Parameter 21 is zeroed whatever its incoming value.
      if (parameterType == 21)
        return 0;
      // Types 19 and 83 are scaled by f[0]. For example, 40 with f[0] = 0.25 gives 10, and f[0] =
      // 0 gives 0.
      if (parameterType == 19 || parameterType == 83)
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
      return FXManager.BuffTypes.KinEaterBlinded;
    }
  }
}
