/*
 * Destroys every active enemy character except the one on this timeline's object. Init reads the
 * timeline's object and walks GameManager's list of active enemies, calling
 * DestroyGameObject(false) on each one that is not that object. StartEvent and SkipEvent share
 * Init, which always returns false, so the event's result depends only on length.
 */
using System.Collections.Generic;
using UnityEngine;

namespace SolvaVo.FreeBlades
{
    public class CTE_GameCharacterDestroyAllEnemies : CutsceneTimelineEvent
    {
        GameObject gameObject;

        public CTE_GameCharacterDestroyAllEnemies()
        {
        }

        public override void ResetEvent(GameObject ownerGameObject)
        {
            gameObject = null;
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
            return "CTE_GameCharacterDestroyAllEnemies";
        }

        bool Init(CutsceneTimeline cutsceneTimeline, CutsceneTimeline.Timeline timeline)
        {
            // There is no null check here: when the timeline has no object, gameObject is null, no
            // enemy matches it, and every listed enemy is destroyed.
            gameObject = timeline.GetTimelineGameObject(cutsceneTimeline);

            List<ITargetable> characters = GameManager.GetActiveEnemyCharacters();
            for(int i = 0; i < characters.Count; i++)
            {
                // The comparison uses each ITargetable's gameObject, so the timeline's own
                // character is spared even when it appears in the enemy list.
                if (characters[i].gameObject != gameObject) characters[i].DestroyGameObject(false);
            }

            return false;
        }

        public override bool SkipEvent(CutsceneTimeline cutsceneTimeline, CutsceneTimeline.Timeline timeline, bool IsRunning)
        {
            if (!IsRunning)
            {
                // Only a not-yet-running event clears the enemies on skip, since a running one
                // already did so in StartEvent.
                Init(cutsceneTimeline, timeline);
            }

            return true;
        }
    }

    public class CTE_GameCharacterDestroyAllEnemies_Factory : CutsceneTimeline.CutsceneTimelineEventFactory
    {
        public const int ID = 840;

        public override CutsceneTimelineEvent Create(CutsceneTimeline cutsceneTimeline, CutsceneTimeline.TimelineEvent timelineEvent)
        {
            return new CTE_GameCharacterDestroyAllEnemies();
        }
    }
}
