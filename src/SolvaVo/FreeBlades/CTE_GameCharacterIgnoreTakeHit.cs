/*
 * Timeline event that sets GameCharacter.IgnoreTakeHit on the timeline's current object to a fixed
 * value. Two factories share the class: ID 710 builds it with true and ID 711 with false, so a
 * timeline can switch the flag on and later off. Init finds the character and writes the flag.
 * Nothing here restores the old value when the event ends or resets.
 */
using UnityEngine;

namespace SolvaVo.FreeBlades
{
    public class CTE_GameCharacterIgnoreTakeHit : CutsceneTimelineEvent
    {
        private GameObject gameObject;
        private GameCharacter gameCharacter;
        /// <summary>
        /// Fixed at construction by the factory; no timeline data changes it.
        /// </summary>
        private bool ignore;

        public CTE_GameCharacterIgnoreTakeHit (bool ignore)
        {
            this.ignore = ignore;
        }

        /// <summary>
        /// Only drops cached references; the flag written to the character stays as it is.
        /// </summary>
        public override void ResetEvent (GameObject ownerGameObject)
            {
                this.gameObject = null;
                this.gameCharacter = null;
            }

        /// <summary>
        /// Returns true when no character was found or when length is zero or less.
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
                return "CTE_GameCharacterIgnoreTakeHit ignore: " + ignore;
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

                IgnoreTakeHit ();

                return false;                
            }

        void IgnoreTakeHit ()
            {
                gameCharacter.IgnoreTakeHit = ignore;
            }

        /// <summary>
        /// Writes the flag only when skipped before it ran, so a skipped switch still leaves the
        /// character in the intended state.
        /// </summary>
        public override bool SkipEvent (CutsceneTimeline cutsceneTimeline, CutsceneTimeline.Timeline timeline, bool IsRunning)
            {
                if (!IsRunning) {
                    Init (cutsceneTimeline, timeline);
                }
                
                return true;
            }
    }

    public class CTE_GameCharacterStartIgnoreTakeHit_Factory : CutsceneTimeline.CutsceneTimelineEventFactory
    {
        public const int ID = 710;
        
        public override CutsceneTimelineEvent Create (CutsceneTimeline cutsceneTimeline, CutsceneTimeline.TimelineEvent timelineEvent)
            {
                // The serialized event data is not read at all.
                return new CTE_GameCharacterIgnoreTakeHit (true);
            }
    }

    public class CTE_GameCharacterStopIgnoreTakeHit_Factory : CutsceneTimeline.CutsceneTimelineEventFactory
    {
        public const int ID = 711;
        
        public override CutsceneTimelineEvent Create (CutsceneTimeline cutsceneTimeline, CutsceneTimeline.TimelineEvent timelineEvent)
            {
                return new CTE_GameCharacterIgnoreTakeHit (false);
            }
    }
}
