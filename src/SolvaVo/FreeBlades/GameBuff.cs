namespace SolvaVo.FreeBlades
{
    /// <summary>
    /// Buff kinds that PlayMaker actions add or remove by name.
    /// </summary>
    public enum GameBuff
    {
        Provocation = Buff_Provocation.ID,
    }
}
