/*
 * Adds only an ID constant to CutsceneTimelineFactory; everything else is inherited.
 */
using static CutsceneTimeline;

namespace SolvaVo.FreeBlades {
    public class CT_Multiplayer : CutsceneTimelineFactory {
        public const int ID = 250;
    }
}
