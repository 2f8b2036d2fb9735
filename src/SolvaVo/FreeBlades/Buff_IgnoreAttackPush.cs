/*
 * Returns true for bool parameter type 16 and passes other types through unchanged, for as long as
 * the buff is held. Its timer is float slot 0, which DoUpdate passes to DoUpdateTimer.
 */
namespace SolvaVo.FreeBlades
{
  public class Buff_IgnoreAttackPush : BuffRun
  {
    public const int ID = 9;
    public const int timerFloatParameter = 0;

    internal override int BoolParameterType()
    {
      // Must stay equal to the type tested in ModifyBoolParameter below.
      return 16;
    }

    public override bool ModifyBoolParameter(BuffElement buff, int parameterType, bool startValue)
    {
      if (parameterType == 16)
        return true;
      return startValue;
    }

    public override int floatArrayLength => 1;

    public override bool DoUpdate(float timer, float time, BuffElement buff, IBuffTarget target)
    {
      return DoUpdateTimer(timer, buff, 0);
    }
  }
}
