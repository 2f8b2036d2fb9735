/*
 * Makes the game character on a timeline's object begin an attack when the event starts. The
 * factory reads the attack number, anticipation, angle and two flags from the timeline event. Init
 * caches the object and its GameCharacter. StartEvent then maps the attack number through the
 * character's AttacksKonfig, sets anticipation and begins a buffered attack. ResetEvent clears the
 * cached references, and a skip does nothing, so a skipped attack never starts.
 */
using UnityEngine;

namespace SolvaVo.FreeBlades
{
    public class CTE_GameCharacterAttack : CutsceneTimelineEvent
    {
        GameObject gameObject;
        int attackId;
        float attackAngle;
        bool ignoreStaggers;
        bool continuedAttack;
        float anticipation;

        GameCharacter gameCharacter;

        public CTE_GameCharacterAttack(int attackId, float anticipation, float attackAngle, bool ignoreStaggers, bool continuedAttack)
        {
            this.attackId = attackId;
            this.anticipation = anticipation;
            this.attackAngle = attackAngle;
            this.ignoreStaggers = ignoreStaggers;
            this.continuedAttack = continuedAttack;
        }

        public override void ResetEvent(GameObject ownerGameObject)
        {
            gameObject = null;
            gameCharacter = null;
        }

        public override bool StartEvent(CutsceneTimeline cutsceneTimeline, CutsceneTimeline.Timeline timeline, float start, float length)
        {
            ResetTimer(start, length);

            // When the object or its GameCharacter is missing, StartEvent returns true before any
            // attack call, so gameCharacter is never used while null.
            if (Init(cutsceneTimeline, timeline)) return true;

            // The stored attackId is not passed on as is; GetAttackId first maps it through this
            // character's own AttacksKonfig.
            int _attackId = gameCharacter.AttacksKonfig.GetAttackId(attackId);

            // Anticipation is set before BeginBuferedAttack, so the attack begins with the new
            // value already on the character.
            gameCharacter.SetAnticipation(anticipation, false);
            gameCharacter.BeginBuferedAttack(_attackId, attackAngle, ignoreStaggers, continuedAttack);

            if (length <= 0) return true;

            return false;
        }

        public override string Info()
        {
            return "CTE_GameCharacterAttack attackId: " + attackId + " anticipation: " + anticipation;
        }

        bool Init(CutsceneTimeline cutsceneTimeline, CutsceneTimeline.Timeline timeline)
        {
            gameObject = timeline.GetTimelineGameObject(cutsceneTimeline);
            if (gameObject == null) return true;

            gameCharacter = gameObject.GetComponent<GameCharacter>();
            if (gameCharacter == null) return true;

            return false;
        }

        public override bool SkipEvent(CutsceneTimeline cutsceneTimeline, CutsceneTimeline.Timeline timeline, bool IsRunning)
        {
            // This returns true without touching the character in either case, so skipping never
            // begins the attack.
            return true;
        }
    }

    public class CTE_GameCharacterAttack_Factory : CutsceneTimeline.CutsceneTimelineEventFactory
    {
        public const int ID = 720;

        public override CutsceneTimelineEvent Create(CutsceneTimeline cutsceneTimeline, CutsceneTimeline.TimelineEvent timelineEvent)
        {
            int attackId = timelineEvent.intValues[0];
            // floatValues[0] holds anticipation and floatValues[1] the angle, while boolValues[0]
            // is ignoreStaggers and boolValues[1] is continuedAttack.
            float anticipation = timelineEvent.floatValues[0];
            float attackAngle = timelineEvent.floatValues[1];
            bool ignoreStaggers = timelineEvent.boolValues[0];
            bool continuedAttack = timelineEvent.boolValues[1];

            return new CTE_GameCharacterAttack(attackId, anticipation, attackAngle, ignoreStaggers, continuedAttack);
        }
    }
}
