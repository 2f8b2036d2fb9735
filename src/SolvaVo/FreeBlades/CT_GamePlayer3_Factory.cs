/*
 * A player factory that binds the timeline to the player picked by its own PlayerName value.
 */
namespace SolvaVo.FreeBlades {
    public class CT_GamePlayer3_Factory : CT_GamePlayer_Factory {
        public const int ID = 72;

        public override GamePlayer.PlayerName PlayerName()
        {
            return GamePlayer.PlayerName.Bichiko;
        }
    }
}
