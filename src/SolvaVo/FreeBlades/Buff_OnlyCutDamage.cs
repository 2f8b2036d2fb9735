namespace SolvaVo.FreeBlades
{
  public class Buff_OnlyCutDamage : BuffRun
  {
    public const int ID = 24;

    internal override int FloatParameterType()
    {
      return -1;
    }

    /// <summary>
    /// Type 18 is registered but left unchanged below. Only 26 is zeroed.
    /// </summary>
    public override void SetFloatCache(BuffElementArray buffArray, BuffElement buff, int element)
    {
      buffArray.AddFloatParameterCache(18, element);
      buffArray.AddFloatParameterCache(26, element);
    }

    public override float ModifyFloatParameter(BuffElement buff, int parameterType, float startValue, IBuffTarget target, IBuffTarget owner)
    {
      if (parameterType == 18)
        return startValue;
      if (parameterType == 26)
        return 0;
      return startValue;
    }
  }
}
