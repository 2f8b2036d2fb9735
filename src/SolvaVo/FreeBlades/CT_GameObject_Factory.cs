/*
 * Adds an ID constant to CutsceneTimelineFactory; nothing is overridden.
 */
using static CutsceneTimeline;

namespace SolvaVo.FreeBlades {
    public class CT_GameObject_Factory : CutsceneTimelineFactory {
        public const int ID = 60;
    }
}
