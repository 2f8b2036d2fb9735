/*
 * Forces boolean parameter type 87 to true while the buff is held. The buff's lifetime is kept in
 * float slot 0, which SetParameters copies from a chosen slot of a giver element.
 */
namespace SolvaVo.FreeBlades
{
  public class Buff_DisableKnockdownResistance : BuffRun
  {
    public const int ID = 131;
    public const int timerFloatParameter = 0;

    internal override int BoolParameterType()
    {
      return 87;
    }

    public override bool ModifyBoolParameter(BuffElement buff, int parameterType, bool startValue)
    {
      // Must test the same type number that BoolParameterType returns. Any other type passes
      // through unchanged.
      if (parameterType == 87)
        return true;
      return startValue;
    }

    public static void SetParameters(BuffElement receiver, BuffElement giver, int giverTimerFloatParameter)
    {
      // Only slot 0 is written. giverTimerFloatParameter must index a slot that exists in the
      // giver's float array.
      receiver.f[0] = giver.f[giverTimerFloatParameter];
    }

    public override int floatArrayLength => 1;

    public override bool DoUpdate(float timer, float time, BuffElement buff, IBuffTarget target)
    {
      return DoUpdateTimer(timer, buff, 0);
    }
  }
}
