/*
 * Timeline event that makes a character's walk collider ignore, or stop ignoring, wall colliders
 * through WallColliderManager.IgnoreWallColliders. ID 540 builds it with true and ID 550 with
 * false, so the pair can bracket a stretch of a cutscene. Init resolves the GameCharacter on the
 * timeline's current object and applies the setting once; nothing here reverts it.
 */
using UnityEngine;

namespace SolvaVo.FreeBlades
{
    public class CTE_GameCharacterIgnoreWallCollider : CutsceneTimelineEvent
    {
        private GameObject gameObject;
        private GameCharacter gameCharacter;
        private bool ignore;

        public CTE_GameCharacterIgnoreWallCollider (bool ignore)
        {
            this.ignore = ignore;
        }

        public override void ResetEvent (GameObject ownerGameObject)
            {
                this.gameObject = null;
                this.gameCharacter = null;
            }

        /// <summary>
        /// True when Init found no object or GameCharacter, or when length is zero or less.
        /// </summary>
        public override bool StartEvent (CutsceneTimeline cutsceneTimeline, CutsceneTimeline.Timeline timeline, float start, float length)
            {
                ResetTimer (start, length);
                if (Init (cutsceneTimeline, timeline)) {
                    return true;
                }
                return (length <= 0.0f);
            }

        public override string Info ()
            {
                return "CTE_GameCharacterIgnoreWallCollider ignore: " + ignore;
            }
            
        private bool Init (CutsceneTimeline cutsceneTimeline, CutsceneTimeline.Timeline timeline)
            {
                this.gameObject = timeline.GetTimelineGameObject (cutsceneTimeline);

                if (this.gameObject == null) {
                    return true;
                }

                this.gameCharacter = this.gameObject.GetComponent<GameCharacter> ();
                if (this.gameCharacter == null) {
                    return true;
                }

                // Runs even when the character has no walk collider, and Init still returns false
                // then, so the start counts as successful.
                IgnoreWallCollider ();

                return false;                
            }

        void IgnoreWallCollider ()
            {
                // Uses Unity's object test, so a collider that is unassigned or destroyed is
                // skipped silently.
                if (gameCharacter.WalkCollider) {
                    WallColliderManager.IgnoreWallColliders (gameCharacter.WalkCollider, ignore);
                }
            }

        /// <summary>
        /// Applies the setting only when skipped before running, so a skipped start or stop still
        /// takes effect.
        /// </summary>
        public override bool SkipEvent (CutsceneTimeline cutsceneTimeline, CutsceneTimeline.Timeline timeline, bool IsRunning)
            {
                if (!IsRunning) {
                    Init (cutsceneTimeline, timeline);
                }
                
                return true;
            }
    }

    public class CTE_GameCharacterStartIgnoreWallCollider_Factory : CutsceneTimeline.CutsceneTimelineEventFactory
    {
        public const int ID = 540;
        
        public override CutsceneTimelineEvent Create (CutsceneTimeline cutsceneTimeline, CutsceneTimeline.TimelineEvent timelineEvent)
            {
                // Serialized data is not read; only the factory ID decides the value.
                return new CTE_GameCharacterIgnoreWallCollider (true);
            }
    }

    public class CTE_GameCharacterStopIgnoreWallCollider_Factory : CutsceneTimeline.CutsceneTimelineEventFactory
    {
        public const int ID = 550;
        
        public override CutsceneTimelineEvent Create (CutsceneTimeline cutsceneTimeline, CutsceneTimeline.TimelineEvent timelineEvent)
            {
                return new CTE_GameCharacterIgnoreWallCollider (false);
            }
    }
}
