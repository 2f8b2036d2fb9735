/*
 * Moves a game character toward another object's transform during a cutscene event, following the
 * target if it moves while the event runs. Init resolves the timeline object, its GameCharacter
 * and the target object chosen by targetGameObjectType. StartEvent stores the start point,
 * RunEvent steers with forced velocity toward a point sliding along the blend curve, and SkipEvent
 * snaps to the end state. The protected fields carry this state between calls and are reused by a
 * subclass that overrides RunEvent and Info. With doNotStop set, arriving, overshooting or running
 * out of time leave the last velocity in place instead of halting and turning the character.
 */
using UnityEngine;
using static CutsceneTimeline;
using BrinoVel.Utils;

namespace SolvaVo.FreeBlades
{
    public class CTE_GameCharacterMoveToTransform : CutsceneTimelineEvent
    {
        public CTE_GameCharacterMoveToTransform(
            TimelineGameObjectType targetGameObjectType,
            GameObject targetGameObject,
            MassBlendType blend,
            float distanceMin,
            GameCharacterFacing facing,
            bool lockDirection,
            bool doNotStop) : base()
        {
            this.targetGameObjectType = targetGameObjectType;
            this.targetGameObject = targetGameObject;
            this.blend = blend;
            this.distanceMin = distanceMin;
            this.facing = facing;
            this.lockDirection = lockDirection;
            this.doNotStop = doNotStop;
        }

        /// <summary>
        /// Clears every cached reference, so IsValid fails until Init runs again.
        /// </summary>
        override public void ResetEvent(GameObject ownerGameObject)
        {
            gameObject = null;
            gameCharacter = null;
            moveToTransform = null;
            moveToGameObject = null;
        }

        override public bool StartEvent(CutsceneTimeline cutsceneTimeline, Timeline timeline, float start, float length)
        {
            ResetTimer(start, length);

            if (Init(cutsceneTimeline, timeline))
            {
                return true;
            }

            // Call the event only once if there is NO LENGTH
            if (length <= 0)
            {
                // Snaps to the target's position at this moment, since zero length leaves no blend
                // to run.
                gameCharacter.SetPositionImmediate(moveToTransform.position);
                gameCharacter.ForceMoveVelocity(Vector3.zero, 0);
                CutsceneTimeline.StartGameCharacterFacing(gameCharacter, facing);
                return true;
            }

            // Fixed start point for the whole event, while the end point is re-read from the
            // target transform every frame.
            startPosition = gameObject.transform.position;
            activeSpeed = 0;

            return (length <= 0);
        }

        override public string Info()
        {
            return "CTE_GameCharacterMoveToTransform blend: " + blend + " distanceMin: " + distanceMin + " facing: " + facing + " lockDirection: " + lockDirection + " targetGameObjectType: " + targetGameObjectType;
        }

        /// <summary>
        /// Returns true on failure: no timeline object, no GameCharacter on it, or no target found
        /// for targetGameObjectType and targetGameObject. moveToTransform is set only after all
        /// three checks pass.
        /// </summary>
        private bool Init(CutsceneTimeline cutsceneTimeline, Timeline timeline)
        {
            gameObject = timeline.GetTimelineGameObject(cutsceneTimeline);
            if (gameObject == null)
            {
                return true;
            }

            // Check GameCharacter property
            gameCharacter = gameObject.GetComponent<GameCharacter>();
            if (gameCharacter == null)
            {
                return true;
            }

            // Check target
            moveToGameObject = Timeline.GetTimelineGameObjectTarget(targetGameObject, targetGameObjectType, cutsceneTimeline);

            if (moveToGameObject == null)
            {
                return true;
            }

            // Store target transform
            moveToTransform = moveToGameObject.transform;

            return false;
        }

        /// <summary>
        /// Not running means StartEvent never resolved the references, so Init does it here and a
        /// failure ends the skip. The character is then placed on the target, stopped and turned,
        /// and true ends the event.
        /// </summary>
        override public bool SkipEvent(CutsceneTimeline cutsceneTimeline, Timeline timeline, bool IsRunning)
        {
            if (!IsRunning)
            {
                if (Init(cutsceneTimeline, timeline))
                {
                    return true;
                }
            }

            gameCharacter.SetPositionImmediate(moveToTransform.position);
            gameCharacter.ForceMoveVelocity(Vector3.zero, 0);
            CutsceneTimeline.StartGameCharacterFacing(gameCharacter, facing);
            return true;
        }

        /// <summary>
        /// All four references must be present; they are the ones RunEvent and SkipEvent
        /// dereference.
        /// </summary>
        override public bool IsValid()
        {
            if (gameObject == null)
            {
                return false;
            }

            if (gameCharacter == null)
            {
                return false;
            }

            if (moveToGameObject == null)
            {
                return false;
            }

            if (moveToTransform == null)
            {
                return false;
            }

            return true;
        }

        override public bool RunEvent(float _timer, float time)
        {

            // Force to move as indicate timeline parameter
            gameCharacter.SetMoveDirectionLocked(lockDirection);


            // Time since this event's start, making timer / length the blend fraction.
            timer = _timer - start;


            // Update position + vector
            Vector3 currMoveToTransformPosition = moveToTransform.position;

            // Force position to desired height
            startPosition.y = currMoveToTransformPosition.y;
            // The target is read each frame, so a moving target shifts both the end of the blend
            // curve and this start-to-target direction, which the overshoot test compares against.
            Vector3 initialMoveVector = currMoveToTransformPosition - startPosition;

            // Animation ended? Finish updating, apply velocity and exit event
            if (timer >= length)
            {
                // With doNotStop the character keeps its last forced velocity and facing after the
                // event ends.
                if (!doNotStop)
                {
                    gameCharacter.ForceMoveVelocity(Vector3.zero, 0);
                    CutsceneTimeline.StartGameCharacterFacing(gameCharacter, facing);
                }

                return true;
            }

            Vector3 curGameCharacterPosition = gameObject.transform.position;
            curGameCharacterPosition.y = currMoveToTransformPosition.y;
            Vector3 moveVector = currMoveToTransformPosition - curGameCharacterPosition;
            // Within distanceMin the event keeps running (false) and, unless doNotStop is set,
            // holds the character still until time is up.
            if (moveVector.magnitude <= distanceMin)
            {
                if (!doNotStop)
                {
                    gameCharacter.ForceMoveVelocity(Vector3.zero, 0);
                    CutsceneTimeline.StartGameCharacterFacing(gameCharacter, facing);
                }

                return false;
            }


            // Update blended position + vector
            Vector3 blendedTargetPosition = MassBlendTypeUtils.Blend(startPosition, currMoveToTransformPosition, timer / length, blend);
            Vector3 targetMoveVector = blendedTargetPosition - curGameCharacterPosition;
            targetMoveVector.y = 0;

            // Stop the movement if we are going to overrange
            float directionFactor = Vector3.Dot(moveVector, initialMoveVector);
            // Negative means the character has passed the target relative to the start-to-target
            // direction. Being ahead of the blend curve does not stop it here; that case is
            // handled by the else branch below.
            if (directionFactor < 0)
            {
                if (!doNotStop)
                {
                    gameCharacter.ForceMoveVelocity(Vector3.zero, 0);
                    CutsceneTimeline.StartGameCharacterFacing(gameCharacter, facing);
                }
                return false;
            }

            // Calculate velocity
            float smooth = Mathf.Min(0.1f, timer);
            float speedAcceleration = 5;

            // Velocity comes from the curve's travel over the last smooth seconds, capped at 0.1;
            // when timer is 0, smooth is 0 and no velocity is computed.
            if (smooth > 0)
            {

                Vector3 prevPosition = MassBlendTypeUtils.Blend(startPosition, currMoveToTransformPosition, (timer - smooth) / length, blend);
                float dist = (blendedTargetPosition - prevPosition).magnitude;
                // When the scheduled point is ahead, activeSpeed ramps toward the gap by 5 units
                // per second of time and is added as extra distance. Otherwise it decays toward
                // zero, and only the curve's own travel drives the speed.
                if (Vector3.Dot(moveVector, targetMoveVector) > 0)
                {
                    activeSpeed = Mathf.MoveTowards(activeSpeed, targetMoveVector.magnitude, speedAcceleration * time);
                    dist += activeSpeed;
                }
                else
                {
                    activeSpeed = Mathf.MoveTowards(activeSpeed, 0, speedAcceleration * time);
                }

                float velocity = dist / smooth;
                // Caps the result at five times the character's maximum movement speed; for
                // example, a maximum of 4 gives a cap of 20, so a computed 35 becomes 20.
                float velocityMax = gameCharacter.GetMovementSpeedValueMax() * speedAcceleration;
                velocity = Mathf.Min(velocity, velocityMax);
                gameCharacter.ForceMoveVelocity(moveVector, velocity);
            }
            else if (!doNotStop)
            {
                // IS not smooth, so force the position
                gameCharacter.ForceMoveVelocity(Vector3.zero, 0);
            }
            return false;
        }

        protected GameObject gameObject = null;
        protected GameCharacter gameCharacter = null;
        protected Transform moveToTransform = null;
        protected GameObject moveToGameObject = null;

        /// <summary>
        /// Its y is overwritten with the target height each frame in RunEvent, so distances stay
        /// horizontal.
        /// </summary>
        protected Vector3 startPosition = new Vector3(0, 0, 0);
        protected MassBlendType blend = MassBlendType.Linear;
        protected float distanceMin = 0;
        protected GameCharacterFacing facing = GameCharacterFacing.None;
        /// <summary>
        /// Catch-up speed kept between RunEvent calls and reset in StartEvent.
        /// </summary>
        protected float activeSpeed = 0;
        protected bool lockDirection = false;
        /// <summary>
        /// When true, arrival, overshoot, time-out and the zero-smooth frame all leave the current
        /// velocity untouched.
        /// </summary>
        protected bool doNotStop = false;

        /// <summary>
        /// Together with targetGameObject, decides which object Init treats as the target.
        /// </summary>
        protected TimelineGameObjectType targetGameObjectType = TimelineGameObjectType.UseExistingGameObject;
        protected GameObject targetGameObject = null;

    } // class CTE_GameCharacterMoveToTransform 

} // namespace SolvaVo.FreeBlades
