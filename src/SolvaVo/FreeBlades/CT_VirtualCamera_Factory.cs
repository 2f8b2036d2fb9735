/*
 * A CutsceneTimelineFactory subclass containing only its ID constant.
 */
using static CutsceneTimeline;

namespace SolvaVo.FreeBlades {
    public class CT_VirtualCamera_Factory : CutsceneTimelineFactory {
        public const int ID = 50;
    }
}
