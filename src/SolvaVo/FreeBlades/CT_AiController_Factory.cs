/*
 * A CutsceneTimelineFactory subclass that adds only an ID constant and inherits everything else.
 */
using static CutsceneTimeline;

namespace SolvaVo.FreeBlades {
    public class CT_AiController_Factory : CutsceneTimelineFactory {
        public const int ID = 90;
    }
}
