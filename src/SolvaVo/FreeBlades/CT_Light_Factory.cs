/*
 * Just an ID constant on a CutsceneTimelineFactory subclass; no members are overridden.
 */
using static CutsceneTimeline;

namespace SolvaVo.FreeBlades {
    public class CT_Light_Factory : CutsceneTimelineFactory {
        public const int ID = 240;
    }
}
