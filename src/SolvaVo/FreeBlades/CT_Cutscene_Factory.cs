/*
 * A CutsceneTimelineFactory subclass carrying just an ID constant and no overrides.
 */
using static CutsceneTimeline;

namespace SolvaVo.FreeBlades {
    public class CT_Cutscene_Factory : CutsceneTimelineFactory {
        public const int ID = 110;
    }
}
