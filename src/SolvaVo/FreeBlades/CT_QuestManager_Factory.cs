/*
 * A CutsceneTimelineFactory subclass adding just an ID constant.
 */
using UnityEngine;
using static CutsceneTimeline;

namespace SolvaVo.FreeBlades {
    public class CT_QuestManager_Factory : CutsceneTimelineFactory {
        public const int ID = 160;
    }
}
