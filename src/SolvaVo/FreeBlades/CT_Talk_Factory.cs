/*
 * A CutsceneTimelineFactory subclass that contributes an ID and nothing else.
 */
using static CutsceneTimeline;

namespace SolvaVo.FreeBlades {
    public class CT_Talk_Factory : CutsceneTimelineFactory {
        public const int ID = 210;
    }
}
