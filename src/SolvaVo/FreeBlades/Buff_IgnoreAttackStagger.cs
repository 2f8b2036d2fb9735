/*
 * Forces bool parameter type 15 to true while held; every other type keeps its start value. Float
 * slot 0 holds the timer that DoUpdate hands to DoUpdateTimer.
 */
namespace SolvaVo.FreeBlades
{
  public class Buff_IgnoreAttackStagger : BuffRun
  {
    public const int ID = 8;
    public const int timerFloatParameter = 0;

    internal override int BoolParameterType()
    {
      // Keep this number in step with the check in ModifyBoolParameter.
      return 15;
    }

    public override bool ModifyBoolParameter(BuffElement buff, int parameterType, bool startValue)
    {
      if (parameterType == 15)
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
