/*
 * A timeline event that plays or stops a sound effect. What it does depends on an SfxType, an FX
 * subtype, a numeric id, a string key and an on/off flag. Character and scene sounds go through a
 * CharacterFxManager on the target when one is found. Scene sounds with no such manager fall back
 * to SceneFxManager and the global SFXManager. FX and other sound types play either on the target
 * or at the world origin. Its skip hook does nothing, so the base class's skip handling replays
 * this start action.
 */
using System;
using UnityEngine;
using FX;
using SFX;

namespace SolvaVo.FreeBlades
{

    [Serializable]
    public class CTE_SfxPlay : CTE_SfxAction
    {
        SFXManager.SfxType Type;
        SFXManager.SfxFxType FxType;
        int SfxId;

        /// <summary>
        /// The name used by the keyed sound calls for character and scene sounds. The numeric SfxId
        /// is used for FX and the other sound types.
        /// </summary>
        string Key;
        /// <summary>
        /// True plays the keyed sound and false stops it. The FX and other branches ignore it and
        /// always play.
        /// </summary>
        bool Active;
        public CTE_SfxPlay(CutsceneTimeline.TimelineGameObjectType targetGameObjectType, GameObject targetGameObject, int Type, int FxType, int SfxId, string Key, bool Active)
        {
            this.Type = (SFXManager.SfxType)Type;
            this.FxType = (SFXManager.SfxFxType)FxType;
            this.SfxId = SfxId;

            this.Key = Key;
            this.targetGameObjectType = targetGameObjectType;
            this.targetGameObject = targetGameObject;
            this.Active = Active;

        }

        /// <summary>
        /// Resolves the target again here rather than reading activeTargetGameObject, so the result
        /// depends only on the stored target data and the timeline.
        /// </summary>
        protected override void  AudioSourceStartEvent(CutsceneTimeline cutsceneTimeline, CutsceneTimeline.Timeline timeline)
        {

            GameObject  gameObject = CutsceneTimeline.Timeline. GetTimelineGameObjectTarget(targetGameObject, targetGameObjectType, cutsceneTimeline);

            // Get it from GameCharacter or directly
            CharacterFxManager characterFxManager = null;

            // A CharacterFxManager is looked up only for character and scene sounds. It is taken
            // from a GameCharacter first and from a component on the object second.
            if (this.Type == SFXManager.SfxType.CharacterSFX
                || this.Type == SFXManager.SfxType.SceneSFX)
            {

                if (gameObject != null
                    && gameObject.GetComponent<GameCharacter>() != null)
                {
                    characterFxManager = gameObject.GetComponent<GameCharacter>().GetCharacterFxManager();
                }

                if (gameObject != null
                    && characterFxManager == null)
                {
                    characterFxManager = gameObject.GetComponent<CharacterFxManager>();
                }

            }

            // Always the world origin. It is the fallback position when no target object exists.
            var position = Vector3.zero;
            if (characterFxManager != null)
            {
                if (this.Type == SFXManager.SfxType.CharacterSFX
                    || this.Type == SFXManager.SfxType.SceneSFX)
                {

                    // A character sound is played or stopped by key on the character's manager. A
                    // scene sound is played at the manager's transform and recorded in that
                    // manager's scene-sound memory so that a later stop by key can find it.
                    if (this.Type == SFXManager.SfxType.CharacterSFX)
                        if (Active)
                            characterFxManager.PlaySfx(Key);
                        else
                            characterFxManager.StopSfx(Key);
                    else
                    {
                        if (Active)
                        {
                            SFXManagerSource sFXManagerSource = SceneFxManager.PlaySfx(Key, characterFxManager.transform);
                            if (sFXManagerSource != null)
                                characterFxManager.AddToSceneSfxMemory(Key, sFXManagerSource);
                        }
                        else
                        {
                            characterFxManager.StopSceneSFX(Key);
                        }

                    }

                    // Character and scene sounds that were handled by a manager end here.
                    return;
                }
            }
            else if (this.Type == SFXManager.SfxType.SceneSFX)
            {
                // With no manager, a scene sound plays at the object and is stored in SFXManager's
                // memory. If Active is false, or the object is null, the else branch calls
                // SFXManager.StopSceneSFX with the key, even when Active is true.
                if (Active && gameObject != null)
                {
                    SFXManagerSource sFXManagerSource = SceneFxManager.PlaySfx(Key, gameObject.transform);
                    if (sFXManagerSource != null)
                        SFXManager.AddToSceneSfxMemory(Key, sFXManagerSource);
                }
                else
                {
                    SFXManager.StopSceneSFX(Key);
                }
                return;
            }

            // A character sound with no manager has nowhere to play, so nothing happens.
            if (this.Type == SFXManager.SfxType.CharacterSFX)
            {
                return;
            }

            // An FX sound follows the object's transform when there is one, otherwise it plays at
            // the origin. Any other type plays once at the object's current position or at the
            // origin.
            if (Type == SFXManager.SfxType.FX)
            {
                if (gameObject != null)
                {
                    SFXManager.PlayFxSfx(FxType, SfxId, gameObject.transform);
                }
                else
                {
                    SFXManager.PlayFxSfxAtPosition(this.FxType, this.SfxId, position);
                }
                
            }
            else
            {
                if (gameObject != null)
                    SFXManager.PlaySfxAtPosition(this.Type, this.SfxId, gameObject.transform.position, 0);
                else
                    SFXManager.PlaySfxAtPosition(this.Type, this.SfxId, position, 0);
            }


        }

        public override string Info()
        {
            return "CTE_SFX type: " + this.Type + " id: " + this.SfxId;
        }

        /// <summary>
        /// Intentionally empty: a skip is handled only by the base class calling
        /// AudioSourceStartEvent again.
        /// </summary>
        protected override void AudioSourceSkipEvent(bool IsRunning)
        {

        }
    }


    public class CTE_SfxPlay_Factory : CutsceneTimeline.CutsceneTimelineEventFactory
    {
        public const int ID = 0x000003ED;

        public override CutsceneTimelineEvent Create(CutsceneTimeline cutsceneTimeline, CutsceneTimeline.TimelineEvent timelineEvent)
        {
            // Mapping from the entry: intValues[3] is the target type, intValues[0] is the sound
            // type, intValues[1] is the FX type and intValues[2] is the id. The first game object,
            // first string and first bool are the target object, key and on/off flag.
            return new CTE_SfxPlay((CutsceneTimeline.TimelineGameObjectType)timelineEvent.intValues[3], timelineEvent.gameObjectValues[0], timelineEvent.intValues[0], timelineEvent.intValues[1], timelineEvent.intValues[2], timelineEvent.stringValues[0], timelineEvent.boolValues[0]);
        }
    }

}
