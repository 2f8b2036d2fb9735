/*
 * Sets the repeat requirement of the inherited heavy combo listener to 2.
 */
namespace SolvaVo.FreeBlades
{
    public class DoubleHeavyComboGroupStyleListener : HeavyComboGroupStyleListener
    {
        protected override int repeatRequirement { get { return 2; } }
    }
}
