/*
 * Multiplies float parameter type 108 by the factor in f[0] while the buff is held. Float slot 1
 * is the timer used by DoUpdateTimer. For example, a start of 100 with f[0] = 2 reads as 200.
 */
namespace SolvaVo.FreeBlades
{
  public class Buff_ScorePerHealthMultiplier : BuffRun
  {
    public const int ID = 176;
    public const int parameterFloatParameter = 0;
    public const int timerFloatParameter = 1;

    internal override int FloatParameterType()
    {
      // Keep in step with the type checked in ModifyFloatParameter.
      return 108;
    }

    public override float ModifyFloatParameter(BuffElement buff, int parameterType, float startValue, IBuffTarget target,
      IBuffTarget owner)
    {
      if (parameterType == 108)
        return startValue * buff.f[0];
      return startValue;
    }

    public override int floatArrayLength => 2;

    public override bool DoUpdate(float timer, float time, BuffElement buff, IBuffTarget target)
    {
      return DoUpdateTimer(timer, buff, 1);
    }
  }
}
