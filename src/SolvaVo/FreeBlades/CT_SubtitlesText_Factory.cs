/*
 * Only an ID constant; the factory behavior comes from CutsceneTimelineFactory.
 */
using static CutsceneTimeline;

namespace SolvaVo.FreeBlades {
    public class CT_SubtitlesText_Factory : CutsceneTimelineFactory {
        public const int ID = 30;
    }
}
