/*
 * Adds the amount in f[0] to float parameter type 23 while held. For example, a start of 2 plus
 * 0.5 reads as 2.5. The buff has no DoUpdate of its own.
 */
namespace SolvaVo.FreeBlades
{
  public class Buff_PoisonSource : BuffRun
  {
    public const int ID = 14;
    public const int parameterFloatParameter = 0;

    internal override int FloatParameterType()
    {
      // Must match the type tested in ModifyFloatParameter.
      return 23;
    }

    public override float ModifyFloatParameter(BuffElement buff, int parameterType, float startValue, IBuffTarget target,
      IBuffTarget owner)
    {
      if (parameterType == 23)
        return startValue + buff.f[0];
      return startValue;
    }

    public override int floatArrayLength => 1;
  }
}
