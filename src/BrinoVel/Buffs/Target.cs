using SolvaVo.FreeBlades;

namespace BrinoVel.Buffs
{
    /// <summary>
    /// Parameter ids that buffs set on their target.
    /// </summary>
    public static class Target
    {
        public static class BoolParameter
        {
            public const int FreezeRotation = BuffElement.PARAMETER_BOOL_IS_ROTATION_OVERRIDE;
        }
    }
}
