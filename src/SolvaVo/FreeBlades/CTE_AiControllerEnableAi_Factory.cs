/*
 * Defines a cutscene event that turns the AI of the timeline's GameObject on or off, and two
 * factories that fix the direction: one enables it and the other disables it. StartEvent resets
 * the timer and calls Init, which finds the AiController and applies the switch at once; the event
 * does no per-frame work. SkipEvent applies the switch only when the event had not started
 * running, because a running event has already applied it.
 */
using UnityEngine;
using static CutsceneTimeline;

namespace SolvaVo.FreeBlades {
    public class CTE_AiControllerEnableAi : CutsceneTimelineEvent {
        GameObject gameObject;
        bool enable;

        public CTE_AiControllerEnableAi(bool enable)
        {
            this.enable = enable;
        }

        public override void ResetEvent(GameObject ownerGameObject)
        {
            gameObject = null;
        }

        public override bool StartEvent(CutsceneTimeline cutsceneTimeline, Timeline timeline, float start, float length)
        {
            ResetTimer(start, length);
            // True from Init means the object or its AiController is missing, so the event ends at
            // once.
            if (Init(cutsceneTimeline, timeline)) {
                return true;
            }
            return length <= 0.0f;
        }

        public override string Info()
        {
            return "CTE_AiControllerEnableAi enable: " + enable.ToString();
        }

        /// <summary>
        /// Returns true on failure and false once EnableAi or DisableAi has been called.
        /// </summary>
        bool Init(CutsceneTimeline cutsceneTimeline, Timeline timeline)
        {
            gameObject = timeline.GetTimelineGameObject(cutsceneTimeline);
            if (gameObject == null) {
                return true;
            }

            AiController aiController = gameObject.GetComponent<AiController>();
            if (aiController == null) {
                return true;
            }

            if (enable) {
                aiController.EnableAi();
            }
            else {
                aiController.DisableAi();
            }

            return false;
        }

        public override bool SkipEvent(CutsceneTimeline cutsceneTimeline, Timeline timeline, bool IsRunning)
        {
            // skip init if events timer passed
            if (!IsRunning) {
                Init(cutsceneTimeline, timeline);
            }
            return true;
        }
    }
}

namespace SolvaVo.FreeBlades {
    public class CTE_AiControllerEnableAi_Factory : CutsceneTimelineEventFactory
    {
        public const int ID = 560;

        public override CutsceneTimelineEvent Create(CutsceneTimeline cutsceneTimeline, TimelineEvent timelineEvent)
        {
            // Ignores the timeline event's values; the enable flag depends only on which factory
            // builds the event.
            return new CTE_AiControllerEnableAi(true);
        }
    }
}

namespace SolvaVo.FreeBlades {
    public class CTE_AiControllerDisableAi_Factory : CutsceneTimelineEventFactory
    {
        public const int ID = 570;

        public override CutsceneTimelineEvent Create(CutsceneTimeline cutsceneTimeline, TimelineEvent timelineEvent)
        {
            return new CTE_AiControllerEnableAi(false);
        }
    }
}
