/*
 * Registers the cut and energy damage bonus types. The energy bonus is replaced with 0, while the
 * cut bonus comes back unchanged, so only the cut bonus keeps its value. This buff has no float
 * array and no timer of its own.
 */
namespace SolvaVo.FreeBlades
{
  public class Buff_OnlyCutDamage : BuffRun
  {
    public const int ID = 24;

    internal override int FloatParameterType()
    {
      // -1; the two types are listed in SetFloatCache instead.
      return -1;
    }

    public override void SetFloatCache(BuffElementArray buffArray, BuffElement buff, int element)
    {
      buffArray.AddFloatParameterCache(BuffElement.PARAMETER_FLOAT_CUT_DAMAGE_BONUS, element);
      buffArray.AddFloatParameterCache(BuffElement.PARAMETER_FLOAT_ENERGY_DAMAGE_BONUS, element);
    }

    public override float ModifyFloatParameter(BuffElement buff, int parameterType, float startValue, IBuffTarget target, IBuffTarget owner)
    {
      if (parameterType == BuffElement.PARAMETER_FLOAT_CUT_DAMAGE_BONUS)
        return startValue;
      if (parameterType == BuffElement.PARAMETER_FLOAT_ENERGY_DAMAGE_BONUS)
        return 0;
      return startValue;
    }
  }
}
