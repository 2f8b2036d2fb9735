/*
 * Moves a game character toward another object's transform at a fixed speed during a cutscene
 * event, instead of along a blend curve. Init resolves the timeline object, its GameCharacter and
 * the target, and also refuses characters that are not alive or not active; IsValid repeats these
 * checks. RunEvent re-reads the target each frame and pushes the character at the configured
 * speed. It ends the event by returning true as soon as the character arrives, overshoots or runs
 * out of time, each time through StopMovement. SkipEvent places the character on the target
 * directly.
 */
using UnityEngine;
using static CutsceneTimeline;

namespace SolvaVo.FreeBlades
{
    public class CTE_GameCharacterMoveToTransformWithSpeed : CutsceneTimelineEvent
    {
        public CTE_GameCharacterMoveToTransformWithSpeed(
            TimelineGameObjectType targetGameObjectType,
            GameObject targetGameObject,
            float distanceMin,
            GameCharacterFacing facing,
            float speed,
            bool lockDirection,
            bool forcePrecise) : base()
        {
            this.targetGameObjectType = targetGameObjectType;
            this.targetGameObject = targetGameObject;
            this.distanceMin = distanceMin;
            this.facing = facing;
            this.speed = speed;
            this.lockDirection = lockDirection;
            this.forcePrecise = forcePrecise;
        }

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
                // Init returns true on any failure, ending the event before the character is
                // touched.
                return true;
            }

            // Call the event only once if there is NO LENGTH
            if (length <= 0)
            {
                // Zero length places the character on the target and turns it, with no travel.
                gameCharacter.SetPositionImmediate(moveToTransform.position);
                CutsceneTimeline.StartGameCharacterFacing(gameCharacter, facing);
                return true;
            }

            // Start point fixed for the event; RunEvent measures overshoot against the direction
            // from here to the target.
            startPosition = gameObject.transform.position;


            // length is positive here, so this is false and RunEvent drives the move.
            return (length <= 0);
        }

        override public string Info()
        {
            return "CTE_GameCharacterMoveToTransformWithSpeed distanceMin: " + distanceMin + " facing: " + facing + " speed: " + speed + " lockDirection: " + lockDirection + " targetGameObjectType: " + targetGameObjectType;
        }

        /// <summary>
        /// Returns true on failure. Besides the missing-reference checks, it rejects a character
        /// that is dead or inactive, so this event never moves such a character.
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

            // Check GameCharacter is alive            
            if (!gameCharacter.IsAlive())
            {
                return true;
            }

            // Check GameCharacter is active            
            if (!gameCharacter.IsActive())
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
        /// If the event was not running, Init first resolves the references and a failure ends the
        /// skip, so a dead or inactive character is left where it is.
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
        /// Also fails once the character dies or becomes inactive mid-event, not only when
        /// references are missing.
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

            if (!gameCharacter.IsAlive())
            {
                return false;
            }

            if (!gameCharacter.IsActive())
            {
                return false;
            }

            return true;
        }

        override public bool RunEvent(float _timer, float time)
        {

            // Force to move as indicate timeline parameter
            gameCharacter.SetMoveDirectionLocked(lockDirection);


            // Time since the event started, compared against length to end the move.
            timer = _timer - start;

            // Update position + vector
            Vector3 currMoveToTransformPosition = moveToTransform.position;

            // Force position to desired height
            startPosition.y = currMoveToTransformPosition.y;
            // From the fixed start to the target's current position, with heights made equal.
            Vector3 initialMoveVector = currMoveToTransformPosition - startPosition;

            // Animation ended? Finish updating, apply velocity and exit event
            if (timer >= length)
            {
                StopMovement();
                return true;
            }

            Vector3 curGameCharacterPosition = gameObject.transform.position;
            curGameCharacterPosition.y = currMoveToTransformPosition.y;
            Vector3 moveVector = currMoveToTransformPosition - curGameCharacterPosition;
            // Unlike the blended variants, reaching distanceMin ends the event (true) rather than
            // parking until time is up.
            if (moveVector.magnitude <= distanceMin)
            {
                StopMovement();
                return true;
            }


            // Update position + vectot
            Vector3 targetMoveVector = currMoveToTransformPosition - curGameCharacterPosition;
            targetMoveVector.y = 0;

            // Stop the movement if we are going to overrange
            bool targetPositionToward = Vector3.Dot(moveVector, targetMoveVector) < 0;
            bool vectorFactorToward = Vector3.Dot(moveVector, initialMoveVector) < 0;
            // A negative dot with initialMoveVector means the character has passed the target
            // relative to where it set out, so the move ends.
            if (targetPositionToward || vectorFactorToward)
            {
                StopMovement();
                return true;
            }

            // Calculate velocity
            if (targetMoveVector.magnitude > 0)
            {
                // The same speed is applied every frame regardless of elapsed time; only distance
                // and direction decide when the move stops.
                gameCharacter.ForceMoveVelocity(moveVector, speed);
            }
            else
            {
                StopMovement();
                return true;
            }
            return false;
        }

        /// <summary>
        /// Shared stop step for every ending in RunEvent: zero forced velocity, plus a zeroed
        /// target move value when forcePrecise is set, then the configured facing.
        /// </summary>
        private void StopMovement()
        {
            gameCharacter.ForceMoveVelocity(Vector3.zero, 0);
            if (forcePrecise)
            {
                gameCharacter.SetTargetGameMoveValueToZero();
            }
            CutsceneTimeline.StartGameCharacterFacing(gameCharacter, facing);
        }

        private GameObject gameObject = null;
        private GameCharacter gameCharacter = null;
        private Transform moveToTransform = null;
        private GameObject moveToGameObject = null;

        private TimelineGameObjectType targetGameObjectType = TimelineGameObjectType.UseExistingGameObject;
        private GameObject targetGameObject = null;

        private Vector3 startPosition = new Vector3(0, 0, 0);
        private float distanceMin = 0;
        private GameCharacterFacing facing = GameCharacterFacing.None;
        /// <summary>
        /// Passed unchanged to ForceMoveVelocity each frame; read from float slot 1.
        /// </summary>
        private float speed = 0;
        private bool lockDirection = false;
        /// <summary>
        /// Read from bool slot 1; only StopMovement uses it.
        /// </summary>
        private bool forcePrecise = false;

    } // class CTE_GameCharacterMoveToTransformWithSpeed 

} // namespace SolvaVo.FreeBlades
