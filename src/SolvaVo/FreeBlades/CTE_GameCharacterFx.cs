/*
 * Timeline event that plays or stops a particle effect on the timeline's current object through
 * its CharacterFxManager. The factory unpacks the effect id, pivot id and play flag from
 * serialized data. StartEvent then calls Init, which finds the object and its manager and then
 * either plays the effect at the pivot or stops it, letting existing particles finish.
 */
using UnityEngine;
using FX;

namespace SolvaVo.FreeBlades
{
    
    
    public class CTE_GameCharacterFx : CutsceneTimelineEvent
    {
        private GameObject gameObject;
        private int FxId;
        private int PivotId;
        /// <summary>
        /// True plays FxId at PivotId; false stops FxId and ignores PivotId.
        /// </summary>
        private bool Active;
        
        
        public CTE_GameCharacterFx (int FxId, int PivotId,bool Active) 
        {
            this.FxId = FxId;
            this.PivotId = PivotId;
            this.Active = Active;
        }

        public override void ResetEvent (GameObject ownerGameObject)
            {
                this.gameObject = null;
            }

        /// <summary>
        /// Returns true when Init found no object or manager, or when length is zero or less; a
        /// successful start with positive length returns false.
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
                return "CTE_GameCharacterFacing PivotId: " + PivotId + " FxId: " + FxId;
            }
            
        private bool Init (CutsceneTimeline cutsceneTimeline, CutsceneTimeline.Timeline timeline)
            {
                this.gameObject = timeline.GetTimelineGameObject (cutsceneTimeline);

                if (this.gameObject == null) {
                    return true;
                }

                GameCharacter gameCharacter = this.gameObject.GetComponent<GameCharacter> ();
                CharacterFxManager characterFxManager = null;
                if (gameCharacter != null) {
                    characterFxManager = gameCharacter.GetCharacterFxManager ();
                }

                // Falls back to a manager on the object itself when it has no GameCharacter or
                // that character returns none.
                if (characterFxManager == null) {
                    characterFxManager = this.gameObject.GetComponent<CharacterFxManager> ();
                }

                if (characterFxManager == null) {
                    return true;
                }

                if (Active)
                {
                    characterFxManager.PlayAtPivot (this.PivotId, this.FxId);
                }
                else
                {
                    characterFxManager.StopPlayedParticle (this.FxId,ParticleSystemStopBehavior.StopEmitting);
                }

                return false;                
            }

        /// <summary>
        /// Init runs once for each true test. A skip before running with Active false runs it twice
        /// and issues the stop twice, and a skip while running only repeats a stop, never a play.
        /// </summary>
        public override bool SkipEvent (CutsceneTimeline cutsceneTimeline, CutsceneTimeline.Timeline timeline, bool IsRunning)
            {
                if (!IsRunning) {
                    Init (cutsceneTimeline, timeline);
                }
                
                if (!Active) {
                    Init (cutsceneTimeline, timeline);
                }
                
                return true;
            }
    }

    public class CTE_GameCharacterFx_Factory : CutsceneTimeline.CutsceneTimelineEventFactory
    {
        public const int ID = 1004;
        
        public override CutsceneTimelineEvent Create (CutsceneTimeline cutsceneTimeline, CutsceneTimeline.TimelineEvent timelineEvent)
            {
                // The index order is swapped against the constructor: intValues[1] is the effect
                // id and intValues[0] the pivot id.
                return new CTE_GameCharacterFx (timelineEvent.intValues [1], timelineEvent.intValues [0], timelineEvent.boolValues [0]);
            }
    }
}
