/*
 * Tarantula that wanders inside a rectangle fixed to its starting pose. Start records the starting
 * transform as a home frame. Each ResetBird returns to idle and schedules InvokedScare after a
 * random delay. That call picks a random point in the rectangle and runs there with the same
 * wait-and-ramp motion as the other animals. Arriving calls ResetBird again, so it idles, moves
 * and idles in a loop. OnEnable and OnDisable cancel pending invokes so delays never stack.
 */
using UnityEngine;

namespace LANSALIX
{
    public class Tarantula : BirdInstance
    {
        private static int RUNSPEED = SolvaVo.FreeBlades.GameCharacter.GetAnimatorParameterHash("AnimSpeed");
        private static int TRIGGER_RUN = SolvaVo.FreeBlades.GameCharacter.GetAnimatorParameterHash("Run");
        private static int TRIGGER_JUMP = SolvaVo.FreeBlades.GameCharacter.GetAnimatorParameterHash("Jump");
        public float MaxRotationAngle = 45f;
        public float RunStartOffset = 1f;
        /// <summary>
        /// Rectangle width along the home frame's local x and depth along its local z.
        /// </summary>
        public Vector2 Range;
        public float RotationSpeed;
        public float RunSpeed;
        public float RunAcceleration;
        public float AnimationSpeed;
        public Vector2 RandomWaitTimes;
        /// <summary>
        /// Min and max idle time before the next move, in seconds.
        /// </summary>
        public Vector2 RandomMove;

        private float flyLerp;
        private float RandomValue;
        private Vector3 MoveDirection = Vector3.forward;

        /// <summary>
        /// Home frame, captured once, so later moves do not shift the wander area.
        /// </summary>
        private Matrix4x4 BeginMatrix;

        private void Start()
        {
            BeginMatrix = transform.localToWorldMatrix;
        }

        private void OnEnable()
        {
            // Clears any pending move before ResetBird schedules a new one, so each enable leaves
            // only one move queued.
            CancelInvoke();

            ResetBird();
        }

        private void OnDisable()
        {
            CancelInvoke();
        }

        #region Overrides
        public override void ResetBird()
        {
            RandomValue = Random.Range(0f, 1f);

            BirdState = BirdStates.Idle;
            Anim.ResetTrigger(TRIGGER_RUN);
            Anim.ResetTrigger(TRIGGER_JUMP);

            PlayRandomIdle(true);

            // Schedules the next move; every ResetBird, including the one on arrival, queues one.
            Invoke("InvokedScare", Random.Range(RandomMove.x, RandomMove.y));
        }
        private void InvokedScare()
        {
            ScareBird(GetNextPoint());
        }

        public override void ScareBird(Vector3 RunPoint)
        {
            if (!gameObject.activeSelf)
            {
                return;
            }

            BirdState = BirdInstance.BirdStates.Scared;
            MoveDirection = transform.forward;

            // A random starting value shortens the wait before moving, as with the other animals.
            flyLerp = Random.Range(RandomWaitTimes.x, RandomWaitTimes.y);
            RunToPoint = RunPoint;
            BirdState = BirdStates.Scared;
            Anim.SetTrigger(TRIGGER_RUN);
            Anim.SetFloat(RUNSPEED, 0.001f);
        }

        public override void UpdateScared()
        {
            flyLerp += Time.deltaTime;

            if (flyLerp > RunStartOffset)
            {
                float NewFlyLerp = Mathf.Clamp01((flyLerp - RunStartOffset) * RunAcceleration);
                Vector3 Position = transform.position;
                Vector3 Dir = (RunToPoint - Position);
                if (Dir.x == 0 && Dir.y == 0 && Dir.z == 0)
                {
                    Dir = transform.forward;
                }

                MoveDirection = Vector3.Lerp(MoveDirection, Dir.normalized, Time.deltaTime * RotationSpeed * NewFlyLerp);

                // Uses the home frame's up as the up axis, so on a tilted or wall surface the
                // spider stays aligned to that surface; unlike Bird and Fox there is no pitch
                // clamp.
                Quaternion TargetRotation = Quaternion.LookRotation(Dir, BeginMatrix.rotation * Vector3.up);
                TargetRotation = Quaternion.Lerp(transform.rotation, TargetRotation, Time.deltaTime * RotationSpeed * NewFlyLerp);


                transform.rotation = TargetRotation;
                transform.position = Position + (MoveDirection * (RunSpeed * NewFlyLerp * Time.deltaTime));
                Anim.SetFloat(RUNSPEED, NewFlyLerp * AnimationSpeed);

                // The arrival radius is tight, 0.1 units (squared 0.01). Reaching it restarts idle
                // and schedules the next move.
                if ((RunToPoint - Position).sqrMagnitude < 0.01f)
                {
                    ResetBird();
                }
            }
        }
        #endregion

        private Vector3 GetNextPoint()
        {
            // Picks a point in the home frame's local XZ rectangle and converts it to world space.
            // For example, Range (4, 2) gives x in [-2, 2] and z in [-1, 1] before the transform.
            return BeginMatrix.MultiplyPoint3x4(new Vector3(Random.Range(Range.x * -0.5f, Range.x * 0.5f), 0, Random.Range(Range.y * -0.5f, Range.y * 0.5f)));
        }

        private void OnDrawGizmosSelected()
        {
            // In play mode the gizmo uses the fixed home frame; in the editor it follows the
            // current transform.
            if (Application.isPlaying)
                Gizmos.matrix = BeginMatrix;
            else
                Gizmos.matrix = transform.localToWorldMatrix;

            Gizmos.DrawWireCube(Vector3.zero, new Vector3(Range.x, 0, Range.y));
        }
    }
}
