/*
 * Timeline event that carries a FaceEmotion and ties it to the GameCharacter on the timeline's
 * current object. StartEvent looks up the character and caches it, and RunEvent tracks elapsed
 * time against the event's length. IsValid depends only on the emotion having been supplied.
 */
using UnityEngine;

namespace SolvaVo.FreeBlades
{
    public class CTE_GameCharacterLipsyncEmotion: CutsceneTimelineEvent
    {
        private GameObject gameObject;
        private bool ChangeLookTime;
        private FaceEmotion Emotion;
        /// <summary>
        /// Cached by Init; ResetEvent clears gameObject but leaves this reference.
        /// </summary>
        private GameCharacter gameCharacter;
        
        public CTE_GameCharacterLipsyncEmotion (FaceEmotion Emotion) 
        {
            this.Emotion = Emotion;            
        }

        public override void ResetEvent (GameObject ownerGameObject)
            {
                this.gameObject = null;
            }

        /// <summary>
        /// True when no object or GameCharacter was found, or when length is zero or less.
        /// </summary>
        public override bool StartEvent (CutsceneTimeline cutsceneTimeline, CutsceneTimeline.Timeline timeline, float start, float length)
            {
                ResetTimer (start, length);
                if (Init (cutsceneTimeline, timeline)) {
                    return true;
                }
                return (length <= 0.0f);
            }

        public override bool RunEvent (float _timer, float time)
            {
                timer+=time;
                // Elapsed time is the absolute timer minus the event's start. Example: start 2,
                // length 3 and _timer 5.5 give 3.5, so this returns true; at _timer 4 it gives 2
                // and returns false.
                timer=_timer-start;
                
                return timer>=length;
            }

        public override string Info ()
            {
                return "CTE_GameCharacterEmotion Emotion: " + Emotion;
            }
            
        /// <summary>
        /// Checks only the emotion, not whether a character was found.
        /// </summary>
        public override bool IsValid ()
            {
                return Emotion != null;
            }
            
        private bool Init (CutsceneTimeline cutsceneTimeline, CutsceneTimeline.Timeline timeline)
            {
                this.gameObject = timeline.GetTimelineGameObject (cutsceneTimeline);

                if (this.gameObject == null) {
                    return true;
                }

                gameCharacter = this.gameObject.GetComponent<GameCharacter> ();
                if (gameCharacter == null) {
                    return true;
                }

                return false;                
            }

        /// <summary>
        /// Looks up the character again only when skipped before running.
        /// </summary>
        public override bool SkipEvent (CutsceneTimeline cutsceneTimeline, CutsceneTimeline.Timeline timeline, bool IsRunning)
            {
                if (!IsRunning) {
                    Init (cutsceneTimeline, timeline);
                }
                
                return true;
            }
    }

    public class CTE_GameCharacterLipsyncEmotion_Factory : CutsceneTimeline.CutsceneTimelineEventFactory
    {
        public const int ID = 1020;
        
        public override CutsceneTimelineEvent Create (CutsceneTimeline cutsceneTimeline, CutsceneTimeline.TimelineEvent timelineEvent)
            {
                // objectValues[0] must hold a FaceEmotion; an object of another type makes the
                // cast throw.
                return new CTE_GameCharacterLipsyncEmotion ((FaceEmotion)timelineEvent.objectValues[0]);
            }
    }
}
