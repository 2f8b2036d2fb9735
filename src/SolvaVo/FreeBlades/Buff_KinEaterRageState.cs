namespace SolvaVo.FreeBlades
{
  public class Buff_KinEaterRageState : BuffRunWithFx
  {
    public const int ID = 17;
    public const int FLOAT_CUT_DAMAGE_RESISTANCE_ID = 0;
    public const int FinisherFxIdIntParameter = 0;

    internal override int BoolParameterType()
    {
      return -1;
    }

    /// <summary>
    /// The buff's own ID (17) is also registered as a bool parameter type. This list must match
    /// ModifyBoolParameter.
    /// </summary>
    public override void SetBoolCache(BuffElementArray buffArray, BuffElement buff, int element) {
      buffArray.AddBoolParameterCache(15, element);
      buffArray.AddBoolParameterCache(16, element);
      buffArray.AddBoolParameterCache(ID, element);
      buffArray.AddBoolParameterCache(52, element);
      buffArray.AddBoolParameterCache(53, element);
    }

    public override bool ModifyBoolParameter(BuffElement buff, int parameterType, bool startValue)
    {
      if (parameterType == 15)
        return true;
      if (parameterType == 16)
        return true;
      if (parameterType == ID)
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
      // Types 19 and 83 are multiplied by f[0]. For example, 40 with f[0] = 2 gives 80.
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
      return FXManager.BuffTypes.KinEaterRage;
    }
  }
}
