/*
 * A player factory, set apart from its siblings only by its ID and returned PlayerName.
 */
namespace SolvaVo.FreeBlades {
    public class CT_GamePlayer4_Factory : CT_GamePlayer_Factory {
        public const int ID = 73;

        public override GamePlayer.PlayerName PlayerName()
        {
            return GamePlayer.PlayerName.Wilhelm;
        }
    }
}
