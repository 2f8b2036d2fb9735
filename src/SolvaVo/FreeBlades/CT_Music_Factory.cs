/*
 * A CutsceneTimelineFactory subclass declaring an ID and overriding nothing.
 */
using static CutsceneTimeline;

namespace SolvaVo.FreeBlades {
    public class CT_Music_Factory : CutsceneTimelineFactory {
        public const int ID = 1002;
    }
}
