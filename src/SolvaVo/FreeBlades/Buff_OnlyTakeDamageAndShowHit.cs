/*
 * Makes a character only take damage and knockdown while the buff is held. Six ignore-type bools,
 * including FSM stagger, read true, and knockdown resistance reads 0. The bools are registered per
 * element through SetBoolCache, because BoolParameterType returns -1. The float side uses the
 * single type 21. Callers set the duration with SetDuration; that value goes into float slot 0,
 * which DoUpdate passes to DoUpdateTimer.
 */
namespace SolvaVo.FreeBlades
{
  public class Buff_OnlyTakeDamageAndShowHit : BuffRun
  {
    public const int ID = 132;
    public const int timerFloatParameter = 0;

    internal override int BoolParameterType()
    {
      return -1;
    }

    /// <summary>
    /// These six types must be the same six that ModifyBoolParameter returns true for.
    /// </summary>
    public override void SetBoolCache(BuffElementArray buffArray, BuffElement buff, int element) {
      buffArray.AddBoolParameterCache(BuffElement.PARAMETER_BOOL_IGNORE_ATTACK_STAGGER, element);
      buffArray.AddBoolParameterCache(BuffElement.PARAMETER_BOOL_IGNORE_ATTACK_PUSH, element);
      buffArray.AddBoolParameterCache(BuffElement.PARAMETER_BOOL_IGNORE_ATTACK_STOPFRAME, element);
      buffArray.AddBoolParameterCache(BuffElement.PARAMETER_BOOL_IGNORE_HIT_ANIMATION, element);
      buffArray.AddBoolParameterCache(BuffElement.PARAMETER_BOOL_IGNORE_INTERRUPT_ON_HIT, element);
      buffArray.AddBoolParameterCache(BuffElement.PARAMETER_BOOL_IGNORE_FSM_STAGGER, element);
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
      if (parameterType == BuffElement.PARAMETER_BOOL_IGNORE_FSM_STAGGER)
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
      // Replaces any knockdown resistance with 0.
      if (parameterType == BuffElement.PARAMETER_FLOAT_KNOCKDOWN_RESISTANCE)
        return 0;
      return startValue;
    }

    /// <summary>
    /// Writes the duration into f[0], the same slot that DoUpdate later hands to DoUpdateTimer.
    /// </summary>
    public static void SetDuration(BuffElement receiver, float duration)
    {
      receiver.f[0] = duration;
    }

    public override int floatArrayLength => 1;

    public override bool DoUpdate(float timer, float time, BuffElement buff, IBuffTarget target)
    {
      return DoUpdateTimer(timer, buff, 0);
    }
  }
}
