namespace SolvaVo.FreeBlades
{
    /// <summary>
    /// The kind of cut SkinCut reports through its cut action.
    /// </summary>
    public enum SkinCutType
    {
        CutInHalf,
        HeadCut,
        LegsCut,
    }
}
