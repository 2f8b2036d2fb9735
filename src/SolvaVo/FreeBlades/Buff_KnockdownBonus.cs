/*
 * Multiplies float parameter type 20 by the factor in f[0] while the buff is held. Float slot 1 is
 * the timer that DoUpdate hands to DoUpdateTimer. For example, a start of 10 with a factor of 1.5
 * reads as 15.
 */
namespace SolvaVo.FreeBlades
{
  public class Buff_KnockdownBonus : BuffRun
  {
    public const int ID = 11;
    public const int parameterFloatParameter = 0;
    public const int timerFloatParameter = 1;

    internal override int FloatParameterType()
    {
      // Must match the type tested in ModifyFloatParameter.
      return 20;
    }

    public override float ModifyFloatParameter(BuffElement buff, int parameterType, float startValue, IBuffTarget target,
      IBuffTarget owner)
    {
      if (parameterType == 20)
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
