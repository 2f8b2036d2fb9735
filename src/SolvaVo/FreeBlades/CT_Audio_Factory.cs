/*
 * A CutsceneTimelineFactory subclass with only an ID constant; all behavior is inherited.
 */
using static CutsceneTimeline;

namespace SolvaVo.FreeBlades {
    public class CT_Audio_Factory : CutsceneTimelineFactory {
        public const int ID = 150;
    }
}
