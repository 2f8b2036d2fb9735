/*
 * Asks the game character on a timeline's object to perform a numbered custom action. Init finds
 * the object and its GameCharacter and calls CustomAction with targetGameObject and the stored
 * ActionId. StartEvent and SkipEvent both go through Init. Several factories share this class: ID
 * 850 reads the action number from intValues[0], IDs 860 and 2070 pass 10, and ID 861 passes 11.
 */
using UnityEngine;

namespace SolvaVo.FreeBlades
{
    public class CTE_GameCharacterCustomAction : CutsceneTimelineEvent
    {
        GameObject gameObject;
        int ActionId;
        GameCharacter gameCharacter;
        GameObject targetGameObject;

        public CTE_GameCharacterCustomAction(int ActionId)
        {
            this.ActionId = ActionId;
        }

        /// <summary>
        /// Clears all three cached references, so each run looks up its object and character again.
        /// </summary>
        public override void ResetEvent(GameObject ownerGameObject)
        {
            gameObject = null;
            gameCharacter = null;
            targetGameObject = null;
        }

        public override bool StartEvent(CutsceneTimeline cutsceneTimeline, CutsceneTimeline.Timeline timeline, float start, float length)
        {
            ResetTimer(start, length);

            // All the work is done in Init; a failed lookup returns true at once, otherwise the
            // result depends only on length.
            if (Init(cutsceneTimeline, timeline)) return true;

            if (length <= 0) return true;

            return false;
        }

        public override string Info()
        {
            return "CTE_GameCharacterCustomAction ActionId: " + ActionId;
        }

        bool Init(CutsceneTimeline cutsceneTimeline, CutsceneTimeline.Timeline timeline)
        {
            gameObject = timeline.GetTimelineGameObject(cutsceneTimeline);
            if (gameObject == null) return true;

            gameCharacter = gameObject.GetComponent<GameCharacter>();
            if (gameCharacter == null) return true;

            gameCharacter.CustomAction(targetGameObject, ActionId);

            return false;
        }

        public override bool SkipEvent(CutsceneTimeline cutsceneTimeline, CutsceneTimeline.Timeline timeline, bool IsRunning)
        {
            // A running event already performed the action in StartEvent, so only a
            // not-yet-running one performs it here.
            if (!IsRunning)
            {
                Init(cutsceneTimeline, timeline);
            }

            return true;
        }
    }

    public class CTE_GameCharacterCustomAction_Factory : CutsceneTimeline.CutsceneTimelineEventFactory
    {
        public const int ID = 850;

        public override CutsceneTimelineEvent Create(CutsceneTimeline cutsceneTimeline, CutsceneTimeline.TimelineEvent timelineEvent)
        {
            int ActionId = timelineEvent.intValues[0];

            return new CTE_GameCharacterCustomAction(ActionId);
        }
    }

    public class CTE_GameCharacterEnableShield_Factory : CutsceneTimeline.CutsceneTimelineEventFactory
    {
        public const int ID = 860;

        public override CutsceneTimelineEvent Create(CutsceneTimeline cutsceneTimeline, CutsceneTimeline.TimelineEvent timelineEvent)
        {
            // Fixed ActionId 10, the same value that the factory with ID 2070 passes.
            return new CTE_GameCharacterCustomAction(10);
        }
    }

    public class CTE_GameCharacterDisableShield_Factory : CutsceneTimeline.CutsceneTimelineEventFactory
    {
        public const int ID = 861;

        public override CutsceneTimelineEvent Create(CutsceneTimeline cutsceneTimeline, CutsceneTimeline.TimelineEvent timelineEvent)
        {
            // Fixed ActionId 11.
            return new CTE_GameCharacterCustomAction(11);
        }
    }

    public class CTE_KinEaterStartRage_Factory : CutsceneTimeline.CutsceneTimelineEventFactory
    {
        public const int ID = 2070;

        public override CutsceneTimelineEvent Create(CutsceneTimeline cutsceneTimeline, CutsceneTimeline.TimelineEvent timelineEvent)
        {
            return new CTE_GameCharacterCustomAction(10);
        }
    }
}
