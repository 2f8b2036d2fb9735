/*
 * Steers a flying enemy: the NavMesh agent plans a ground route, and the controller adds a
 * vertical component that pulls the body toward flyHeight. Each frame, LateUpdate moves the agent
 * down in its local frame by Player's height and passes the current target to Player when it aims.
 * RunAvoidingObstacles picks one of four modes: off-mesh-link travel, following the path's
 * steering target, climbing or sinking in place, or idling. The avoidance helper keeps a timed
 * detour direction in shared fields across frames. The attack and target checks also require the
 * height to be within flyHeightDistance of flyHeight.
 */
using UnityEngine;
using UnityEngine.AI;

namespace SolvaVo.FreeBlades
{
    /// <summary>
    /// Ai przeciwnika latającego.
    /// </summary>
    public class GameEnemyFlyerAiController : GameEnemyAiController
    {
        /// <summary>
        /// Wysokość na jaką może zmienic sie wysokość lotu podczas ataku.
        /// </summary>
        public const float flyHeightDistance = 0.1f;

        /// <summary>
        /// Na jaką wysokość ma polecieć
        /// </summary>
        [Tooltip("Na jaką wysokość ma polecieć")]
        public float flyHeight = 1.0f;

        /// <summary>
        /// Ustawia na jaką wysokość będzie starał się lecieć przeciwnik.
        /// </summary>
        public void SetFlyHeight(float flyHeight)
        {
            this.flyHeight = flyHeight;
        }

        #region Move Functions

        private void LateUpdate()
        {
            float height = Player.GetHeight();

            //Ustawia wysokość Agent.
            Vector3 agentPos = Agent.transform.localPosition;
            // The local y becomes minus Player's height. For example, a height of 1.0 gives a
            // local y of -1.0, which cancels the flight height in the agent's frame.
            agentPos.y = -height;
            Agent.transform.localPosition = agentPos;

            // The target is only passed on when Player implements IAiming.
            IAiming isAiming = Player as IAiming;
            if (isAiming != null)
                isAiming.SetAimingTarget(GetTarget());
        }

        public override Vector3 GetMoveToTargetPositionOnGround()
        {
            return Player.GetCachedGroundPosition();
        }

        public override bool FindPath(Vector3 Destination, out Vector3 PathDestination)
        {
            // A disabled agent is re-enabled only if a NavMesh point lies within 0.2 units. The
            // mask of -1 sets every bit, so all areas are accepted.
            if (!Agent.enabled)
            {
                NavMeshHit hit;
                float maxDistance = 0.2f;
                int areaMask = -1;

                if (NavMesh.SamplePosition(Agent.transform.position, out hit, maxDistance, areaMask))
                {
                    Agent.enabled = true;
                }
                else
                {
                    PathDestination = Vector3.zero;
                    return false;
                }
            }

            // nie szukaj ścieżki na OffMeshLinkach ani poza zasięgiem NavMesh
            if (Agent.isOnOffMeshLink || !Player.IsAlive() || !Player.CanBeMovedByController() || !Agent.isOnNavMesh)
            {
                PathDestination = Vector3.zero;
                return false;
            }

            try
            {
                if (NewPath == null)
                    NewPath = new NavMeshPath();
                if (Agent.CalculatePath(Destination, NewPath))
                {
                    // GetCornersNonAlloc fills the preallocated buffer and returns the count, and
                    // the last corner is where the computed path ends. A count of zero would index
                    // -1 and throw, which ends in the catch and returns false.
                    int cornerIndex = NewPath.GetCornersNonAlloc(pathCornersBuffer);
                    PathDestination = pathCornersBuffer[cornerIndex - 1];
                    // NewPath is reused on every call, so its corners are cleared once they have
                    // been read.
                    NewPath.ClearCorners();
                    return true;
                }
            }
            catch (System.Exception)
            {
            }

            // Any exception during path calculation is swallowed and reported as no path.
            PathDestination = Vector3.zero;
            return false;
        }

        public override void RunAvoidingObstacles(float _time, float _avoidTimer, float _avoidDistance, float _avoidRadius)
        {
            if (Agent.isOnOffMeshLink)
            {
                RunAgentOnOffMesh(_time);
                return;
            }

            if (Agent.hasPath)
            {
                // The agent's simulated position is synced to the transform, so steeringTarget is
                // measured from where the body actually is.
                Agent.nextPosition = Agent.transform.position;

                Vector3 MovePos = Agent.steeringTarget - Agent.transform.position;
                // The vertical part is the remaining height gap. With a flyHeight of 1.0 and a
                // height of 0.7, y is 0.3, so the enemy climbs while it travels.
                MovePos.y = flyHeight - Player.GetHeight() ;

                RunAgentOnPathAvoidingObstaclesFlying(_time, MovePos, _avoidTimer, _avoidDistance, _avoidRadius);
            }
            else
            {
                float heighto = flyHeight - Player.GetHeight();
                // Gaps under 0.04 count as arrived. With a height of 0.97, the gap is 0.03, so
                // RunAgentNotMoving runs instead.
                if (Mathf.Abs(heighto) >= 0.04f)
                {
                    Vector3 MovePos = Vector3.zero;
                    MovePos.y = heighto;

                    RunAgentOnPathAvoidingObstaclesFlying(_time, MovePos, _avoidTimer, _avoidDistance, _avoidRadius);
                }
                else
                {
                    RunAgentNotMoving(_time);
                }
            }
        }

        protected void RunAgentOnPathAvoidingObstaclesFlying(float _time, Vector3 MovePos, float _changeDirectionTimerMax, float _avoidDistance, float _avoidRadius)
        {
            {
                // The timer counts down by frame time. While it is positive, the stored detour
                // direction overrides the requested one.
                changeDirectionTimer_ -= _time;
                if (changeDirectionTimer_ > 0)
                {
                    MovePos = changeDirectionMovePosition_;
                }

                // nie używaj zbyt małych liczb jako wektora
                if (MovePos.magnitude > 0.04f)
                {
                    MovePos.Normalize();

                    // The vertical part is kept and restored at 165, so a detour changes only the
                    // horizontal heading and not the climb rate.
                    float heighto = MovePos.y;

                    if (changeDirectionTimer_ <= 0f)
                    {
                        changeDirectionTurn_ = 0;
                        changeDirectionMovePosition_ = FindDirectionWithoutObstacle(MovePos, _avoidDistance, _avoidRadius, _time, out changeDirectionTurn_, changeDirectionTurn_);
                        // A nonzero detour that differs from the wanted direction starts the
                        // timer, which holds that direction for _changeDirectionTimerMax.
                        if ((changeDirectionMovePosition_ - MovePos).sqrMagnitude > 0 && changeDirectionMovePosition_.sqrMagnitude > 0)
                        {
                            changeDirectionTimer_ = _changeDirectionTimerMax;
                            MovePos = changeDirectionMovePosition_;
                        }
                        else
                            MovePos = changeDirectionMovePosition_;
                    }
                    else
                    {
                        changeDirectionMovePosition_ = FindDirectionWithoutObstacle(MovePos, _avoidDistance, _avoidRadius, _time, out changeDirectionTurn_, changeDirectionTurn_);
                    }

                    MovePos.y = heighto;
                    MovePos.Normalize();

                    bool IsLocked = IsLockedFacingLeft() || IsLockedFacingRight();
                    // MovePos is normalized, so its magnitude times 10 is at least 1 unless the
                    // vector is zero. Lerp clamps to 1, which makes the speed either the full
                    // GetSpeed() or 0.
                    Player.SetMoveVelocity(MovePos, GetSpeed() * Mathf.Lerp(0, 1, MovePos.magnitude * 10f));
                    Player.SetMoveDirectionLocked(IsLocked);
                }
            }
        }

        public override bool IsInAttackPos(Vector3 _targetPosition, Vector3 _targetGroundPosition, float _distance)
        {
            // flyHeightDistance is 0.1. With a flyHeight of 1.0 and a height of 0.85, the gap is
            // 0.15, so this returns false even if the base check passes.
            return base.IsInAttackPos(_targetPosition, _targetGroundPosition, _distance)
                && Mathf.Abs(flyHeight - Player.GetHeight()) <= flyHeightDistance;
        }

        public override bool IsInAttackArea(Vector3 _targetPosition, Vector3 _targetGroundPosition, float _border, bool _checkVaildTarget = true)
        {
            return base.IsInAttackArea(_targetPosition, _targetGroundPosition, _border, _checkVaildTarget)
               && Mathf.Abs(flyHeight - Player.GetHeight()) <= flyHeightDistance;
        }

        public override bool IsInTargetPos(Vector3 _targetPosition, float _distance)
        {
            Vector3 MovePos = PlayerTargetMovePosition_;
            if(Mathf.Abs(flyHeight - Player.GetHeight()) > flyHeightDistance)
            {
                return false;
            }
            else
            {
                // Copying the target's y leaves only the horizontal offset from
                // PlayerTargetMovePosition_. Its squared length is then compared with _distance as
                // given.
                MovePos.y = _targetPosition.y;
                return (_targetPosition - MovePos).sqrMagnitude <= _distance;
            }
        }

        #endregion
    }
}
