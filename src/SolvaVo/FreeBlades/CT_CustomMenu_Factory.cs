/*
 * Only an ID constant on top of CutsceneTimelineFactory; behavior is all inherited.
 */
using static CutsceneTimeline;

namespace SolvaVo.FreeBlades {
    public class CT_CustomMenu_Factory : CutsceneTimelineFactory {
        public const int ID = 130;
    }
}
