/*
 * Timeline event that runs InitializerUtils.Initialize on the timeline's current object, but only
 * if that object carries a GameCharacter. It does so once, when the event starts or when it is
 * skipped before it ran.
 */
using UnityEngine;

namespace SolvaVo.FreeBlades
{
    public class CTE_GameCharacterInitialize : CutsceneTimelineEvent
    {
        private GameObject gameObject;
        private GameCharacter gameCharacter;

        public CTE_GameCharacterInitialize ()
        {
        }

        public override void ResetEvent (GameObject ownerGameObject)
            {
                this.gameObject = null;
                this.gameCharacter = null;
            }

        /// <summary>
        /// True when no object or GameCharacter was found, or when length is zero or less;
        /// otherwise false.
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
                return "CTE_GameCharacterInitialize";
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

                // The character component sits on the same object, so this passes the object Init
                // just looked up.
                InitializerUtils.Initialize (this.gameCharacter.gameObject);

                return false;                
            }

        /// <summary>
        /// Initializes only when skipped before running; a skip while running leaves the character
        /// alone.
        /// </summary>
        public override bool SkipEvent (CutsceneTimeline cutsceneTimeline, CutsceneTimeline.Timeline timeline, bool IsRunning)
            {
                if (!IsRunning) {
                    Init (cutsceneTimeline, timeline);
                }
                
                return true;
            }
    }

    public class CTE_GameCharacterInitialize_Factory : CutsceneTimeline.CutsceneTimelineEventFactory
    {
        public const int ID = 910;
        
        public override CutsceneTimelineEvent Create (CutsceneTimeline cutsceneTimeline, CutsceneTimeline.TimelineEvent timelineEvent)
            {
                // Takes nothing from the serialized event.
                return new CTE_GameCharacterInitialize ();
            }
    }
}
