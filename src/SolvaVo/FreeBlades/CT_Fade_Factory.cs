/*
 * A CutsceneTimelineFactory subclass that adds an ID and inherits the rest.
 */
using static CutsceneTimeline;

namespace SolvaVo.FreeBlades {
    public class CT_Fade_Factory : CutsceneTimelineFactory {
        public const int ID = 10;
    }
}
