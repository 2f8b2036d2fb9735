/*
 * A CutsceneTimelineFactory subclass with an ID and all behavior inherited.
 */
using static CutsceneTimeline;

namespace SolvaVo.FreeBlades {
    public class CT_Logic_Factory : CutsceneTimelineFactory {
        public const int ID = 100;
    }
}
