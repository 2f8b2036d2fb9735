/*
 * Timeline event that heals the GameCharacter on the timeline's current object once, either when
 * the event starts or when it is skipped before running. Init looks up the object and character
 * and skips dead characters. It forwards the amount and both flags unchanged to
 * GameCharacter.Heal.
 */
using UnityEngine;

namespace SolvaVo.FreeBlades
{
    public class CTE_GameCharacterHeal : CutsceneTimelineEvent
    {
        private GameObject gameObject;
        /// <summary>
        /// Amount passed to GameCharacter.Heal; how add and usePercent change its meaning is
        /// decided there.
        /// </summary>
        private float health;
        private bool add;
        private bool usePercent;
        
        public CTE_GameCharacterHeal (float health, bool add,bool usePercent) 
        {
            this.health = health;
            this.add = add;
            this.usePercent = usePercent;
        }

        public override void ResetEvent (GameObject ownerGameObject)
            {
                this.gameObject = null;
            }

        /// <summary>
        /// Returns true if there was nothing to heal or if length is zero or less.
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
                return "CTE_GameCharacterHeal health: " + health + " add: " + add+" usePercent: "+usePercent;
            }
            
        private bool Init (CutsceneTimeline cutsceneTimeline, CutsceneTimeline.Timeline timeline)
            {
                this.gameObject = timeline.GetTimelineGameObject (cutsceneTimeline);

                if (this.gameObject == null) {
                    return true;
                }

                GameCharacter gameCharacter = this.gameObject.GetComponent<GameCharacter> ();
                if (gameCharacter == null) {
                    return true;
                }

                // A dead character is never healed, so this event cannot bring one back.
                if (!gameCharacter.IsAlive ()) {
                    return true;
                }
                
                Heal (gameCharacter);
                
                return false;                
            }

        void Heal (GameCharacter gameCharacter)
            {
                gameCharacter.Heal (health, add,usePercent);
            }

        /// <summary>
        /// True only after Init found an object, even if it had no living GameCharacter; ResetEvent
        /// makes it false again.
        /// </summary>
        public override bool IsValid ()
            {
                return gameObject != null;
            }
        /// <summary>
        /// Heals only when skipped before running, so skipping a started event does not heal a
        /// second time; both paths return true.
        /// </summary>
        public override bool SkipEvent (CutsceneTimeline cutsceneTimeline, CutsceneTimeline.Timeline timeline, bool IsRunning)
            {
                if (!IsRunning) {
                    
                    Init (cutsceneTimeline, timeline);
                    return true;
                }
                
                return true;
            }
    }
    
   public class CTE_GameCharacterHeal_Factory : CutsceneTimeline.CutsceneTimelineEventFactory
    {
        public const int ID = 2060;
        
        public override CutsceneTimelineEvent Create (CutsceneTimeline cutsceneTimeline, CutsceneTimeline.TimelineEvent timelineEvent)
            {
                // floatValues[0] is the amount, boolValues[0] is add and boolValues[1] is
                // usePercent.
                return new CTE_GameCharacterHeal (timelineEvent.floatValues [0], timelineEvent.boolValues [0],timelineEvent.boolValues [1]);
            }
    }
}
