/*
 * Another player factory; it differs from the others only in its ID and the PlayerName value it
 * returns.
 */
namespace SolvaVo.FreeBlades {
    public class CT_GamePlayer2_Factory : CT_GamePlayer_Factory {
        public const int ID = 71;

        public override GamePlayer.PlayerName PlayerName()
        {
            return GamePlayer.PlayerName.Aiko;
        }
    }
}
