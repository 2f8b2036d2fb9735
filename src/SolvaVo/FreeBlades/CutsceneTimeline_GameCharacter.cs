/*
 * Defines cutscene timeline events that act on the character bound to a timeline track, each
 * paired with a factory that builds it from a TimelineEvent's indexed int, float, bool, string and
 * GameObject values and carries an ID constant. Every event follows one lifecycle: StartEvent
 * calls ResetTimer, then a private Init that returns true when the target object or a needed
 * component is missing, and a true result ends the event at once. After a successful Init, an
 * event with zero or negative length finishes immediately, while a positive length hands control
 * to RunEvent each tick until the elapsed time reaches the length. Timed events capture a starting
 * value in StartEvent and blend toward their target in RunEvent. SkipEvent either jumps straight
 * to the end state or does nothing, and ResetEvent clears cached references. Two events watch for
 * a hit or for proximity and then start the cutscene found on a referenced object.
 */
using System.Collections.Generic;
using BrinoVel.Utils;
using Mirror;
using UnityEngine;

namespace SolvaVo.FreeBlades {
    // SetExternalAnimationWeight
    public class CTE_GameCharacterSetExternalAnimationWeight: CutsceneTimelineEvent {
        /// <summary>
        /// Cached by Init; IsValid checks it together with gameCharacter.
        /// </summary>
        private GameObject gameObject;
        private int externalNumber;
        private float weight;
        /// <summary>
        /// Weight read in StartEvent when length is positive; RunEvent blends from this value
        /// toward weight.
        /// </summary>
        private float startWeight;
        private MassBlendType blend;
        private GameCharacter gameCharacter;

        public CTE_GameCharacterSetExternalAnimationWeight (int externalNumber, float weight, MassBlendType blend) {
            this.externalNumber = externalNumber;
            this.weight = weight;
            this.blend = blend;
        }

        /// <summary>
        /// Clears the cached target so that IsValid reports false until the next Init.
        /// </summary>
        public override void ResetEvent(GameObject ownerGameObject) {
            this.gameObject   = null;
            this.gameCharacter = null;
        }
        public override bool StartEvent(CutsceneTimeline cutsceneTimeline, CutsceneTimeline.Timeline timeline, float start, float length) {
            // ResetTimer stores start and length, which RunEvent reads back as this.start and
            // this.length.
            ResetTimer(start, length);

            // A true result means the target is unusable; returning true ends the event without
            // touching any weight.
            if (Init(cutsceneTimeline, timeline) == true) {
                return true;
            }
            // Zero or negative length applies the final weight now; a positive length only records
            // the current weight so RunEvent has a blend origin.
            if (length <= 0) {
                this.gameCharacter.SetExternalAnimationWeight(this.externalNumber, this.weight);
            } else {
                this.startWeight = this.gameCharacter.GetExternalAnimationWeight(this.externalNumber);
            }
            // True tells the timeline that the event is finished and needs no RunEvent ticks.
            return length <= 0;
        }
        public override string Info() {
            return "CTE_GameCharacterSetExternalAnimationWeight externalNumber: " + this.externalNumber + " weight: " + this.weight + " blend: " + this.blend;
        }
        /// <summary>
        /// Returns true on failure and checks in order: timeline object, GameCharacter component,
        /// then whether the external number is valid for that character. Fields keep whatever was
        /// found before a failed check.
        /// </summary>
        private bool Init (CutsceneTimeline cutsceneTimeline, CutsceneTimeline.Timeline timeline) {
            this.gameObject = timeline.GetTimelineGameObject(cutsceneTimeline);
            if (this.gameObject == null) {
                return true;
            }
            this.gameCharacter = this.gameObject.GetComponent<GameCharacter>();
            if (this.gameCharacter == null) {
                return true;
            }
            if (this.gameCharacter.IsExternalAnimatorNumberValid(this.externalNumber) == false) {
                return true;
            }
            return false;
        }
        public override bool IsValid() {
            return this.gameObject != null && this.gameCharacter != null;
        }
        /// <summary>
        /// The elapsed time is the global timer minus the event start. For example, with start 2,
        /// length 4 and _timer 3, the elapsed time is 1 and the fraction 0.25 goes to Blend with
        /// the chosen blend type; the event reports done once the elapsed time reaches 4.
        /// </summary>
        public override bool RunEvent(float _timer, float time) {
            this.timer = _timer - this.start;
            this.gameCharacter.SetExternalAnimationWeight(this.externalNumber, this.startWeight.Blend(this.weight, this.timer / this.length, this.blend));
            return this.timer >= this.length;
        }
        /// <summary>
        /// When the event is not running, Init must first resolve the target and a failure ends the
        /// skip; when it is running, the references cached by StartEvent are reused. In both cases
        /// the final weight is applied directly.
        /// </summary>
        public override bool SkipEvent(CutsceneTimeline cutsceneTimeline, CutsceneTimeline.Timeline timeline, bool IsRunning) {
            if (IsRunning == false && Init(cutsceneTimeline, timeline) == true) {
                return true;
            }
            this.gameCharacter.SetExternalAnimationWeight(this.externalNumber, this.weight);
            return true;
        }
    }

    public class CTE_GameCharacterSetExternalAnimationWeight_Factory: CutsceneTimeline.CutsceneTimelineEventFactory {
        public const int ID = 690;

        /// <summary>
        /// Reads intValues[1] as the external number, floatValues[0] as the target weight and
        /// intValues[0] cast to MassBlendType.
        /// </summary>
        public override CutsceneTimelineEvent Create(CutsceneTimeline cutsceneTimeline, CutsceneTimeline.TimelineEvent timelineEvent) {
            return new CTE_GameCharacterSetExternalAnimationWeight(
                timelineEvent.intValues[1],
                timelineEvent.floatValues[0],
                (MassBlendType)(timelineEvent.intValues[0]));
        }
    }



    // SetHealth
    public class CTE_GameCharacterSetHealth: CutsceneTimelineEvent {
        private float health;
        private bool usePercent;

        public CTE_GameCharacterSetHealth (float health, bool usePercent) {
            this.health = health;
            this.usePercent = usePercent;
        }

        /// <summary>
        /// Nothing is cached between runs, so there is nothing to clear.
        /// </summary>
        public override void ResetEvent(GameObject ownerGameObject) {
        }
        public override bool StartEvent(CutsceneTimeline cutsceneTimeline, CutsceneTimeline.Timeline timeline, float start, float length) {
            ResetTimer(start, length);

            // Health is applied inside Init, so by the time Init returns false the change has
            // already happened.
            if (Init(cutsceneTimeline, timeline) == true) {
                return true;
            }

            return length <= 0;
        }
        public override string Info() {
            return "CTE_GameCharacterSetHealth health: " + this.health + " usePercent: " + this.usePercent;
        }
        /// <summary>
        /// Applies health as a side effect of a successful lookup; a character that is not alive is
        /// left untouched and counts as a failure.
        /// </summary>
        private bool Init (CutsceneTimeline cutsceneTimeline, CutsceneTimeline.Timeline timeline) {
            GameObject gameObject = timeline.GetTimelineGameObject(cutsceneTimeline);
            if (gameObject == null) {
                return true;
            }
            GameCharacter gameCharacter = gameObject.GetComponent<GameCharacter>();
            if (gameCharacter == null) {
                return true;
            }
            if (gameCharacter.IsAlive() == false) {
                return true;
            }
            SetHealth(gameCharacter);
            return false;
        }
        /// <summary>
        /// health and usePercent are passed through unchanged to GameCharacter.SetHealth.
        /// </summary>
        private void SetHealth (GameCharacter gameCharacter) {
            gameCharacter.SetHealth(this.health, this.usePercent);
        }
        /// <summary>
        /// No references are cached, so the event reports itself valid at all times.
        /// </summary>
        public override bool IsValid() {
            return true;
        }
        /// <summary>
        /// When the event is not yet running, Init applies the health so that a skipped cutscene
        /// leaves the same end state. When it is running, health was already set at start.
        /// </summary>
        public override bool SkipEvent(CutsceneTimeline cutsceneTimeline, CutsceneTimeline.Timeline timeline, bool IsRunning) {
            if (IsRunning == false) {
                Init(cutsceneTimeline, timeline);
                return true;
            }

            return true;
        }
    }

    public class CTE_GameCharacterSetHealth_Factory: CutsceneTimeline.CutsceneTimelineEventFactory {
        public const int ID = 2370;

        /// <summary>
        /// Reads floatValues[0] as the health value and boolValues[0] as usePercent.
        /// </summary>
        public override CutsceneTimelineEvent Create(CutsceneTimeline cutsceneTimeline, CutsceneTimeline.TimelineEvent timelineEvent) {
            return new CTE_GameCharacterSetHealth(
                timelineEvent.floatValues[0],
                timelineEvent.boolValues[0]);
        }
    }


    // ShowWeapon
    public class CTE_GameCharacterShowWeapon: CutsceneTimelineEvent {
        private GameObject gameObject;
        private bool show;
        /// <summary>
        /// Selects the warp variants of the show and hide calls.
        /// </summary>
        private bool immediate;

        public CTE_GameCharacterShowWeapon (bool show, bool immediate) {
            this.show = show;
            this.immediate = immediate;
        }

        public override void ResetEvent (GameObject ownerGameObject) {
            this.gameObject = null;
        }
        public override bool StartEvent (CutsceneTimeline cutsceneTimeline, CutsceneTimeline.Timeline timeline, float start, float length) {
            ResetTimer(start, length);

            if (Init(cutsceneTimeline, timeline) == true) {
                return true;
            }

            return length <= 0;
        }
        public override string Info() {
            return "CTE_GameCharacterShowWeapon show: " + this.show + " immediate: " + this.immediate;
        }
        /// <summary>
        /// Warp calls are used when immediate is set, or when the character is not active but still
        /// alive; otherwise the plain ShowWeapon or HideWeapon call runs. For example, show true,
        /// immediate false and an inactive living character leads to ShowWeaponWarp.
        /// </summary>
        private bool Init (CutsceneTimeline cutsceneTimeline, CutsceneTimeline.Timeline timeline) {
            this.gameObject = timeline.GetTimelineGameObject(cutsceneTimeline);
            if (this.gameObject == null) {
                return true;
            }
            GameCharacter gameCharacter = this.gameObject.GetComponent<GameCharacter>();
            if (gameCharacter == null) {
                return true;
            }
            if (this.show == true) {
                if (this.immediate == true || (gameCharacter.IsActive() == false && gameCharacter.IsAlive() == true)) {
                    if (gameCharacter.ShowWeaponWarp() == true) {

                    }
                } else {
                    if (gameCharacter.ShowWeapon() == true) {

                    }
                }
            } else {
                if (this.immediate == true || (gameCharacter.IsActive() == false && gameCharacter.IsAlive() == true)) {
                    if (gameCharacter.HideWeaponWarp() == true) {

                    }
                } else {
                    gameCharacter.HideWeapon();
                }
            }
            return false;
        }
        /// <summary>
        /// If the event never started, Init performs the show or hide so the skipped state matches;
        /// a running event already did it at start.
        /// </summary>
        public override bool SkipEvent(CutsceneTimeline cutsceneTimeline, CutsceneTimeline.Timeline timeline, bool IsRunning) {
            if (IsRunning == false) {
                Init(cutsceneTimeline, timeline);
            }

            return true;
        }
    }

    public class CTE_GameCharacterShowWeapon_Factory: CutsceneTimeline.CutsceneTimelineEventFactory {
        public const int ID = 460;

        /// <summary>
        /// Builds the show variant; boolValues[0] becomes the immediate flag.
        /// </summary>
        public override CutsceneTimelineEvent Create(CutsceneTimeline cutsceneTimeline, CutsceneTimeline.TimelineEvent timelineEvent) {
            return new CTE_GameCharacterShowWeapon(
                true,
                timelineEvent.boolValues[0]);
        }
    }


    // HideWeapon
    public class CTE_GameCharacterHideWeapon_Factory: CutsceneTimeline.CutsceneTimelineEventFactory {
        public const int ID = 470;

        /// <summary>
        /// Shares the ShowWeapon event class with show set to false; boolValues[0] is again the
        /// immediate flag.
        /// </summary>
        public override CutsceneTimelineEvent Create (CutsceneTimeline cutsceneTimeline, CutsceneTimeline.TimelineEvent timelineEvent) {
            return new CTE_GameCharacterShowWeapon(
                false,
                timelineEvent.boolValues[0]);
        }
    }


    // Spawn
    public class CTE_GameCharacterSpawn: CutsceneTimelineEvent {
        private GameObject positionGameObject;
        private string prefabId;

        /// <summary>
        /// positionGameObject is the marker whose transform supplies the spawn pose; prefabId
        /// selects the prefab through PreloadManager.
        /// </summary>
        public CTE_GameCharacterSpawn (string prefabId, GameObject positionGameObject) {
            this.prefabId = prefabId;
            this.positionGameObject = positionGameObject;
        }

        /// <summary>
        /// Nothing is cached between runs, so there is nothing to clear.
        /// </summary>
        public override void ResetEvent (GameObject ownerGameObject) {
        }
        public override bool StartEvent (CutsceneTimeline cutsceneTimeline, CutsceneTimeline.Timeline timeline, float start, float length) {
            ResetTimer(start, length);

            if (Init(cutsceneTimeline, timeline) == true) {
                return true;
            }

            return length <= 0;
        }
        public override string Info() {
            return "CTE_GameCharacterSpawn prefabId: " + this.prefabId;
        }
        /// <summary>
        /// Fails when there is no marker or no prefab for the id. Otherwise it spawns through
        /// PreloadManager, copies the marker's world position and rotation, activates the object
        /// and binds it to the timeline with SetTimelineGameObject.
        /// </summary>
        private bool Init (CutsceneTimeline cutsceneTimeline, CutsceneTimeline.Timeline timeline) {
            if (this.positionGameObject == null) {
                return true;
            }
            
            GameObject gameObject = PreloadManager.GetGameCharacterPrefab(this.prefabId);
            if (gameObject == null) {
                return true;
            }

            Transform positionGameObjectTransform = this.positionGameObject.transform;
            GameObject spawnedGameObject = PreloadManager.Spawn(gameObject);
            spawnedGameObject.transform.position = positionGameObjectTransform.position;
            spawnedGameObject.transform.rotation = positionGameObjectTransform.rotation;

            if (spawnedGameObject != null) {
                MassUtils.SetActive(spawnedGameObject, true);
                // Binding the spawned object lets other events that resolve the timeline's object
                // through GetTimelineGameObject act on this character.
                timeline.SetTimelineGameObject(cutsceneTimeline, spawnedGameObject);
            } else {
                return true;
            }
            return false;
        }
        /// <summary>
        /// A skip before start still spawns, so the character exists after a skipped cutscene; a
        /// running event already spawned at start.
        /// </summary>
        public override bool SkipEvent (CutsceneTimeline cutsceneTimeline, CutsceneTimeline.Timeline timeline, bool IsRunning) {
            if (IsRunning == false) {
                Init(cutsceneTimeline, timeline);

                return true;
            }
            return true;
        }
    }
    
    public class CTE_GameCharacterSpawn_Factory: CutsceneTimeline.CutsceneTimelineEventFactory {
        public const int ID = 2090;

        /// <summary>
        /// Reads stringValues[0] as the prefab id and gameObjectValues[0] as the position marker.
        /// </summary>
        public override CutsceneTimelineEvent Create (CutsceneTimeline cutsceneTimeline, CutsceneTimeline.TimelineEvent timelineEvent) {
            return new CTE_GameCharacterSpawn(
                timelineEvent.stringValues[0],
                timelineEvent.gameObjectValues[0]);
        }
    }

    // StartAnimation
    public class CTE_GameCharacterStartAnimation: CutsceneTimelineEvent {
        private GameObject gameObject;
        /// <summary>
        /// Resolved from layerName on each Init through GetAnimatorLayerHash; a negative value
        /// means the layer was not found and aborts the event.
        /// </summary>
        private int layerNumber;
        private string layerName;
        private string animationName;
        private float crossfadeTime;
        private float normalizedTime;
        private GameCharacter gameCharacter;

        public CTE_GameCharacterStartAnimation (string layerName, string animationName, float crossfadeTime, float normalizedTime) {
            this.layerName = layerName;
            this.animationName = animationName;
            this.crossfadeTime = crossfadeTime;
            this.normalizedTime = normalizedTime;
        }

        public override void ResetEvent(GameObject ownerGameObject) {
            this.gameObject = null;
            this.gameCharacter = null;
        }
        /// <summary>
        /// The animation is started only after Init has resolved the character and layer number.
        /// </summary>
        public override bool StartEvent(CutsceneTimeline cutsceneTimeline, CutsceneTimeline.Timeline timeline, float start, float length) {
            ResetTimer(start, length);

            if (Init(cutsceneTimeline, timeline) == true) {
                return true;
            }
            this.gameCharacter.StartLayerAnimation(this.layerNumber, this.animationName, this.crossfadeTime, this.normalizedTime);
            return length <= 0;
        }
        public override string Info() {
            return
                "CTE_GameCharacterStartAnimation layerName: " + this.layerName +
                " animationName: " + this.animationName +
                " crossfadeTime: " + this.crossfadeTime +
                " normalizedTime: " + this.normalizedTime;
        }
        /// <summary>
        /// An empty or null animation name fails before any lookup. Then the timeline object, the
        /// GameCharacter component and the layer are checked in turn.
        /// </summary>
        private bool Init (CutsceneTimeline cutsceneTimeline, CutsceneTimeline.Timeline timeline) {
            this.gameObject = timeline.GetTimelineGameObject(cutsceneTimeline);
            if (string.IsNullOrEmpty(this.animationName)) {
                return true;
            }
            if (this.gameObject == null) {
                return true;
            }
            this.gameCharacter = this.gameObject.GetComponent<GameCharacter>();
            if (this.gameCharacter == null) {
                return true;
            }
            this.layerNumber = this.gameCharacter.GetAnimatorLayerHash(this.layerName);
            if (this.layerNumber < 0) {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Skipping never starts the animation.
        /// </summary>
        public override bool SkipEvent(CutsceneTimeline cutsceneTimeline, CutsceneTimeline.Timeline timeline, bool IsRunning) {
            return true;
        }
    }


    public class CTE_GameCharacterStartAnimation_Factory: CutsceneTimeline.CutsceneTimelineEventFactory {
        public const int ID = 260;

        public override CutsceneTimelineEvent Create (CutsceneTimeline cutsceneTimeline, CutsceneTimeline.TimelineEvent timelineEvent) {
            // Reads stringValues[1] as the layer name and stringValues[0] as the animation name,
            // then floatValues[0] as crossfade time and floatValues[1] as normalized time.
            return new CTE_GameCharacterStartAnimation(
                timelineEvent.stringValues[1],
                timelineEvent.stringValues[0],
                timelineEvent.floatValues[0],
                timelineEvent.floatValues[1]);
        }
    }

    // StartCustomFaceVolume
    public class CTE_GameCharacterStartCustomFaceVolume: CutsceneTimelineEvent {
        private GameObject gameObject;
        private float volume;
        /// <summary>
        /// Volume read at start when length is positive; RunEvent blends from it.
        /// </summary>
        private float startVolume;
        private ITalkTarget iTalkTarget;

        public CTE_GameCharacterStartCustomFaceVolume (float volume) {
            this.volume = volume;
        }

        public override void ResetEvent(GameObject ownerGameObject) {
            this.gameObject   = null;
            this.iTalkTarget = null;
        }
        public override bool StartEvent(CutsceneTimeline cutsceneTimeline, CutsceneTimeline.Timeline timeline, float start, float length) {
            ResetTimer(start, length);

            if (Init(cutsceneTimeline, timeline) == true) {
                return true;
            }
            if (length <= 0) {
                this.iTalkTarget.SetFaceVolume(this.volume);
            } else {
                this.startVolume = this.iTalkTarget.GetFaceVolume();
            }
            return length <= 0;
        }
        public override string Info() {
            return "CTE_GameCharacterStartCustomFaceVolume volume: " + this.volume;
        }
        /// <summary>
        /// Looks up the ITalkTarget interface on the timeline object; a missing object or component
        /// fails the event.
        /// </summary>
        private bool Init (CutsceneTimeline cutsceneTimeline, CutsceneTimeline.Timeline timeline) {
            this.gameObject = timeline.GetTimelineGameObject(cutsceneTimeline);
            if (this.gameObject == null) {
                return true;
            }
            this.iTalkTarget = this.gameObject.GetComponent<ITalkTarget>();
            if (this.iTalkTarget == null) {
                return true;
            }
            return false;
        }
        public override bool IsValid() {
            return this.gameObject != null && this.iTalkTarget != null;
        }
        /// <summary>
        /// Always blends linearly. For example, with startVolume 0, volume 1, length 2 and 0.5
        /// seconds elapsed, the fraction 0.25 goes to Blend; the event ends once the elapsed time
        /// reaches 2.
        /// </summary>
        public override bool RunEvent(float _timer, float time) {
            this.timer = _timer - this.start;
            this.iTalkTarget.SetFaceVolume(this.startVolume.Blend(this.volume, this.timer / this.length, MassBlendType.Linear));
            return this.timer >= this.length;
        }
        /// <summary>
        /// When the event is not running, it resolves the target first and ends if that fails; then
        /// it applies the final volume directly.
        /// </summary>
        public override bool SkipEvent(CutsceneTimeline cutsceneTimeline, CutsceneTimeline.Timeline timeline, bool IsRunning) {
            if (IsRunning == false && Init(cutsceneTimeline, timeline) == true) {
                return true;
            }
            this.iTalkTarget.SetFaceVolume(this.volume);
            return true;
        }
    }

    public class CTE_GameCharacterStartCustomFaceVolume_Factory: CutsceneTimeline.CutsceneTimelineEventFactory {
        public const int ID = 2140;

        public override CutsceneTimelineEvent Create (CutsceneTimeline cutsceneTimeline, CutsceneTimeline.TimelineEvent timelineEvent) {
            // floatValues[0] is the target face volume.
            return new CTE_GameCharacterStartCustomFaceVolume(
                timelineEvent.floatValues[0]);
        }
    }

    // StopCustomFaceVolume
    public class CTE_GameCharacterStopCustomFaceVolume: CutsceneTimelineEvent {
        private GameObject gameObject;
        /// <summary>
        /// Not set by the constructor; filled from GetFaceDefaultVolume at start and again on skip.
        /// </summary>
        private float volume;
        private float startVolume;
        private ITalkTarget iTalkTarget;

        public CTE_GameCharacterStopCustomFaceVolume () {
        }

        public override void ResetEvent (GameObject ownerGameObject) {
            this.gameObject   = null;
            this.iTalkTarget = null;
        }
        public override bool StartEvent (CutsceneTimeline cutsceneTimeline, CutsceneTimeline.Timeline timeline, float start, float length) {
            ResetTimer(start, length);

            if (Init(cutsceneTimeline, timeline) == true) {
                return true;
            }
            // The default is read after Init on every start, so the target reflects the default at
            // that moment rather than at construction.
            this.volume = this.iTalkTarget.GetFaceDefaultVolume();
            if (length <= 0) {
                this.iTalkTarget.SetFaceVolume(this.volume);
            } else {
                this.startVolume = this.iTalkTarget.GetFaceVolume();
            }
            return length <= 0;
        }
        public override string Info() {
            return "CTE_GameCharacterStopCustomFaceVolume";
        }
        private bool Init (CutsceneTimeline cutsceneTimeline, CutsceneTimeline.Timeline timeline) {
            this.gameObject = timeline.GetTimelineGameObject(cutsceneTimeline);
            if (this.gameObject == null) {
                return true;
            }
            this.iTalkTarget = this.gameObject.GetComponent<ITalkTarget>();
            if (this.iTalkTarget == null) {
                return true;
            }
            return false;
        }
        public override bool IsValid() {
            return this.gameObject != null && this.iTalkTarget != null;
        }
        /// <summary>
        /// Linear blend from the volume captured at start toward the default read at start, ending
        /// when the elapsed time reaches the length.
        /// </summary>
        public override bool RunEvent(float _timer, float time) {
            this.timer = _timer - this.start;
            this.iTalkTarget.SetFaceVolume(this.startVolume.Blend(this.volume, this.timer / this.length, MassBlendType.Linear));
            return this.timer >= this.length;
        }
        public override bool SkipEvent(CutsceneTimeline cutsceneTimeline, CutsceneTimeline.Timeline timeline, bool IsRunning) {
            if (IsRunning == false && Init(cutsceneTimeline, timeline) == true) {
                return true;
            }
            // Reads the default again because a skip before start never ran StartEvent, which
            // leaves volume unset.
            this.volume = this.iTalkTarget.GetFaceDefaultVolume();
            this.iTalkTarget.SetFaceVolume(this.volume);
            return true;
        }
    }

    public class CTE_GameCharacterStopCustomFaceVolume_Factory: CutsceneTimeline.CutsceneTimelineEventFactory {
        public const int ID = 2150;

        public override CutsceneTimelineEvent Create (
            CutsceneTimeline cutsceneTimeline,
            CutsceneTimeline.TimelineEvent timelineEvent)
        {
            // Takes no parameters from the timeline event.
            return new CTE_GameCharacterStopCustomFaceVolume();
        }
    }

    // StartCustomKnockdown
    public class CTE_GameCharacterStartCustomKnockdown: CutsceneTimelineEvent {
        private GameObject gameObject;
        private float Force;
        private float ForceUp;
        private bool KnockdownTwirl;
        private bool KnockdownLaunch;
        private float knockdownStayTime;
        /// <summary>
        /// Cast from an int in the factory; no range check is made here.
        /// </summary>
        private GameCharacter.KnockdownPhase knockdownPhase;
        private GameCharacter gameCharacter;

        public CTE_GameCharacterStartCustomKnockdown (
             float Force,
             float ForceUp,
             bool KnockdownTwirl,
             bool KnockdownLaunch,
             float knockdownStayTime,
             GameCharacter.KnockdownPhase knockdownPhase
        ) {
            this.Force = Force;
            this.ForceUp = ForceUp;
            this.KnockdownTwirl = KnockdownTwirl;
            this.KnockdownLaunch = KnockdownLaunch;
            this.knockdownStayTime = knockdownStayTime;
            this.knockdownPhase = knockdownPhase;
        }
        
        public override void ResetEvent(GameObject ownerGameObject) {
            this.gameObject   = null;
            this.gameCharacter = null;
        }
        public override bool StartEvent(CutsceneTimeline cutsceneTimeline, CutsceneTimeline.Timeline timeline, float start, float length) {
            ResetTimer(start, length);

            if (Init(cutsceneTimeline, timeline) == true) {
                return true;
            }
            // Only the magnitude of Force is passed, and its sign becomes the two bool arguments.
            // For example, Force -5 sends 5 with false, false, while Force 5 or 0 sends the value
            // with true, true.
            this.gameCharacter.ForceStartCustomKnockdown(
                this.Force < 0 ? -this.Force : this.Force,
                this.ForceUp,
                this.Force >= 0,
                this.Force >= 0,
                this.KnockdownTwirl,
                this.KnockdownLaunch,
                this.knockdownStayTime,
                this.knockdownPhase);
            return length <= 0;
        }
        public override string Info() {
            return
                "CTE_GameCharacterStartCustomKnockdown " +
                "Force: " + this.Force +
                " ForceUp: " + this.ForceUp +
                " KnockdownTwirl: " + this.KnockdownTwirl +
                " KnockdownLaunch: " + this.KnockdownLaunch +
                " knockdownStayTime: " + this.knockdownStayTime +
                " knockdownPhase: " + this.knockdownPhase;
        }
        /// <summary>
        /// Fails when the timeline object or its GameCharacter is missing.
        /// </summary>
        private bool Init (CutsceneTimeline cutsceneTimeline, CutsceneTimeline.Timeline timeline) {
            this.gameObject = timeline.GetTimelineGameObject(cutsceneTimeline);
            if (this.gameObject == null) {
                return true;
            }
            this.gameCharacter = this.gameObject.GetComponent<GameCharacter>();
            if (this.gameCharacter == null) {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Skipping never applies the knockdown.
        /// </summary>
        public override bool SkipEvent(CutsceneTimeline cutsceneTimeline, CutsceneTimeline.Timeline timeline, bool IsRunning) {
            return true;
        }
    }

    public class CTE_GameCharacterStartCustomKnockdown_Factory: CutsceneTimeline.CutsceneTimelineEventFactory {
        public const int ID = 2570;
        /// <summary>
        /// These constants name indexes into the timeline event's float, bool and int arrays, so
        /// the factory reads them by meaning rather than by position.
        /// </summary>
        public const int ForceFloatParameter             = 0;
        public const int ForceUpFloatParameter           = 1;
        public const int KnockdownStayTimeFloatParameter = 2;

        public const int KnockdownTwirlBoolParameter     = 0;
        public const int KnockdownLaunchBoolParameter    = 1;

        public const int KnockdownPhaseIntParameter      = 0;


        public override CutsceneTimelineEvent Create (CutsceneTimeline cutsceneTimeline, CutsceneTimeline.TimelineEvent timelineEvent) {
            return new CTE_GameCharacterStartCustomKnockdown(
                timelineEvent.floatValues[ForceFloatParameter],
                timelineEvent.floatValues[ForceUpFloatParameter],
                timelineEvent.boolValues[KnockdownTwirlBoolParameter],
                timelineEvent.boolValues[KnockdownLaunchBoolParameter],
                timelineEvent.floatValues[KnockdownStayTimeFloatParameter],
                (GameCharacter.KnockdownPhase)(timelineEvent.intValues[KnockdownPhaseIntParameter]));
        }
    }

    // StartCutsceneOnHit
    public class CTE_GameCharacterStartCutsceneOnHit: CutsceneTimelineEvent {
        private GameObject gameObject;
        private GameCharacter gameCharacter;
        private CutsceneTimeline cutsceneTimeline;
        private GameObject cutsceneGameObject;
        /// <summary>
        /// Set by the ActionHit callback and polled by RunEvent; cleared at every start.
        /// </summary>
        private bool hit;

        public CTE_GameCharacterStartCutsceneOnHit (GameObject cutsceneGameObject) {
            this.cutsceneGameObject = cutsceneGameObject;
        }

        /// <summary>
        /// The handler is unregistered on reset, before gameObject is cleared, as IsValid needs it.
        /// </summary>
        public override void ResetEvent(GameObject ownerGameObject) {
            UnregisterActionHit();
            this.gameObject   = null;
            this.cutsceneTimeline = null;
        }
        public override bool StartEvent(CutsceneTimeline cutsceneTimeline, CutsceneTimeline.Timeline timeline, float start, float length) {
            // Cleared before Init so that a hit left over from an earlier run cannot trigger this
            // run.
            this.hit = false;
            ResetTimer(start, length);

            if (Init(cutsceneTimeline, timeline) == true) {
                return true;
            }
            // Kept so StartCutscene can pass the current timeline to CutsceneBase.StartCutscene.
            this.cutsceneTimeline = cutsceneTimeline;
            // With zero or negative length there is no window, so no handler is registered and the
            // event ends immediately.
            if (length <= 0) {
            } else {
                RegisterActionHit();
            }
            return length <= 0;
        }
        /// <summary>
        /// Guarded by IsValid so registration only happens with a resolved character.
        /// </summary>
        private void RegisterActionHit () {
            if (IsValid() == true) {
                this.gameCharacter.RegisterActionHit(ActionHit);
            }
        }
        private void UnregisterActionHit () {
            if (IsValid() == true) {
                this.gameCharacter.UnregisterActionHit(ActionHit);
            }
        }
        /// <summary>
        /// Any hit type counts; the callback only raises the flag, and RunEvent acts on it on its
        /// next tick.
        /// </summary>
        private void ActionHit (int hitType) {
            this.hit = true;
        }

        public override string Info () {
            return
                "CTE_GameCharacterStartCutsceneOnHit";
        }
        public override bool IsValid() {
            return this.gameObject != null && this.gameCharacter != null;
        }
        /// <summary>
        /// Fails when the timeline object, its GameCharacter or the cutscene object is missing.
        /// </summary>
        private bool Init (CutsceneTimeline cutsceneTimeline, CutsceneTimeline.Timeline timeline) {
            this.gameObject = timeline.GetTimelineGameObject(cutsceneTimeline);
            if (this.gameObject == null) {
                return true;
            }
            this.gameCharacter = this.gameObject.GetComponent<GameCharacter>();
            if (this.gameCharacter == null) {
                return true;
            }
            if (this.cutsceneGameObject == null) {
                return true;
            }
            return false;
        }
        /// <summary>
        /// The hit is checked before the timeout, so a hit seen on the final tick still starts the
        /// cutscene. The handler is unregistered before any return so it cannot fire after the
        /// event ends.
        /// </summary>
        public override bool RunEvent (float _timer, float time) {
            this.timer = _timer - this.start;
            if (this.hit == true) {
                UnregisterActionHit();
                StartCutscene();
                return true;
            } else if (this.timer >= this.length) {
                UnregisterActionHit();
                return true;
            }
            return false;
        }
        /// <summary>
        /// Returns true when the referenced object has no CutsceneBase; otherwise it starts that
        /// cutscene with the current timeline.
        /// </summary>
        private bool StartCutscene () {
            CutsceneBase cutsceneTimeline = this.cutsceneGameObject.GetComponent<CutsceneBase>();
            if (cutsceneTimeline == null) {
                return true;
            }
            CutsceneBase.StartCutscene(cutsceneTimeline, this.cutsceneTimeline);
            return false;
        }
        /// <summary>
        /// A running event unregisters its handler so the callback does not outlive the event;
        /// skipping never starts the cutscene.
        /// </summary>
        public override bool SkipEvent (CutsceneTimeline cutsceneTimeline, CutsceneTimeline.Timeline timeline, bool IsRunning) {
            if (IsRunning == true) {
                UnregisterActionHit();
            }
            return true;
        }
    }

    public class CTE_GameCharacterStartCutsceneOnHit_Factory: CutsceneTimeline.CutsceneTimelineEventFactory {
        public const int ID = 800;

        public override CutsceneTimelineEvent Create (CutsceneTimeline cutsceneTimeline, CutsceneTimeline.TimelineEvent timelineEvent) {
            // gameObjectValues[0] is the object holding the CutsceneBase to start.
            return new CTE_GameCharacterStartCutsceneOnHit(
                timelineEvent.gameObjectValues[0]);
        }
    }

    // StartCutsceneOnProximity
    public class CTE_GameCharacterStartCutsceneOnProximity: CutsceneTimelineEvent {
        protected GameObject gameObject;
        protected GameCharacter gameCharacter;
        protected CutsceneTimeline cutsceneTimeline;
        protected GameObject cutsceneGameObject;
        protected float distance;

        public CTE_GameCharacterStartCutsceneOnProximity (GameObject cutsceneGameObject, float distance) {
            this.cutsceneGameObject = cutsceneGameObject;
            this.distance = distance;
        }

        public override void ResetEvent (GameObject ownerGameObject) {
            this.gameObject   = null;
            this.cutsceneTimeline = null;
        }
        /// <summary>
        /// Unlike the hit variant, nothing is registered; detection happens only by polling in
        /// RunEvent.
        /// </summary>
        public override bool StartEvent (CutsceneTimeline cutsceneTimeline, CutsceneTimeline.Timeline timeline, float start, float length) {
            ResetTimer(start, length);

            if (Init(cutsceneTimeline, timeline) == true) {
                return true;
            }
            this.cutsceneTimeline = cutsceneTimeline;
            return length <= 0;
        }
        public override string Info () {
            return "CTE_GameCharacterStartCutsceneOnProximity distance: " + this.distance;
        }
        public override bool IsValid () {
            return this.gameObject != null && this.gameCharacter != null;
        }
        private bool Init (CutsceneTimeline cutsceneTimeline, CutsceneTimeline.Timeline timeline) {
            this.gameObject = timeline.GetTimelineGameObject(cutsceneTimeline);
            if (this.gameObject == null) {
                return true;
            }
            this.gameCharacter = this.gameObject.GetComponent<GameCharacter>();
            if (this.gameCharacter == null) {
                return true;
            }
            if (this.cutsceneGameObject == null) {
                return true;
            }
            return false;
        }
        /// <summary>
        /// The timeout is checked first, so no proximity test runs on the tick where the window
        /// expires.
        /// </summary>
        public override bool RunEvent (float _timer, float time) {
            this.timer = _timer - this.start;
            if (this.timer >= this.length) {
                return true;
            }

            // Seed for the closest gap, larger than the threshold for any non-negative distance.
            // For example, distance 2 gives a seed of 21, so characters with a gap of 21 or more
            // never update it.
            float distanceBest = 1 + this.distance * 10;

            Vector3 position = this.gameCharacter.GetPosition();

            Vector3 center = this.gameCharacter.CharacterColliderCenter;

            Vector3 otherPosition;
            Vector3 otherCenter;
            float radius = this.gameCharacter.CharacterColliderRadius;
            float height = this.gameCharacter.CharacterColliderHeight;
            float otherRadius;
            float otherHeight;


            List<ITargetable> gameCharacters = GameManager.GetGameCharacters();
            // Walks the list from GameManager backwards and skips dead characters and the
            // character itself.
            for (int i = gameCharacters.Count - 1; i >= 0; i -= 1) {
                if (gameCharacters[i].IsAlive() == true && gameCharacters[i].gameObject != this.gameCharacter.gameObject) {
                    otherPosition = gameCharacters[i].GetPosition();
                    otherCenter = gameCharacters[i].GetCharacterColliderCenter();
                    otherRadius = gameCharacters[i].GetCharacterColliderRadius();
                    otherHeight = gameCharacters[i].GetCharacterColliderHeight();


                    // Offset between the two collider centers in world space.
                    Vector3 distanceBetween = (position + center) - (otherPosition + otherCenter);
                    // Horizontal gap: the XZ length of the offset minus both radii. For example,
                    // an offset of (3, 0, 4) with radii 0.5 and 0.5 gives 5 - 1 = 4.
                    float distanceRadius = (new Vector2(distanceBetween.x, distanceBetween.z)).magnitude - radius - otherRadius;
                    // Vertical gap: the absolute height offset minus half the summed heights. For
                    // example, a y offset of 1 with heights 2 and 2 gives 1 - 2 = -1.
                    float distanceHeight = Mathf.Abs(distanceBetween.y) - 0.5f * (height + otherHeight);

                    // The larger of the two gaps is taken as the separation; it is negative only
                    // when the shapes overlap on both axes. The example above gives max(4, -1) =
                    // 4, which triggers when distance is 4 or more.
                    float distance = Mathf.Max(distanceRadius, distanceHeight);

                    // The threshold is only tested when a new closest gap is found. The first
                    // character within distance starts the cutscene and ends the event.
                    if (distanceBest > distance) {
                        distanceBest = distance;
                        if (distanceBest <= this.distance && distanceBest <= this.distance) {
                            StartCutscene();
                            return true;
                        }
                    }
                }
            }

            return false;
        }
        /// <summary>
        /// Returns true when the referenced object has no CutsceneBase; otherwise it starts that
        /// cutscene with the timeline stored at start.
        /// </summary>
        protected bool StartCutscene () {
            CutsceneBase cutsceneTimeline = this.cutsceneGameObject.GetComponent<CutsceneBase>();
            if (cutsceneTimeline == null) {
                return true;
            }
            CutsceneBase.StartCutscene(cutsceneTimeline, this.cutsceneTimeline);
            return false;
        }
        /// <summary>
        /// Skipping performs no proximity test and starts no cutscene.
        /// </summary>
        public override bool SkipEvent (CutsceneTimeline cutsceneTimeline, CutsceneTimeline.Timeline timeline, bool IsRunning) {
            return true;
        }
    }
}
