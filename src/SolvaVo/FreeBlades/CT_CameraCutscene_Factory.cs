/*
 * Adds only an ID constant to CutsceneTimelineFactory and overrides nothing.
 */
using static CutsceneTimeline;

namespace SolvaVo.FreeBlades {
    public class CT_CameraCutscene_Factory : CutsceneTimelineFactory {
        public const int ID = 20;
    }
}
