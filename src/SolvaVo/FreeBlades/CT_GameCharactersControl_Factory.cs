/*
 * A CutsceneTimelineFactory subclass with an ID constant and no overridden members.
 */
using static CutsceneTimeline;

namespace SolvaVo.FreeBlades {
    public class CT_GameCharactersControl_Factory : CutsceneTimelineFactory {
        public const int ID = 40;
    }
}
