namespace BrataDor.Utils
{
    /// <summary>
    /// MassUtils.FastApproximately as an extension, for x.FastApproximately(0) in the pad module.
    /// </summary>
    public static class FloatExtensions
    {
        public static bool FastApproximately(this float a, float b)
        {
            return MassUtils.FastApproximately(a, b);
        }
    }
}
