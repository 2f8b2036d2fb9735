namespace SolvaVo.FreeBlades
{
  public class Buff_OnlyEnergyDamage : BuffRun
  {
    public const int ID = 25;

    internal override int FloatParameterType()
    {
      return -1;
    }

    /// <summary>
    /// Type 26 is registered but left unchanged below. Only 18 and 82 are zeroed.
    /// </summary>
    public override void SetFloatCache(BuffElementArray buffArray, BuffElement buff, int element)
    {
      buffArray.AddFloatParameterCache(18, element);
      buffArray.AddFloatParameterCache(82, element);
      buffArray.AddFloatParameterCache(26, element);
    }

    public override float ModifyFloatParameter(BuffElement buff, int parameterType, float startValue, IBuffTarget target, IBuffTarget owner)
    {
      if (parameterType == 18 || parameterType == 82)
        return 0;
      return startValue;
    }
  }
}
