/*
 * A CutsceneTimelineFactory subclass whose sole member is an ID constant.
 */
using static CutsceneTimeline;

namespace SolvaVo.FreeBlades {
    public class CT_ParticleSystem_Factory : CutsceneTimelineFactory {
        public const int ID = 180;
    }
}
