/*
 * Only an ID constant; all factory behavior comes from CutsceneTimelineFactory.
 */
using static CutsceneTimeline;

namespace SolvaVo.FreeBlades {
    public class CT_GameCharacter_Factory : CutsceneTimelineFactory {
        public const int ID = 80;
    }
}
