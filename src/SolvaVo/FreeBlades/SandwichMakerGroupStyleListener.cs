/*
 * Cut listener that watches for the CutInHalf skin cut type.
 */
using static SolvaVo.FreeBlades.GameCharacter;

namespace SolvaVo.FreeBlades
{
    public class SandwichMakerGroupStyleListener : CutGroupStyleListener
    {
        protected override SkinCutType cutType => SkinCutType.CutInHalf;
    }
}
