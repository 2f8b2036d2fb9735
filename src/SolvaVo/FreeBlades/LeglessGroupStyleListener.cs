/*
 * Cut listener that watches for the LegsCut skin cut type.
 */
using static SolvaVo.FreeBlades.GameCharacter;

namespace SolvaVo.FreeBlades
{
    public class LeglessGroupStyleListener : CutGroupStyleListener
    {
        protected override SkinCutType cutType => SkinCutType.LegsCut;
    }
}
