namespace SolvaVo.FreeBlades
{
    public partial class GameCharacter
    {
        /// <summary>
        /// The stance and hit flags that the next combo attack is chosen by; refreshed whenever an
        /// attack starts.
        /// </summary>
        private readonly ComboConfig.ComboType PlayerComboState = new ComboConfig.ComboType();
    }
}
