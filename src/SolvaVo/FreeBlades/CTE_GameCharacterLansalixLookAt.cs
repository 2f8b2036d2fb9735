/*
 * Timeline event that retargets a character's head and eye look-at, and can also set the smoothing
 * time and eye spread, on the CharacterFxManager of the timeline's current GameCharacter. Each
 * setting has its own Change flag, so one event can alter any subset and leave the rest unchanged.
 * Head and eye targets are resolved the same way: a resolved timeline target, preferring another
 * character's LookAtMe point, then the stored object, then null. SkipEvent reapplies everything
 * whether or not the event was running.
 */
using UnityEngine;
using FX;

namespace SolvaVo.FreeBlades
{
    public class CTE_GameCharacterLansalixLookAt : CutsceneTimelineEvent
    {
        private GameObject gameObject;
        private bool ChangeLookTime;
        /// <summary>
        /// The constructor always overwrites this initializer, so the factory's float decides the
        /// value.
        /// </summary>
        private float SmoothTime = 0.5f;
        private bool ChangeLookAt;
        private CutsceneTimeline.TimelineGameObjectType targetGameObjectType;
        private GameObject targetGameObject;
        /// <summary>
        /// Last resolved head target; Init overwrites it on each call and nothing else in this
        /// class reads it.
        /// </summary>
        private GameObject activeTargetGameObject;
        private bool ChangeLookAtEyes;
        private CutsceneTimeline.TimelineGameObjectType targetGameObjectTypeEyes;
        private GameObject targetGameObjectEyes;
        private GameObject activeTargetGameObjectEyes;
        private bool ChangeEyeSpread;
        private float EyeSpread;
        
        public CTE_GameCharacterLansalixLookAt (bool ChangeLookTime,float SmoothTime,bool ChangeLookAt,CutsceneTimeline.TimelineGameObjectType targetGameObjectType,GameObject targetGameObject,bool ChangeLookAtEyes,CutsceneTimeline.TimelineGameObjectType targetGameObjectTypeEyes,GameObject targetGameObjectEyes,bool ChangeEyeSpread,float EyeSpread) 
        {
            this.ChangeLookTime = ChangeLookTime;
            this.SmoothTime = SmoothTime;
            this.ChangeLookAt = ChangeLookAt;
            this.targetGameObject = targetGameObject;
            this.targetGameObjectType = targetGameObjectType;
            this.ChangeLookAtEyes = ChangeLookAtEyes;
            this.targetGameObjectTypeEyes = targetGameObjectTypeEyes;
            this.targetGameObjectEyes = targetGameObjectEyes;
            this.ChangeEyeSpread = ChangeEyeSpread;
            this.EyeSpread = EyeSpread;
        }

        public override void ResetEvent (GameObject ownerGameObject)
            {
                this.gameObject = null;
            }

        /// <summary>
        /// True when no object, GameCharacter or manager was found, or when length is zero or less.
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
                return "CTE_GameCharacterFacing Change head: " + ChangeLookAt +" Change eyes: " + ChangeLookAtEyes;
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

                CharacterFxManager characterFxManager = gameCharacter.GetCharacterFxManager ();
                if (characterFxManager == null) {
                    return true;
                }

                if (ChangeLookTime) {
                    characterFxManager.LookAtSmoothTime = SmoothTime;
                }
                
                if (ChangeLookAt) {
                    // The implicit bool checks below treat destroyed Unity objects like null.
                    activeTargetGameObject = CutsceneTimeline.Timeline.GetTimelineGameObjectTarget (targetGameObject, targetGameObjectType, cutsceneTimeline);
                    if (activeTargetGameObject) {
                        GameCharacter otherGameCharacter = activeTargetGameObject.GetComponent<GameCharacter>();
                        // Another character is looked at through its SkinCuter's LookAtMe
                        // transform when it has one; otherwise the target's own transform is used.
                        if (otherGameCharacter && otherGameCharacter.SkinCuter && otherGameCharacter.SkinCuter.LookAtMe) {
                            characterFxManager.SetLookAt (otherGameCharacter.SkinCuter.LookAtMe);
                        } else {
                            characterFxManager.SetLookAt (activeTargetGameObject.transform);
                        }
                    } else if (targetGameObject) {
                        characterFxManager.SetLookAt (targetGameObject.transform);
                    } else {
                        characterFxManager.SetLookAt (null);
                    }
                }

                if (ChangeLookAtEyes) {
                    // Same three-step resolution as the head, fed with the eye object and type.
                    activeTargetGameObjectEyes = CutsceneTimeline.Timeline.GetTimelineGameObjectTarget (targetGameObjectEyes, targetGameObjectTypeEyes, cutsceneTimeline);
                    if (activeTargetGameObjectEyes) {
                        GameCharacter otherGameCharacter = activeTargetGameObjectEyes.GetComponent<GameCharacter>();
                        if (otherGameCharacter && otherGameCharacter.SkinCuter && otherGameCharacter.SkinCuter.LookAtMe) {
                            characterFxManager.SetLookAtEye (otherGameCharacter.SkinCuter.LookAtMe);
                        } else {
                            characterFxManager.SetLookAtEye (activeTargetGameObjectEyes.transform);
                        }
                    } else if (targetGameObjectEyes) {
                        characterFxManager.SetLookAtEye (targetGameObjectEyes.transform);
                    } else {
                        characterFxManager.SetLookAtEye (null);
                    }
                } 
                
                if(ChangeEyeSpread)
                {
                    // Example: ChangeEyeSpread true with EyeSpread 0.2 writes 0.2 to
                    // LookAtEyeOffset; with the flag false the old offset stays.
                    characterFxManager.LookAtEyeOffset = EyeSpread;
                }
                
                return false;                
            }

        public override bool SkipEvent (CutsceneTimeline cutsceneTimeline, CutsceneTimeline.Timeline timeline, bool IsRunning)
            {
                // Applies the settings on every skip, running or not, so the final look-at state
                // is set either way.
                Init (cutsceneTimeline, timeline);
                return true;
            }
    }

    public class CTE_GameCharacterLansalixLookAt_Factory : CutsceneTimeline.CutsceneTimelineEventFactory
    {
        public const int ID = 1006;
        
        public override CutsceneTimelineEvent Create (CutsceneTimeline cutsceneTimeline, CutsceneTimeline.TimelineEvent timelineEvent)
            {
                // Slot mapping: boolValues[3] is ChangeLookTime and floatValues[1] is SmoothTime.
                // boolValues[0] is the head flag, with intValues[0] and gameObjectValues[0] as the
                // head target. boolValues[1] is the eye flag, with intValues[1] and
                // gameObjectValues[1] as the eye target. boolValues[2] is the spread flag and
                // floatValues[0] is EyeSpread.
                return new CTE_GameCharacterLansalixLookAt (timelineEvent.boolValues[3], timelineEvent.floatValues[1], timelineEvent.boolValues[0], (CutsceneTimeline.TimelineGameObjectType)timelineEvent.intValues[0], timelineEvent.gameObjectValues[0],timelineEvent.boolValues[1], (CutsceneTimeline.TimelineGameObjectType)timelineEvent.intValues[1], timelineEvent.gameObjectValues[1],timelineEvent.boolValues[2],timelineEvent.floatValues[0]);
            }
    }
}
