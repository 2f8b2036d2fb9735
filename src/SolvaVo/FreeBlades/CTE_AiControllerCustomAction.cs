/*
 * Defines a cutscene event that makes the timeline's character perform a custom action aimed at
 * its AI controller's current target, and two factories that build it. The timeline calls
 * StartEvent, which stores start and length and runs Init once. Init finds the GameObject,
 * GameCharacter, AiController and target, then fires the action. SkipEvent fires the same action
 * when the event is skipped before it started running, so the action still happens.
 */
using UnityEngine;
using static CutsceneTimeline;

namespace SolvaVo.FreeBlades {
    public class CTE_AiControllerCustomAction : CutsceneTimelineEvent {
        GameObject gameObject;
        int ActionId;

        GameCharacter gameCharacter;
        AiController aiController;

        public CTE_AiControllerCustomAction(int ActionId)
        {
            this.ActionId = ActionId;
        }

        public override void ResetEvent(GameObject ownerGameObject)
        {
            gameObject = null;
            gameCharacter = null;
            aiController = null;
        }

        public override bool StartEvent(CutsceneTimeline cutsceneTimeline, Timeline timeline, float start, float length)
        {
            ResetTimer(start, length);
            // Init returns true when something is missing; the event then reports itself finished
            // at once instead of running with null references.
            if (Init(cutsceneTimeline, timeline)) {
                return true;
            }
            // A zero or negative length ends the event right away; otherwise the base RunEvent
            // keeps it alive until the timer reaches length.
            return length <= 0.0f;
        }

        public override string Info()
        {
            return "CTE_AiControllerCustomAction ActionId: " + ActionId;
        }

        /// <summary>
        /// Returns true on failure. It finds the components in order and stops at the first missing
        /// one, so CustomAction fires only when all four are found.
        /// </summary>
        bool Init(CutsceneTimeline cutsceneTimeline, Timeline timeline)
        {
            gameObject = timeline.GetTimelineGameObject(cutsceneTimeline);
            if (gameObject == null) {
                return true;
            }

            gameCharacter = gameObject.GetComponent<GameCharacter>();
            if (gameCharacter == null) {
                return true;
            }
            aiController = gameObject.GetComponent<AiController>();
            if (aiController == null) {
                return true;
            }

            ITargetable aiTarget = aiController.GetTarget();
            if (aiTarget == null) {
                return true;
            }
            gameCharacter.CustomAction(aiTarget.gameObject, ActionId);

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

    public class CTE_AiControllerCustomAction_Factory : CutsceneTimelineEventFactory
    {
        public const int ID = 640;

        public override CutsceneTimelineEvent Create(CutsceneTimeline cutsceneTimeline, TimelineEvent timelineEvent)
        {
            // intValues[0] carries the action id; the array must have at least one entry.
            return new CTE_AiControllerCustomAction(timelineEvent.intValues[0]);
        }
    }
}

namespace SolvaVo.FreeBlades {
    public class CTE_KinEaterEatEnemy_Factory : CutsceneTimelineEventFactory
    {
        public const int ID = 650;

        public override CutsceneTimelineEvent Create(CutsceneTimeline cutsceneTimeline, TimelineEvent timelineEvent)
        {
            // Uses action id 0 and ignores the timeline event's values.
            return new CTE_AiControllerCustomAction(0);
        }
    }
}
