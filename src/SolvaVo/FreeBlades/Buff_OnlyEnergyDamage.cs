/*
 * Registers the cut, heavy cut and energy damage bonus types. Both cut bonuses are replaced with
 * 0, while the energy bonus is returned unchanged, so only the energy bonus keeps its value. This
 * buff has no floats and no timer.
 */
namespace SolvaVo.FreeBlades
{
  public class Buff_OnlyEnergyDamage : BuffRun
  {
    public const int ID = 25;

    internal override int FloatParameterType()
    {
      // -1; the handled types are registered in SetFloatCache.
      return -1;
    }

    public override void SetFloatCache(BuffElementArray buffArray, BuffElement buff, int element)
    {
      buffArray.AddFloatParameterCache(BuffElement.PARAMETER_FLOAT_CUT_DAMAGE_BONUS, element);
      buffArray.AddFloatParameterCache(BuffElement.PARAMETER_FLOAT_CUT_HEAVY_DAMAGE_BONUS, element);
      buffArray.AddFloatParameterCache(BuffElement.PARAMETER_FLOAT_ENERGY_DAMAGE_BONUS, element);
    }

    public override float ModifyFloatParameter(BuffElement buff, int parameterType, float startValue, IBuffTarget target, IBuffTarget owner)
    {
      if (parameterType == BuffElement.PARAMETER_FLOAT_CUT_DAMAGE_BONUS || parameterType == BuffElement.PARAMETER_FLOAT_CUT_HEAVY_DAMAGE_BONUS)
        return 0;
      return startValue;
    }
  }
}
