/*
 * Drives a game character toward a fixed world position over a cutscene event's length, steering
 * it each frame by forced velocity rather than moving its transform directly. StartEvent resolves
 * the timeline's object and its GameCharacter through Init and records the start position.
 * RunEvent then chases a point that slides from start to target along the blend curve, and
 * SkipEvent snaps straight to the end state. The cached object, character, start position and
 * activeSpeed are shared between these calls, so StartEvent (or SkipEvent when not running) must
 * run before RunEvent.
 */
using static CutsceneTimeline;
using BrinoVel.Utils;
using UnityEngine;

namespace SolvaVo.FreeBlades
{
    public class CTE_GameCharacterMoveTo : CutsceneTimelineEvent
    {
        public CTE_GameCharacterMoveTo(
            Vector3 moveToPosition,
            MassBlendType blend,
            float distanceMin,
            GameCharacterFacing facing,
            bool lockDirection) : base()
        {
            this.moveToPosition = moveToPosition;
            this.blend = blend;
            this.distanceMin = distanceMin;
            this.facing = facing;
            this.lockDirection = lockDirection;
        }

        /// <summary>
        /// Drops the cached references, so IsValid reports false until StartEvent or SkipEvent
        /// resolves them again.
        /// </summary>
        override public void ResetEvent(GameObject ownerGameObject)
        {
            gameObject = null;
            gameCharacter = null;
        }

        override public bool StartEvent(CutsceneTimeline cutsceneTimeline, Timeline timeline, float start, float length)
        {
            ResetTimer(start, length);

            // Init returns true on failure, which here ends the event at once without touching any
            // character.
            if (Init(cutsceneTimeline, timeline))
            {
                return true;
            }

            // Call the event only once if there is NO LENGTH
            if (length <= 0)
            {
                // With no time to blend over, the character is placed on the target and turned
                // right away.
                gameCharacter.SetPositionImmediate(moveToPosition);
                CutsceneTimeline.StartGameCharacterFacing(gameCharacter, facing);
                return true;
            }

            // Recorded once, and every later blend is measured from here; activeSpeed restarts at
            // zero so the catch-up term in RunEvent ramps up from rest.
            startPosition = gameObject.transform.position;
            activeSpeed = 0;

            // length is positive at this point, so this yields false and RunEvent takes over.
            return (length <= 0);
        }

        override public string Info()
        {
            return "CTE_GameCharacterMoveTo moveToPosition: " + moveToPosition + " blend: " + blend + " distanceMin: " + distanceMin + " facing: " + facing + " lockDirection: " + lockDirection;
        }

        /// <summary>
        /// Returns true when either the timeline object or its GameCharacter is missing, leaving
        /// the missing field null for IsValid.
        /// </summary>
        private bool Init(CutsceneTimeline cutsceneTimeline, Timeline timeline)
        {
            gameObject = timeline.GetTimelineGameObject(cutsceneTimeline);
            if (gameObject == null)
            {
                return true;
            }

            gameCharacter = gameObject.GetComponent<GameCharacter>();
            if (gameCharacter == null)
            {
                return true;
            }

            return false;
        }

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
            return true;
        }

        override public bool RunEvent(float _timer, float time)
        {
            // timer becomes the time since this event's start, so timer / length below is the
            // fraction of the move, 0 at the start and 1 at the end.
            timer = _timer - start;

            // Force position to desired height
            startPosition.y = moveToPosition.y;

            // Fixed horizontal direction from start to target; a later dot product against it
            // detects that the character has passed the target.
            Vector3 initialMoveVector = moveToPosition - startPosition;

            gameCharacter.SetMoveDirectionLocked(lockDirection);



            // Animation ended? Finish updating, apply velocity and exit event
            if (timer >= length)
            {

                // Returning true ends the event; the character is halted and turned to the
                // requested facing whether or not it arrived.
                gameCharacter.ForceMoveVelocity(Vector3.zero, 0);
                CutsceneTimeline.StartGameCharacterFacing(gameCharacter, facing);
                return true;
            }

            Vector3 curGameCharacterPosition = gameObject.transform.position;
            curGameCharacterPosition.y = moveToPosition.y;

            Vector3 moveVector = moveToPosition - curGameCharacterPosition;
            // Inside distanceMin the character is halted, but false keeps the event alive until
            // its time runs out, so it stays parked.
            if (moveVector.magnitude <= distanceMin)
            {
                gameCharacter.ForceMoveVelocity(Vector3.zero, 0);
                CutsceneTimeline.StartGameCharacterFacing(gameCharacter, facing);
                return false;

            }


            // Update position value and vector
            Vector3 blendedTargetPosition = MassBlendTypeUtils.Blend(startPosition, moveToPosition, timer / length, blend);

            // Gap between where the blend curve says the character should be now and where it is,
            // kept on the horizontal plane.
            Vector3 targetMoveVector = blendedTargetPosition - curGameCharacterPosition;
            targetMoveVector.y = 0;

            float directionFactor = Vector3.Dot(moveVector, targetMoveVector);

            // Stop the movement if we are going to overrange
            float vectorFactor = Vector3.Dot(moveVector, initialMoveVector);
            // A negative directionFactor means the scheduled point lies behind the character,
            // which is ahead of schedule. A negative vectorFactor means the character has gone
            // past the target relative to the starting direction. Either case halts it for this
            // frame.
            if (directionFactor < 0 || vectorFactor < 0)
            {
                gameCharacter.ForceMoveVelocity(Vector3.zero, 0);
                CutsceneTimeline.StartGameCharacterFacing(gameCharacter, facing);
                return false;
            }

            // Calculate velocity
            float smooth = Mathf.Min(0.1f, timer);
            float speedAcceleration = 5;

            // Speed is taken from how far the curve moved over the last smooth seconds, at most
            // 0.1, so on a frame where timer is 0 no velocity is computed.
            if (smooth > 0)
            {

                Vector3 prevPosition = MassBlendTypeUtils.Blend(startPosition, moveToPosition, (timer - smooth) / length, blend);
                float dist = (blendedTargetPosition - prevPosition).magnitude;


                // Negative dots already returned above, so only an exactly zero gap reaches the
                // else branch. Otherwise activeSpeed climbs toward the gap size by 5 units per
                // second of time and is added as extra distance, letting a lagging character catch
                // up.
                if (directionFactor > 0)
                {
                    activeSpeed = Mathf.MoveTowards(activeSpeed, targetMoveVector.magnitude, speedAcceleration * time);
                    dist += activeSpeed;
                }
                else
                {
                    activeSpeed = Mathf.MoveTowards(activeSpeed, 0, speedAcceleration * time);
                }

                // Example with a linear blend over 10 units and 5 seconds: the curve moves 0.2
                // units in 0.1 s; with activeSpeed at 0.5 the distance is 0.7, giving a velocity
                // of 7 passed with moveVector.
                float velocity = dist / smooth;

                gameCharacter.ForceMoveVelocity(moveVector, velocity);
            }
            else
            {
                // IS not smooth, so force the position
                gameCharacter.ForceMoveVelocity(Vector3.zero, 0);
            }
            return false;
        }

        /// <summary>
        /// If the event never started, Init resolves the character first and a failure ends the
        /// skip; otherwise the references from StartEvent are reused. Either way the character
        /// lands on the target, stopped and facing.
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
            gameCharacter.SetPositionImmediate(moveToPosition);
            gameCharacter.ForceMoveVelocity(Vector3.zero, 0);
            CutsceneTimeline.StartGameCharacterFacing(gameCharacter, facing);
            return true;
        }

        private GameObject gameObject = null;
        private GameCharacter gameCharacter = null;

        /// <summary>
        /// Target position set at construction; RunEvent also copies its height into startPosition
        /// so all distances stay horizontal.
        /// </summary>
        private Vector3 moveToPosition = new Vector3(0, 0, 0);
        private Vector3 startPosition = new Vector3(0, 0, 0);
        private MassBlendType blend = MassBlendType.Linear;
        private float distanceMin = 0;
        private GameCharacterFacing facing = GameCharacterFacing.None;
        /// <summary>
        /// Catch-up speed carried between RunEvent calls; reset to zero in StartEvent.
        /// </summary>
        private float activeSpeed = 0;
        private bool lockDirection = false;

    } // class CTE_GameCharacterMoveTo 

} // namespace SolvaVo.FreeBlades
