/*
 * Extends the transform-following move so the character steers around obstacles found by raycasts.
 * RunEvent reuses the base class's state and end checks, but takes speed from how far the
 * character lags the blend schedule along its travelled-plus-remaining path. It then bends the
 * direction with FindDirectionWithoutObstacle, which casts a fan of eleven rays around the wanted
 * direction and turns toward the side with more free space. The rotation table that fan reads is
 * filled the first time ObstacleCollisionLayerMask is read, which RunEvent does while building the
 * call's arguments.
 */
using UnityEngine;
using static CutsceneTimeline;
using BrinoVel.Utils;

namespace SolvaVo.FreeBlades
{
    public class CTE_GameCharacterMoveToTransformAvoidingObstacles : CTE_GameCharacterMoveToTransform
    {
        public CTE_GameCharacterMoveToTransformAvoidingObstacles(
            TimelineGameObjectType targetGameObjectType,
            GameObject targetGameObject,
            MassBlendType blend,
            float distanceMin,
            GameCharacterFacing facing,
            bool lockDirection,
            bool doNotStop,
            float maxCheckDistance) : base(targetGameObjectType, targetGameObject, blend, distanceMin, facing, lockDirection, doNotStop)
        {
            this.maxCheckDistance = maxCheckDistance;
        }

        override public string Info()
        {
            return "CTE_GameCharacterMoveToTransformAvoidingObstacles blend: " + blend + " distanceMin: " + distanceMin + " facing: " + facing + " lockDirection: " + lockDirection + " targetGameObjectType: " + targetGameObjectType;
        }

        override public bool RunEvent(float _timer, float time)
        {
            // Force to move as indicate timeline parameter
            gameCharacter.SetMoveDirectionLocked(lockDirection);


            timer = _timer - start;

            // Update position + vector
            Vector3 currMoveToTransformPosition = moveToTransform.position;

            // Force position to desired height
            startPosition.y = currMoveToTransformPosition.y;
            Vector3 initialMoveVector = currMoveToTransformPosition - startPosition;

            // Animation ended? Finish updating, apply velocity and exit event
            if (timer >= length)
            {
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
            if (moveVector.magnitude <= distanceMin)
            {
                if (!doNotStop)
                {
                    gameCharacter.ForceMoveVelocity(Vector3.zero, 0);
                    CutsceneTimeline.StartGameCharacterFacing(gameCharacter, facing);
                }

                return false;
            }

            // Stop the movement if we are going to overrange
            float directionFactor = Vector3.Dot(moveVector, initialMoveVector);
            if (directionFactor < 0)
            {
                if (!doNotStop)
                {
                    gameCharacter.ForceMoveVelocity(Vector3.zero, 0);
                    CutsceneTimeline.StartGameCharacterFacing(gameCharacter, facing);
                }
                return false;
            }

            // Update blended position + vector
            float amount = MassBlendTypeUtils.Blend(0.0f, 1.0f, timer / length, blend);

            // Calculate velocity
            float smooth = Mathf.Min(0.1f, timer);
            if (smooth > 0)
            {
                float velocity = 0;
                if (length - timer > 0)
                {

                    // Preview position
                    Vector3 v2cv = (curGameCharacterPosition - startPosition);
                    // amount is the blend fraction as a plain 0-to-1 share of the path. m0 is the
                    // horizontal distance covered since the start and m1 the horizontal distance
                    // still to go, so (m0 + m1) * amount is where the schedule wants the character
                    // along that path.
                    v2cv.y = 0;
                    float m0 = v2cv.magnitude;
                    Vector3 c2tv = (currMoveToTransformPosition - curGameCharacterPosition);
                    c2tv.y = 0;
                    float m1 = c2tv.magnitude;
                    // Speed needed to close the shortfall within one step of time, never negative.
                    // Example: m0 2, m1 8, amount 0.5 and time 0.02 give (5 - 2) / 0.02 = 150.
                    velocity = Mathf.Max(0, ((m0 + m1) * amount - m0) / time);
                    // Limit velocity to reduce instantaneous jumpy behaviour
                    float velocityLimit = (m0 + m1) * 2 / length;
                    // The cap is twice the average speed over the whole event; with m0 + m1 = 10
                    // and length 4 the cap is 5, so the 150 above becomes 5.
                    velocity = Mathf.Min(velocity, velocityLimit);
                    GameEnemyAiController ai = gameCharacter.GetComponent<GameEnemyAiController>();

                    float characterRadius = gameCharacter.GetCharacterColliderRadius();
                    // Rays reach at most to the target or maxCheckDistance, whichever is nearer,
                    // so objects beyond the target do not deflect the path.
                    float centerDistance = Mathf.Min(m1, maxCheckDistance);
                    // Rays start 0.2 above the ground position, and moveVector is replaced by the
                    // normalized direction rotated away from obstacles.
                    moveVector = FindDirectionWithoutObstacle(moveVector, gameCharacter.GetForward(), gameCharacter.GetGroundPosition() + Vector3.up * .2f, characterRadius, centerDistance, ObstacleCollisionLayerMask);
                }
                gameCharacter.ForceMoveVelocity(moveVector, velocity);
            }
            else if (!doNotStop)
            {
                // IS not smooth, so force the position
                gameCharacter.ForceMoveVelocity(Vector3.zero, 0);
            }
            return false;
        }

        /// <summary>
        /// Eleven probes at indices -5 to 5; SONAR_ANGLE is 270 / 11, about 24.5 degrees, so the
        /// outer probes sit about 122.7 degrees to each side of the wanted direction.
        /// </summary>
        public const int SONAR_CHECK_NUMBER_MAX = 11;
        public const int SONAR_CHECK_NUMBER_MAX_DIV_2 = 5;
        public const float SONAR_ANGLE = 270.0f / SONAR_CHECK_NUMBER_MAX;
        public static int ObstacleCollisionLayerMask
        {
            get
            {
                // -1 marks the table as not built yet. The first read computes the layer bit and
                // fills sonarQuaternion with a rotation about the up axis for each probe angle.
                if (ObstacleCollisionLayerMask_ < 0)
                {
                    ObstacleCollisionLayerMask_ = 1 << LayerMask.NameToLayer("CharacterCollision");
                    {
                        float angle;
                        for (int i = -SONAR_CHECK_NUMBER_MAX_DIV_2; i <= SONAR_CHECK_NUMBER_MAX_DIV_2; i++)
                        {
                            angle = i * SONAR_ANGLE;
                            sonarQuaternion[i + SONAR_CHECK_NUMBER_MAX_DIV_2] = Quaternion.Euler(0, angle, 0);
                        }
                    }
                }

                return ObstacleCollisionLayerMask_;
            }
        }

        /// <summary>
        /// Public and static, so it is shared by every instance and only rebuilt if something
        /// writes a negative value back.
        /// </summary>
        public static int ObstacleCollisionLayerMask_ = -1;
        public static Quaternion[] sonarQuaternion = new Quaternion[SONAR_CHECK_NUMBER_MAX];

        /// <summary>
        /// Each probe is weighted by its free distance: the full _centerDistance when the ray hits
        /// nothing on the mask, otherwise the hit distance. The result is the wanted direction
        /// rotated by the distance-weighted average of the probe angles. With nothing hit, the
        /// weights are equal and the angles cancel, returning the wanted direction. If only the
        /// +24.5 degree probe hits at 0 with a reach of 5, the weighted sum is -122.7 over a total
        /// of 50, turning about 2.45 degrees to the other side.
        /// </summary>
        public static Vector3 FindDirectionWithoutObstacle(Vector3 targetVector, Vector3 forwardVector, Vector3 position, float _radius, float _centerDistance, int _ObstacleCollisionLayerMask)
        {
            Vector3 direction = targetVector.normalized;

            float averageAngle = 0;
            float averageDistance = 0;
            float angle;
            Vector3 worldDirection;
            RaycastHit hitInfo;
            for (int i = -SONAR_CHECK_NUMBER_MAX_DIV_2; i <= SONAR_CHECK_NUMBER_MAX_DIV_2; i++)
            {

                angle = i * SONAR_ANGLE;
                worldDirection = sonarQuaternion[i + SONAR_CHECK_NUMBER_MAX_DIV_2] * direction;
                float probeDistance = _centerDistance;
                // Each ray starts _radius out along its own direction, at the rim of the
                // character, and trigger colliders are ignored.
                if (Physics.Raycast(position + _radius * worldDirection, worldDirection, out hitInfo
                                    , _centerDistance, _ObstacleCollisionLayerMask, QueryTriggerInteraction.Ignore))
                {
                    // The reach of this probe shrinks to its own hit distance.
                    probeDistance = hitInfo.distance;
                }
                averageAngle += (probeDistance * angle);
                averageDistance += probeDistance;
            }

            averageAngle = averageAngle / averageDistance;
            return Quaternion.Euler(0, averageAngle, 0) * direction;
        }

        /// <summary>
        /// Upper limit for probe length; the factory reads it from float slot 1.
        /// </summary>
        protected float maxCheckDistance = 5;
    } // class CTE_GameCharacterMoveToTransformAvoidingObstacles 

} // namespace SolvaVo.FreeBlades
