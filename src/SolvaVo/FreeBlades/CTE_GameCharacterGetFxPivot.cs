/*
 * Timeline event that replaces the timeline's object with one of a character's effect pivots. Init
 * resolves a target from the stored object and type, goes from its GameCharacter to the
 * CharacterFxManager, and bounds-checks PivotId against Pivots. It then hands the pivot
 * transform's GameObject to timeline.SetTimelineGameObject. Any missing link makes Init return
 * true and leaves the timeline's object unchanged.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using FX;

namespace SolvaVo.FreeBlades
{
    public class CTE_GameCharacterGetFxPivot : CutsceneTimelineEvent
    {
        /// <summary>
        /// Holds the resolved target, not the pivot; ResetEvent clears it.
        /// </summary>
        private GameObject gameObject;
        private CutsceneTimeline.TimelineGameObjectType targetGameObjectType;
        private GameObject targetGameObject;
        private int PivotId;
        
        public CTE_GameCharacterGetFxPivot (CutsceneTimeline.TimelineGameObjectType targetGameObjectType,GameObject targetGameObject,int PivotId) 
        {
            this.targetGameObject = targetGameObject;
            this.targetGameObjectType = targetGameObjectType;
            this.PivotId = PivotId;
        }

        public override void ResetEvent (GameObject ownerGameObject)
            {
                this.gameObject = null;
            }

        /// <summary>
        /// True when any lookup in Init failed or the event has zero or negative length.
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
                return "CTE_GameCharacterGetFxPivot PivotId: " + PivotId;
            }
            
        private bool Init (CutsceneTimeline cutsceneTimeline, CutsceneTimeline.Timeline timeline)
            {
                gameObject = CutsceneTimeline.Timeline.GetTimelineGameObjectTarget (targetGameObject, targetGameObjectType, cutsceneTimeline);

                if (gameObject == null) {
                    return true;
                }

                GameCharacter gameCharacter = gameObject.GetComponent<GameCharacter> ();
                if (gameCharacter == null) {
                    return true;
                }

                CharacterFxManager characterFxManager = gameCharacter.GetCharacterFxManager();
                if (characterFxManager == null) {
                    return true;
                }
                
                // Valid indexes run from 0 to Length - 1: with three pivots, PivotId 2 passes,
                // while 3 or -1 return true.
                if (PivotId < 0 || characterFxManager.Pivots==null || PivotId >= characterFxManager.Pivots.Length) {
                    return true;
                }
                
                Transform destroyPoint=characterFxManager.Pivots[PivotId];
                if (destroyPoint == null) {
                    return true;
                }
            
                // Reached only after every check passed, so the timeline object changes only to an
                // existing pivot.
                timeline.SetTimelineGameObject (cutsceneTimeline, destroyPoint.gameObject);
                
                return false;                
            }

        /// <summary>
        /// Re-applies the pivot only if the event is skipped before running; while running, the
        /// timeline object is left as it is.
        /// </summary>
        public override bool SkipEvent (CutsceneTimeline cutsceneTimeline, CutsceneTimeline.Timeline timeline, bool IsRunning)
            {
                if (!IsRunning) {
                    Init (cutsceneTimeline, timeline);
                }
                
                return true;
            }

    }

    public class CTE_GameCharacterGetFxPivot_Factory : CutsceneTimeline.CutsceneTimelineEventFactory
    {
        public const int ID = 2200;
        
        public override CutsceneTimelineEvent Create (CutsceneTimeline cutsceneTimeline, CutsceneTimeline.TimelineEvent timelineEvent)
            {
                // intValues[1] is the target type and intValues[0] the pivot index, the reverse of
                // their constructor order.
                return new CTE_GameCharacterGetFxPivot ((CutsceneTimeline.TimelineGameObjectType)timelineEvent.intValues[1], timelineEvent.gameObjectValues[0], timelineEvent.intValues[0]);
            }
    }
}
