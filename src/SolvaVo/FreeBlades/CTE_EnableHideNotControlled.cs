/*
 * Switches GameInputManager's hide-not-controlled setting on or off at event start. The enable
 * factory (ID 2590) and the disable factory (ID 2600) build the same class with true and false.
 * Init always returns false, so StartEvent returns true only for a length of zero or less, and
 * SkipEvent applies the setting only when the event had not yet run.
 */
using UnityEngine;

namespace SolvaVo.FreeBlades
{
    public class CTE_EnableHideNotControlled : CutsceneTimelineEvent
    {
        bool enable;

        public CTE_EnableHideNotControlled(bool enable)
        {
            this.enable = enable;
        }

        public override bool StartEvent(CutsceneTimeline cutsceneTimeline, CutsceneTimeline.Timeline timeline, float start, float length)
        {
            ResetTimer(start, length);

            if (Init(cutsceneTimeline, timeline)) return true;

            if (length <= 0) return true;

            return false;
        }

        public override string Info()
        {
            return "CTE_EnableHideNotControlled enable: " + enable.ToString();
        }

        bool Init(CutsceneTimeline cutsceneTimeline, CutsceneTimeline.Timeline timeline)
        {
            // The flag is passed straight through, so this one call both sets and clears the
            // setting.
            GameInputManager.EnableHideNotControlled(enable);

            return false;
        }

        public override bool SkipEvent(CutsceneTimeline cutsceneTimeline, CutsceneTimeline.Timeline timeline, bool IsRunning)
        {
            if (!IsRunning) Init(cutsceneTimeline, timeline);

            return true;
        }
    }

    public class CTE_EnableHideNotControlled_Factory : CutsceneTimeline.CutsceneTimelineEventFactory
    {
        public const int ID = 2590;

        public override CutsceneTimelineEvent Create(CutsceneTimeline cutsceneTimeline, CutsceneTimeline.TimelineEvent timelineEvent)
        {
            return new CTE_EnableHideNotControlled(true);
        }
    }

    public class CTE_DisableHideNotControlled_Factory : CutsceneTimeline.CutsceneTimelineEventFactory
    {
        public const int ID = 2600;

        public override CutsceneTimelineEvent Create(CutsceneTimeline cutsceneTimeline, CutsceneTimeline.TimelineEvent timelineEvent)
        {
            return new CTE_EnableHideNotControlled(false);
        }
    }
}
