/*
 * Defines a cutscene event that knocks down the character that the timeline object's AI is
 * targeting, and its factory. Force, upward force, twirl and launch come from the timeline event.
 * StartEvent finds the owner's GameCharacter, its AiController and the target through Init, then
 * calls ForceStartKnockdown on the target once. A target that is not a GameCharacter ends the
 * event with no effect, and skipping applies no knockdown.
 */
using UnityEngine;
using static CutsceneTimeline;

namespace SolvaVo.FreeBlades {
    public class CTE_AiControllerStartKnockdown : CutsceneTimelineEvent {
        GameObject gameObject;

        float Force;
        float ForceUp;
        bool KnockdownTwirl;
        bool KnockdownLaunch;

        GameCharacter gameCharacter;
        AiController aiController;
        GameCharacter targetGameCharacter;

        public CTE_AiControllerStartKnockdown(float Force, float ForceUp, bool KnockdownTwirl, bool KnockdownLaunch)
        {
            this.Force = Force;
            this.ForceUp = ForceUp;
            this.KnockdownTwirl = KnockdownTwirl;
            this.KnockdownLaunch = KnockdownLaunch;
        }

        public override void ResetEvent(GameObject ownerGameObject)
        {
            gameObject = null;
            gameCharacter = null;
            aiController = null;
            targetGameCharacter = null;
        }

        public override bool StartEvent(CutsceneTimeline cutsceneTimeline, Timeline timeline, float start, float length)
        {
            ResetTimer(start, length);
            // Init fails when the owner, its character, its AI controller or a GameCharacter
            // target is missing; returning true ends the event with nothing done.
            if (Init(cutsceneTimeline, timeline)) {
                return true;
            }

            // target direction is the same as this direction
            bool ForceFacingRight = gameCharacter.IsFacingRight() == targetGameCharacter.IsFacingRight();

            // The same flag goes to both facing arguments. It is true when owner and target face
            // the same way (both right or both left) and false when they face each other or away.
            targetGameCharacter.ForceStartKnockdown(Force, ForceUp, ForceFacingRight, ForceFacingRight, KnockdownTwirl, KnockdownLaunch);

            return length <= 0.0f;
        }

        public override string Info()
        {
            return "CTE_AiControllerStartKnockdown "
                + "Force: " + Force
                + " ForceUp: " + ForceUp
                + " KnockdownTwirl: " + KnockdownTwirl.ToString()
                + " KnockdownLaunch: " + KnockdownLaunch.ToString()
                ;
        }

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
            // The as-cast gives null for an ITargetable that is not a GameCharacter, and that
            // counts as failure.
            targetGameCharacter = aiTarget as GameCharacter;
            if (targetGameCharacter == null) {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Returns true without calling Init, so skipping this event never applies the knockdown.
        /// </summary>
        public override bool SkipEvent(CutsceneTimeline cutsceneTimeline, Timeline timeline, bool IsRunning)
        {
            return true;
        }
    }

    public class CTE_AiControlleStartKnockdown_Factory : CutsceneTimelineEventFactory
    {
        public const int ID = 630;

        public override CutsceneTimelineEvent Create(CutsceneTimeline cutsceneTimeline, TimelineEvent timelineEvent)
        {
            // floatValues[0] and [1] give Force and ForceUp, and boolValues[0] and [1] give twirl
            // and launch; both arrays need at least two entries.
            return new CTE_AiControllerStartKnockdown(
                timelineEvent.floatValues[0],
                timelineEvent.floatValues[1],
                timelineEvent.boolValues[0],
                timelineEvent.boolValues[1]
            );
        }
    }
}
