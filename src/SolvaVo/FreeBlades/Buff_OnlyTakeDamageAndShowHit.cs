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
    /// Forces all six bool types true. The comparisons in ModifyBoolParameter must list the same
    /// set.
    /// </summary>
    public override void SetBoolCache(BuffElementArray buffArray, BuffElement buff, int element) {
      buffArray.AddBoolParameterCache(15, element);
      buffArray.AddBoolParameterCache(16, element);
      buffArray.AddBoolParameterCache(17, element);
      buffArray.AddBoolParameterCache(52, element);
      buffArray.AddBoolParameterCache(53, element);
      buffArray.AddBoolParameterCache(63, element);
    }

    public override bool ModifyBoolParameter(BuffElement buff, int parameterType, bool startValue)
    {
      if (parameterType == 15)
        return true;
      if (parameterType == 16)
        return true;
      if (parameterType == 17)
        return true;
      if (parameterType == 52)
        return true;
      if (parameterType == 53)
        return true;
      if (parameterType == 63)
        return true;
      return startValue;
    }

    /// <summary>
    /// A single float type, 21, which is always zeroed while the buff lasts.
    /// </summary>
    internal override int FloatParameterType()
    {
      return 21;
    }

    public override float ModifyFloatParameter(BuffElement buff, int parameterType, float startValue, IBuffTarget target,
      IBuffTarget owner)
    {
      if (parameterType == 21)
        return 0;
      return startValue;
    }

    /// <summary>
    /// Writes the duration straight into the timer slot f[0], which DoUpdate counts against.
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
