/*
 * Adds an ID constant to CutsceneTimelineFactory without overriding any member.
 */
using static CutsceneTimeline;

namespace SolvaVo.FreeBlades {
    public class CT_UI_Factory : CutsceneTimelineFactory {
        public const int ID = 140;
    }
}
