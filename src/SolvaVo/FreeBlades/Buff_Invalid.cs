/*
 * Holds only ID 0 and overrides nothing, so all its behaviour comes from BuffRun.
 */
namespace SolvaVo.FreeBlades
{
  public class Buff_Invalid : BuffRun
  {
    public const int ID = 0;
  }
}
