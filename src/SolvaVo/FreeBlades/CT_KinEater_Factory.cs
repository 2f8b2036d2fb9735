/*
 * A CutsceneTimelineFactory subclass that holds only an ID constant.
 */
using static CutsceneTimeline;

namespace SolvaVo.FreeBlades {
    public class CT_KinEater_Factory : CutsceneTimelineFactory {
        public const int ID = 200;
    }
}
