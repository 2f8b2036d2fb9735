/*
 * Declares an ID constant and inherits all factory behavior.
 */
using static CutsceneTimeline;

namespace SolvaVo.FreeBlades {
    public class CT_PuzzleItem_Factory : CutsceneTimelineFactory {
        public const int ID = 120;
    }
}
