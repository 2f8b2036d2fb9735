namespace SolvaVo.FreeBlades
{
    /// <summary>
    /// Screen aspect ratios that the cameras and the letterbox fit to; Letterbox.AspectRatio gives
    /// the value of each.
    /// </summary>
    public enum CameraAspectRatio
    {
        Ratio_5_4,
        Ratio_4_3,
        Ratio_3_2,
        Ratio_16_10,
        Ratio_16_9,
        Ratio_17_9,
        Ratio_18_9,
        Ratio_21_9,
        Ratio_32_9
    }
}
