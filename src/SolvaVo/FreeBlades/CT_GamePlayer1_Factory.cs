/*
 * Provides a timeline factory base that binds a timeline to a player object chosen by PlayerName,
 * ignoring the GameObject passed in. The first concrete player factory comes with it; each
 * subclass supplies only an ID and a PlayerName value.
 */
using UnityEngine;
using static CutsceneTimeline;

namespace SolvaVo.FreeBlades {
    public abstract class CT_GamePlayer_Factory : CutsceneTimelineFactory {
        public abstract GamePlayer.PlayerName PlayerName();

        public override void SetTimelineGameObject(Timeline timeline, GameObject timelineGameObject)
        {
            // The timelineGameObject argument is discarded; the player found by name replaces it.
            timeline.timelineGameObject = CutsceneTimeline.GetPlayerByName(PlayerName());
        }
    }

    public class CT_GamePlayer1_Factory : CT_GamePlayer_Factory {
        public const int ID = 70;

        public override GamePlayer.PlayerName PlayerName()
        {
            return GamePlayer.PlayerName.Tetsuo;
        }
    }
}
