/*
 * Adds the amount in f[0] to float parameter type 22 while held. For example, a start of 1 plus 3
 * reads as 4. The buff has no timer slot.
 */
namespace SolvaVo.FreeBlades
{
  public class Buff_RageSource : BuffRun
  {
    public const int ID = 13;
    public const int parameterFloatParameter = 0;

    internal override int FloatParameterType()
    {
      // Must equal the type tested in ModifyFloatParameter.
      return 22;
    }

    public override float ModifyFloatParameter(BuffElement buff, int parameterType, float startValue, IBuffTarget target,
      IBuffTarget owner)
    {
      if (parameterType == 22)
        return startValue + buff.f[0];
      return startValue;
    }

    public override int floatArrayLength => 1;
  }
}
