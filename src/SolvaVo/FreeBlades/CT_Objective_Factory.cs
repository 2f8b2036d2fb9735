/*
 * Only an ID constant on top of CutsceneTimelineFactory, with inherited behavior.
 */
using static CutsceneTimeline;

namespace SolvaVo.FreeBlades {
    public class CT_Objective_Factory : CutsceneTimelineFactory {
        public const int ID = 220;
    }
}
