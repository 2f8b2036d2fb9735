/*
 * Declares an ID constant on a CutsceneTimelineFactory subclass and nothing more.
 */
using static CutsceneTimeline;

namespace SolvaVo.FreeBlades {
    public class CT_FX_Factory : CutsceneTimelineFactory {
        public const int ID = 1000;
    }
}
