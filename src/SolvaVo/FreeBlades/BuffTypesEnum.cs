namespace SolvaVo.FreeBlades
{
    /// <summary>
    /// Apply ids of buffs run by a pickup: COLLECT fires when a character collects it.
    /// </summary>
    public static class BuffTypesEnum
    {
        public const int COLLECT = BuffElement.PARAMETER_BOOL_GET_COLLECTABLE_ACTION;
    }
}
