/*
 * A CutsceneTimelineFactory subclass that declares an ID and nothing else.
 */
using static CutsceneTimeline;

namespace SolvaVo.FreeBlades {
    public class CT_ClipAnimator_Factory : CutsceneTimelineFactory {
        public const int ID = 170;
    }
}
