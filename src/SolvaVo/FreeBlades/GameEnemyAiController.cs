/*
 * Drives one ground enemy: the behaviour FSM calls the Find/Set target methods to choose an enemy
 * and a place near it, and Run or RunAvoidingObstacles each tick to walk there. A commitment
 * stores the place as an offset from the target (targetRelativePosition_), so every tick
 * UpdateTargetMovePosition rebuilds PlayerTargetMovePosition_ from where the target now stands.
 * Attack and wait commitments are registered in the target's CommitmentBuffer when it has one;
 * targets without one use the attack-band rules in DefaultPlace and IsInBand. Facing locks, the
 * held obstacle detour and the combo step are shared state between ticks. Attacks, evades and
 * combo follow-ups are handed to the GameCharacter.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AI;

namespace SolvaVo.FreeBlades
{
    /// <summary>
    /// Ai przeciwnika chodzącego po ziemi: the concrete AiController the enemies' PlayMaker actions
    /// drive. It keeps one target in one of three states (see, wait, attack), commits to the
    /// target's CommitmentBuffer for a place to attack or wait from, walks there (along the
    /// NavMesh when its agent stands on one, straight otherwise, steering round obstacles when
    /// asked), faces the target and starts attacks and evades through the GameCharacter.
    ///
    /// Positions handed to the area and position queries are ground positions; "_targetPosition"
    /// in IsInTargetPos / IsInAttackArea is the AI's own position, as the PlayMaker actions and
    /// GameEnemyFlyerAiController pass it.
    /// </summary>
    public class GameEnemyAiController : AiController
    {
        /// <summary>
        /// None means no commitment: the Get/Has target queries then report nothing even if target_
        /// were set. SetTarget registers only Attack and Wait in the target's buffer; See registers
        /// nothing.
        /// </summary>
        public enum TargetState
        {
            None,
            See,
            Wait,
            Attack,
        }

        /// <summary>
        /// An explicit left/right lock, kept apart from lockFacingTarget_. LockFacing clears the
        /// target lock and LockFacingTarget clears this one, so those two setters leave at most one
        /// kind of lock switched on.
        /// </summary>
        public enum FacingLock
        {
            None,
            Left,
            Right,
        }

        #region Inspector
        /// <summary>
        /// Returned by GetSpeed and passed as the speed to SetMoveVelocity; RunAgentOnPath and the
        /// avoiding variant scale it down within 0.1 of the place, MoveInDirection does not.
        /// </summary>
        [Tooltip("Prędkość ruchu (0..1 wartości ruchu postaci)")]
        public float moveSpeed = 1.0f;
        /// <summary>
        /// Read in this class only by DefaultPlace and IsInBand, for targets without a
        /// CommitmentBuffer, and always added to the two collider radii. With 0.5 and 1.5 and radii
        /// 0.4 + 0.4, the default attack place lies 1.0 + 0.8 = 1.8 from the target along z.
        /// </summary>
        [Tooltip("Minimalna odległość ataku (od krawędzi collidera celu)")]
        public float minAttackDistance = 0.5f;
        /// <summary>
        /// Also sets the wait band: DefaultPlace puts a wait place at max + radii + 2, and IsInBand
        /// accepts waiting from max + radii out to 3 further. With 1.5 and radii 0.8 that is a
        /// place at 4.3 and a band of 2.3 to 5.3.
        /// </summary>
        [Tooltip("Maksymalna odległość ataku (od krawędzi collidera celu)")]
        public float maxAttackDistance = 1.5f;
        /// <summary>
        /// IsInBand measures the angle from the z axis on the offset's own z side, so that angle
        /// never exceeds 90; the default of 90 lets every direction pass and only smaller values
        /// narrow the cone.
        /// </summary>
        [Tooltip("Maksymalny kąt ataku w stopniach od osi lewo-prawo")]
        public float maxAttackAngle = 90f;
        /// <summary>
        /// Squared before IsInTargetPos, which compares squared ground distances: 0.15 becomes
        /// 0.0225, so the AI stops once it is within 0.15 on the ground plane.
        /// </summary>
        [Tooltip("Odległość od punktu docelowego, przy której postać przestaje iść")]
        public float stopDistance = 0.15f;
        /// <summary>
        /// NextPathPoint resets its countdown to this after each SetDestination; the path is also
        /// refreshed at once when the place has moved more than 0.1 since the last request.
        /// </summary>
        [Tooltip("Co ile sekund przeliczana jest ścieżka NavMesh do celu")]
        public float pathRefreshTime = 0.25f;
        /// <summary>
        /// Each random waypoint search tries at most this many candidates; zero or negative values
        /// still give one try because of Mathf.Max(1, ...).
        /// </summary>
        [Tooltip("Ile razy losuje punkt przy szukaniu waypointu")]
        public int waypointSearchTries = 12;
        #endregion

        #region State
        /// <summary> Set by ShooterShield when its shield resets. </summary>
        [HideInInspector]
        public Shield shield;

        /// <summary>
        /// Created on first use in FindPath and reused; its corners are cleared right after they
        /// are read, so it holds nothing between calls.
        /// </summary>
        protected NavMeshPath NewPath;
        /// <summary>
        /// Fixed array so reading the corners allocates nothing; FindPath uses the last entry that
        /// GetCornersNonAlloc reports as written.
        /// </summary>
        protected Vector3[] pathCornersBuffer = new Vector3[32];

        /// <summary>
        /// Counts down in RunAgentOnPathAvoidingObstacles; while it stays above zero, the held
        /// detour in changeDirectionMovePosition_ replaces the path direction.
        /// </summary>
        protected float changeDirectionTimer_;
        /// <summary>
        /// The detour vector (free direction times the move length) taken when the probe last
        /// turned.
        /// </summary>
        protected Vector3 changeDirectionMovePosition_;
        /// <summary>
        /// Side of the last detour, -1, 1 or 0 when the way was free; FindDirectionWithoutObstacle
        /// tries this side first, so repeated probes keep turning the same way instead of
        /// alternating.
        /// </summary>
        protected int changeDirectionTurn_;

        /// <summary> Where the AI walks to: its attack or wait place, or the waypoint. </summary>
        protected Vector3 PlayerTargetMovePosition_;
        /// <summary>
        /// RunInternal stands still while this is false. SetCurrentTargetPosition and
        /// UpdateTargetMovePosition set it; Stop, ClearWaypointTarget without a target and arriving
        /// at a waypoint without a target clear it.
        /// </summary>
        protected bool hasMovePosition_;

        /// <summary>
        /// Paired with targetState_; SetTarget and CleanEnemyCommitment change the two together.
        /// </summary>
        protected ITargetable target_;
        /// <summary>
        /// Written only by CleanEnemyCommitment when it drops a non-null target; CollectCandidates
        /// uses it to prefer that enemy among equals after the current target is gone.
        /// </summary>
        protected ITargetable previousTarget_;
        protected TargetState targetState_ = TargetState.None;
        /// <summary> The place relative to the target's ground position, so it follows the target. </summary>
        protected Vector3 targetRelativePosition_;

        /// <summary>
        /// Kept after the target takes over; SetCurrentTargetPosition() falls back to it when there
        /// is no target.
        /// </summary>
        protected Vector3 waypoint_;
        protected bool hasWaypoint_;

        /// <summary>
        /// Only stored and returned here.
        /// </summary>
        protected bool cameraFocused_;
        /// <summary>
        /// Turn side tried first by the obstacle probe when no previous turn is remembered: true
        /// means +1, false -1.
        /// </summary>
        protected bool goRight_;
        /// <summary>
        /// Set by EnableAi and DisableAi and read by CanBeControlled.
        /// </summary>
        protected bool aiEnabled_ = true;
        protected FacingLock facingLock_ = FacingLock.None;
        protected bool lockFacingTarget_;

        /// <summary>
        /// Counts down by the tick time in NextPathPoint; MoveTo sets it to zero so the next tick
        /// requests a path at once.
        /// </summary>
        protected float pathRefreshTimer_;
        /// <summary>
        /// The place last sent to agent.SetDestination, compared with the current place to detect
        /// that the target has moved.
        /// </summary>
        protected Vector3 pathDestination_;

        /// <summary>
        /// -1 means no known ComboConfig sequence. FindComboStep sets sequence and step after a
        /// started attack; StartNextComboAttack advances the step only when its attack actually
        /// begins.
        /// </summary>
        protected int comboSequence_ = -1;
        protected int comboStep_ = -1;

        /// <summary>
        /// Refilled by CollectCandidates on every search and then read by SearchCandidates, so it
        /// is only valid between those two calls.
        /// </summary>
        private readonly List<ITargetable> candidates_ = new List<ITargetable>();
        /// <summary>
        /// GetCollisionCharacters returns this same instance, so a list a caller kept is refilled
        /// by the next call.
        /// </summary>
        private readonly List<ITargetable> collisionCharacters_ = new List<ITargetable>();
        #endregion

        #region Components
        private GameCharacter player_;
        protected GameCharacter Player
        {
            get
            {
                // Unity's null comparison also holds for a destroyed component, so the component
                // is looked up again in that case.
                if (player_ == null)
                    player_ = GetComponent<GameCharacter>();
                return player_;
            }
        }

        private NavMeshAgent agent_;
        protected NavMeshAgent Agent
        {
            get
            {
                // includeInactive is true, so an agent on an inactive child object is still found.
                if (agent_ == null)
                    agent_ = GetComponentInChildren<NavMeshAgent>(true);
                return agent_;
            }
        }
        #endregion

        #region Unity
        /// <summary>
        /// Each enable starts with no target, place, waypoint, lock, detour or combo; the buffer
        /// entries of the last target were given up by OnDisable.
        /// </summary>
        protected virtual void OnEnable()
        {
            targetState_ = TargetState.None;
            target_ = null;
            hasMovePosition_ = false;
            hasWaypoint_ = false;
            facingLock_ = FacingLock.None;
            lockFacingTarget_ = false;
            changeDirectionTimer_ = 0f;
            comboSequence_ = comboStep_ = -1;
        }

        protected virtual void OnDisable()
        {
            // Gives up the attack or wait place in the target's buffer, so a disabled enemy does
            // not keep that slot.
            CleanEnemyCommitment();
        }
        #endregion

        #region Controls
        public override void SetMoveSpeed(float _speed)
        {
            moveSpeed = _speed;
        }

        public virtual float GetSpeed()
        {
            return moveSpeed;
        }

        public override void SetCameraFocused(bool cameraFocused)
        {
            cameraFocused_ = cameraFocused;
        }

        public override bool IsCameraFocused()
        {
            return cameraFocused_;
        }

        /// <summary>
        /// Drops the held detour and the remembered turn side, so the next probe turns to the
        /// goRight_ side first.
        /// </summary>
        public override void ResetChangeDirectionTimer()
        {
            changeDirectionTimer_ = 0f;
            changeDirectionTurn_ = 0;
        }

        /// <summary>
        /// Stops walking and forgets where it was walking to; the target is kept.
        /// </summary>
        public override void Stop()
        {
            // Stops the velocity first and then forgets the place, so the next Run tick finds no
            // move position and stays standing until a new place is set.
            StopWalking();
            hasMovePosition_ = false;
            ResetChangeDirectionTimer();
        }

        public override bool IsRotating()
        {
            GameCharacter player = Player;
            // Approximately tolerates float noise, so a turn that has practically finished no
            // longer counts as rotating.
            return player != null && !Mathf.Approximately(player.ActiveGameTransformRotationAngle, player.TargetGameTransformRotationAngle);
        }

        public override bool IsLockedFacingLeft()
        {
            if (facingLock_ == FacingLock.Left)
                return true;
            // Under the target lock the side comes from TargetSide: a target at smaller z locks
            // left, while a target at equal z counts as right, so exactly one of the two sides
            // reports locked.
            return lockFacingTarget_ && target_ != null && TargetSide(target_) < 0;
        }

        public override bool IsLockedFacingRight()
        {
            if (facingLock_ == FacingLock.Right)
                return true;
            return lockFacingTarget_ && target_ != null && TargetSide(target_) >= 0;
        }

        protected bool IsFacingLocked()
        {
            // True for either kind of lock; callers use it to keep the character from turning with
            // its walk direction.
            return IsLockedFacingLeft() || IsLockedFacingRight();
        }

        /// <summary> Turns to the target unless the facing is locked. </summary>
        protected void FaceTargetUnlessLocked()
        {
            // Used before starting attacks and combo steps, so a locked character attacks in the
            // direction it already faces.
            if (!IsFacingLocked() && target_ != null && !IsFacingTarget(target_))
                FaceTarget(target_);
        }

        public override void LockFacingTarget()
        {
            // Turns at once without the CanStartFacingTarget check; later ticks go through
            // ApplyFacingLock, which does check it.
            lockFacingTarget_ = true;
            facingLock_ = FacingLock.None;
            if (target_ != null)
                FaceTarget(target_);
        }

        public override void RemoveLockFacingTarget()
        {
            lockFacingTarget_ = false;
        }

        public override void LockFacing(bool facingLeft)
        {
            lockFacingTarget_ = false;
            // Applied at once through ApplyFacingLock, which then requests the locked side again
            // on every tick.
            facingLock_ = facingLeft ? FacingLock.Left : FacingLock.Right;
            ApplyFacingLock();
        }

        public override void RemoveLockFacing()
        {
            facingLock_ = FacingLock.None;
        }

        public override bool HasNavPathAvailable()
        {
            NavMeshAgent agent = Agent;
            // All three are needed: a disabled agent or one off the NavMesh cannot compute paths.
            return agent != null && agent.enabled && agent.isOnNavMesh;
        }

        public override bool CanStartFacingTarget()
        {
            GameCharacter player = Player;
            // No turning while an attack, knockdown or evade is running, or while the character is
            // not under control.
            return player != null && player.CanBeControlled() && !player.IsAttackActive() && !player.Knockdown() && !player.Evade();
        }

        /// <summary>
        /// True when the character looks towards the target's side; a target level with it counts
        /// as faced.
        /// </summary>
        public override bool IsFacingTarget(ITargetable gameCharacter)
        {
            if (gameCharacter == null || Player == null)
                return false;
            // Only the z difference counts; a target at the same z counts as faced whichever way
            // the character looks.
            float side = TargetSide(gameCharacter);
            if (side == 0f)
                return true;
            return side < 0f ? Player.IsFacingLeft() : Player.IsFacingRight();
        }

        public override void FaceTarget(ITargetable gameCharacter)
        {
            if (gameCharacter == null || Player == null)
                return;
            // A side of exactly 0 starts no turn.
            float side = TargetSide(gameCharacter);
            if (side < 0f)
                Player.StartFacingLeft();
            else if (side > 0f)
                Player.StartFacingRight();
        }

        /// <summary>
        /// Plays a stagger clip on the hit layer; value is the normalized time it starts from.
        /// </summary>
        public override void PlayStaggerAnimation(string _animationName, float _value, float CrossfadeDuration)
        {
            if (Player == null || string.IsNullOrEmpty(_animationName))
                return;
            // The hit-layer call takes the crossfade before the start time, the reverse of this
            // method's own parameter order.
            Player.StartAnimationHitLayer(_animationName, CrossfadeDuration, _value);
        }

        /// <summary> Negative when the target is to the left (smaller z), positive to the right. </summary>
        protected float TargetSide(ITargetable gameCharacter)
        {
            // Compares z only; height and the x axis do not matter. Example: target at z 3, AI at
            // z 5 gives -2, so the target is to the left.
            return gameCharacter.GetPosition().z - Player.GetPosition().z;
        }

        protected void ApplyFacingLock()
        {
            if (Player == null)
                return;
            // RunInternal calls this every tick, even during attacks: an explicit lock requests
            // its side each time without checking CanStartFacingTarget, while the target lock
            // turns only when turning is allowed and the target is not yet faced.
            if (facingLock_ == FacingLock.Left)
                Player.StartFacingLeft();
            else if (facingLock_ == FacingLock.Right)
                Player.StartFacingRight();
            else if (lockFacingTarget_ && target_ != null && CanStartFacingTarget() && !IsFacingTarget(target_))
                FaceTarget(target_);
        }
        #endregion

        #region MoveTo
        public override void StopWalking()
        {
            if (Player == null)
                return;
            // Unlocks the move direction too, so the character may turn with its next walk again.
            Player.StopMoveVelocity();
            Player.SetMoveDirectionLocked(false);
        }

        public override bool CanStartMoveTo()
        {
            GameCharacter player = Player;
            // Unlike CanStartWait this also needs CanBeMovedByController.
            return player != null && player.CanBeControlled() && player.CanBeMovedByController() && !player.IsAttackActive();
        }

        /// <summary>
        /// Switches the agent on when a NavMesh point lies under it; true when the agent is usable.
        /// </summary>
        public override bool EnableNavMeshAgent()
        {
            NavMeshAgent agent = Agent;
            if (agent == null)
                return false;
            // Only ever switches the agent on; an enabled agent is left enabled even when no
            // NavMesh lies under it.
            if (!agent.enabled && IsOnNavMesh(agent.transform.position))
                agent.enabled = true;
            return agent.enabled;
        }

        public override Vector3 GetMoveToTargetPositionOnGround()
        {
            return Player.GetGroundPosition();
        }

        /// <summary>
        /// With a usable agent the destination is the last corner of the NavMesh path (the nearest
        /// reachable point); without a NavMesh under the character the destination is taken as is
        /// and walked to in a straight line.
        /// </summary>
        public override bool FindPath(Vector3 Destination, out Vector3 PathDestination)
        {
            // A failed search leaves PathDestination at zero, so callers must check the result
            // before using it.
            PathDestination = Vector3.zero;
            GameCharacter player = Player;
            if (player == null || !player.IsAlive() || !player.CanBeMovedByController())
                return false;

            NavMeshAgent agent = Agent;
            // No usable agent means straight-line walking, so any destination is accepted as is.
            if (agent == null || !agent.enabled || !agent.isOnNavMesh)
            {
                PathDestination = Destination;
                return true;
            }
            // No new path while the agent crosses an off-mesh link.
            if (agent.isOnOffMeshLink)
                return false;

            if (NewPath == null)
                NewPath = new NavMeshPath();
            if (agent.CalculatePath(Destination, NewPath))
            {
                int cornerCount = NewPath.GetCornersNonAlloc(pathCornersBuffer);
                // Cleared right after reading, so the reused path holds no corners between calls.
                NewPath.ClearCorners();
                if (cornerCount > 0)
                {
                    PathDestination = pathCornersBuffer[cornerCount - 1];
                    return true;
                }
            }
            return false;
        }

        public override bool MoveTo(Vector3 targetPosition)
        {
            if (!CanStartMoveTo())
                return false;
            // The place becomes the path's end, not the requested point, so IsInTargetPos tests
            // arrival at a point the agent can reach.
            Vector3 destination;
            if (!FindPath(targetPosition, out destination))
                return false;
            SetCurrentTargetPosition(destination);
            // Zero makes the next NextPathPoint call send this destination to the agent at once
            // instead of waiting for the refresh time.
            pathRefreshTimer_ = 0f;
            return true;
        }
        #endregion

        #region MoveInDirection
        public override void MoveInDirection(Vector3 direction)
        {
            if (Player == null || !Player.CanBeMovedByController())
                return;
            direction.y = 0f;
            // 0.0016 is 0.04 squared, the same length below which RunAgentOnPath stops walking.
            if (direction.sqrMagnitude <= 0.0016f)
            {
                RunAgentNotMoving(0f);
                return;
            }
            int turn;
            // Probes one unit ahead with the character's collider radius and passes the remembered
            // side, so a blocked direction is turned the same way as last time.
            Vector3 free = FindDirectionWithoutObstacle(direction.normalized, 1f, Player.GetCharacterColliderRadius(), 0f, out turn, changeDirectionTurn_);
            changeDirectionTurn_ = turn;
            if (free.sqrMagnitude <= 0f)
            {
                RunAgentNotMoving(0f);
                return;
            }
            // Full speed in the free direction; there is no slowdown here because no place is
            // approached.
            Player.SetMoveVelocity(free, GetSpeed());
            Player.SetMoveDirectionLocked(IsFacingLocked());
        }

        /// <summary>
        /// One movement tick: follows the target's place (or the waypoint), stops inside the stop
        /// distance and faces the target when locked to it. Attacks, evades and knockdowns move
        /// the character themselves, so nothing is steered then.
        /// </summary>
        public override void Run(float _time)
        {
            RunInternal(_time, false, 0f, 0f, 0f);
        }

        public override void RunAvoidingObstacles(float _time, float _avoidTimer, float _avoidDistance, float _avoidRadius)
        {
            RunInternal(_time, true, _avoidTimer, _avoidDistance, _avoidRadius);
        }

        protected void RunInternal(float _time, bool avoidObstacles, float avoidTimer, float avoidDistance, float avoidRadius)
        {
            GameCharacter player = Player;
            if (player == null || !player.CanBeControlled())
                return;

            // Placed before the attack and evade checks so facing locks keep being enforced while
            // those states run.
            ApplyFacingLock();

            if (player.IsAttackActive() || player.Evade() || !player.CanBeMovedByController())
                return;

            // Must come before the arrival test, so the test and the path use where the target
            // stands now.
            UpdateTargetMovePosition();
            if (!hasMovePosition_)
            {
                RunAgentNotMoving(_time);
                return;
            }

            Vector3 position = player.GetGroundPosition();
            // Measured from the ground position with stopDistance squared to match IsInTargetPos,
            // which compares squared distances.
            if (IsInTargetPos(position, stopDistance * stopDistance))
            {
                RunAgentNotMoving(_time);
                // Arriving at a waypoint without a target clears the place, so later ticks stand
                // still until a new one is set; with a target the place keeps following the
                // target.
                if (hasWaypoint_ && targetState_ == TargetState.None)
                    hasMovePosition_ = false;
                // Turns to the target only when no lock is active, because a lock has already been
                // handled by ApplyFacingLock.
                if (!lockFacingTarget_ && facingLock_ == FacingLock.None && target_ != null && CanStartFacingTarget() && !IsFacingTarget(target_))
                    FaceTarget(target_);
                return;
            }

            NavMeshAgent agent = Agent;
            // Link crossing takes precedence over the path and over obstacle avoidance.
            if (agent != null && agent.enabled && agent.isOnOffMeshLink)
            {
                RunAgentOnOffMesh(_time);
                return;
            }

            // The move is flattened so height differences on slopes do not shorten the horizontal
            // speed.
            Vector3 move = NextPathPoint(_time) - position;
            move.y = 0f;
            if (avoidObstacles)
                RunAgentOnPathAvoidingObstacles(_time, move, avoidTimer, avoidDistance, avoidRadius);
            else
                RunAgentOnPath(_time, move);
        }

        /// <summary>
        /// The attack or wait place follows the target; the see state keeps its distance to it.
        /// </summary>
        protected void UpdateTargetMovePosition()
        {
            // No place update without a target; a waypoint place stays as it was set.
            if (target_ == null || targetState_ == TargetState.None)
                return;
            // An inactive or dead target freezes the place at its last value instead of clearing
            // it.
            if (!target_.IsActive() || !target_.IsAlive())
                return;
            // Uses the target's cached ground position; in the see state the offset is the
            // AI-to-target offset taken by SetSeeTarget, so the AI keeps that distance.
            PlayerTargetMovePosition_ = target_.GetCachedGroundPosition() + targetRelativePosition_;
            hasMovePosition_ = true;
        }

        /// <summary>
        /// The next point to steer to: the agent's steering target along a NavMesh path refreshed
        /// every pathRefreshTime, or the destination itself without a NavMesh.
        /// </summary>
        protected Vector3 NextPathPoint(float _time)
        {
            NavMeshAgent agent = Agent;
            // Without a usable agent the place itself is the next point, which means a straight
            // line.
            if (agent == null || !agent.enabled || !agent.isOnNavMesh)
                return PlayerTargetMovePosition_;

            pathRefreshTimer_ -= _time;
            // Example: the place moves 0.2 since the last request, 0.04 squared exceeds 0.01, so a
            // new path is requested at once instead of after the timer.
            if (pathRefreshTimer_ <= 0f || (pathDestination_ - PlayerTargetMovePosition_).sqrMagnitude > 0.01f)
            {
                pathRefreshTimer_ = pathRefreshTime;
                pathDestination_ = PlayerTargetMovePosition_;
                agent.SetDestination(PlayerTargetMovePosition_);
            }
            // Syncs the agent's simulated position with its transform, so the steering target is
            // measured from where the character actually is.
            agent.nextPosition = agent.transform.position;
            // While no path exists yet, the character heads straight for the place.
            return agent.hasPath ? agent.steeringTarget : PlayerTargetMovePosition_;
        }

        protected void RunAgentOnPath(float _time, Vector3 MovePos)
        {
            // Example: a remaining length of 0.05 gives Clamp01(0.5), so half speed; from 0.1 on
            // the speed is full, and at 0.04 or less walking stops.
            float length = MovePos.magnitude;
            if (length <= 0.04f)
            {
                RunAgentNotMoving(_time);
                return;
            }
            bool isLocked = IsFacingLocked();
            // Slows down over the last 0.1 so it does not overshoot the place.
            Player.SetMoveVelocity(MovePos / length, GetSpeed() * Mathf.Clamp01(length * 10f));
            Player.SetMoveDirectionLocked(isLocked);
        }

        protected void RunAgentOnPathAvoidingObstacles(float _time, Vector3 MovePos, float _changeDirectionTimerMax, float _avoidDistance, float _avoidRadius)
        {
            // While the timer runs, the held detour replaces the path move, and its stored length
            // also sets the speed scale.
            changeDirectionTimer_ -= _time;
            if (changeDirectionTimer_ > 0f)
                MovePos = changeDirectionMovePosition_;

            float length = MovePos.magnitude;
            if (length <= 0.04f)
            {
                RunAgentNotMoving(_time);
                return;
            }
            Vector3 direction = MovePos / length;
            // Probes only when no detour is held, so the direction is re-examined after each hold
            // expires rather than every tick.
            if (changeDirectionTimer_ <= 0f)
            {
                Vector3 free = FindDirectionWithoutObstacle(direction, _avoidDistance, _avoidRadius, _time, out changeDirectionTurn_, changeDirectionTurn_);
                // A detour is held for _changeDirectionTimerMax so the character does not swing
                // back into the obstacle on the next tick.
                if ((free - direction).sqrMagnitude > 0f && free.sqrMagnitude > 0f)
                    changeDirectionTimer_ = _changeDirectionTimerMax;
                // Stored even when the way was free, but then the timer stays at or below zero and
                // the stored vector is not used next tick.
                changeDirectionMovePosition_ = free * length;
                direction = free;
            }
            // A boxed-in character gets a zero direction from the probe and stands still this
            // tick.
            if (direction.sqrMagnitude <= 0f)
            {
                RunAgentNotMoving(_time);
                return;
            }
            Player.SetMoveVelocity(direction.normalized, GetSpeed() * Mathf.Clamp01(length * 10f));
            Player.SetMoveDirectionLocked(IsFacingLocked());
        }

        protected void RunAgentNotMoving(float _time)
        {
            // Also drops any held detour, so walking again starts with a fresh obstacle probe.
            StopWalking();
            changeDirectionTimer_ = 0f;
        }

        /// <summary>
        /// On an off-mesh link (a jump down, a gap) the character goes straight for the link's
        /// end, the agent's steering target, without obstacle avoidance.
        /// </summary>
        protected void RunAgentOnOffMesh(float _time)
        {
            NavMeshAgent agent = Agent;
            // Flattened like the path move so only the horizontal distance to the link's end
            // drives the speed.
            Vector3 move = agent.steeringTarget - Player.GetGroundPosition();
            move.y = 0f;
            // Same sync as in NextPathPoint, keeping the agent's simulated position on the
            // character during the link.
            agent.nextPosition = agent.transform.position;
            RunAgentOnPath(_time, move);
        }

        /// <summary>
        /// Probes the move direction at character height for obstacles (the CharacterCollision
        /// layer) within distance; when blocked it turns in sonar steps, the previous turn side
        /// (or the GoRight side) first, and returns the first free direction. turn reports the
        /// side turned to (-1, 1) or 0 when the way was free; a boxed-in character gets zero.
        /// </summary>
        protected Vector3 FindDirectionWithoutObstacle(Vector3 direction, float distance, float radius, float time, out int turn, int previousTurn)
        {
            // The time parameter plays no part in the probe. Example with first side 1: step 1
            // tries +1 then -1, step 2 tries +2 then -2, and so on up to
            // SONAR_CHECK_NUMBER_MAX_DIV_2.
            turn = 0;
            direction.y = 0f;
            if (direction.sqrMagnitude <= 0f)
                return Vector3.zero;
            direction.Normalize();
            // A zero or negative distance returns the direction without probing.
            if (distance <= 0f)
                return direction;

            int mask = CTE_GameCharacterMoveToTransformAvoidingObstacles.ObstacleCollisionLayerMask;
            // Lifted 0.2 above the ground so the rays do not start in the floor.
            Vector3 origin = Player.GetGroundPosition() + Vector3.up * 0.2f;
            if (!IsBlocked(origin, direction, distance, radius, mask))
                return direction;

            // The remembered side goes first; with none, goRight_ picks the first side.
            int first = previousTurn != 0 ? previousTurn : (goRight_ ? 1 : -1);
            for (int step = 1; step <= CTE_GameCharacterMoveToTransformAvoidingObstacles.SONAR_CHECK_NUMBER_MAX_DIV_2; step++)
            {
                for (int s = 0; s < 2; s++)
                {
                    int side = s == 0 ? first : -first;
                    // Entry i + 5 turns by i * SONAR_ANGLE; reading ObstacleCollisionLayerMask above filled it.
                    Vector3 candidate = CTE_GameCharacterMoveToTransformAvoidingObstacles.sonarQuaternion[side * step + CTE_GameCharacterMoveToTransformAvoidingObstacles.SONAR_CHECK_NUMBER_MAX_DIV_2] * direction;
                    if (!IsBlocked(origin, candidate, distance, radius, mask))
                    {
                        turn = side;
                        return candidate;
                    }
                }
            }
            return Vector3.zero;
        }

        private static bool IsBlocked(Vector3 origin, Vector3 direction, float distance, float radius, int mask)
        {
            // The centre ray starts at the body's front edge, one radius ahead; the two edge rays
            // start beside the body and reach distance + radius, so all three end at the same
            // forward line. Trigger colliders never block.
            if (Physics.Raycast(origin + direction * radius, direction, distance, mask, QueryTriggerInteraction.Ignore))
                return true;
            if (radius <= 0f)
                return false;
            // The two edges of the body, so a thin post in front of a shoulder also blocks.
            Vector3 side = Vector3.Cross(Vector3.up, direction) * radius;
            return Physics.Raycast(origin + side, direction, distance + radius, mask, QueryTriggerInteraction.Ignore)
                || Physics.Raycast(origin - side, direction, distance + radius, mask, QueryTriggerInteraction.Ignore);
        }
        #endregion

        #region Target
        public override void CleanEnemyCommitment()
        {
            // Leaves the buffer only when the character can be found, but remembers the old target
            // as previousTarget_ either way.
            if (target_ != null)
            {
                if (Player != null)
                    LeaveBuffer(target_);
                previousTarget_ = target_;
            }
            target_ = null;
            targetState_ = TargetState.None;
        }

        /// <summary>
        /// Only picks the nearest attackable enemy by squared ground distance; it sets no target.
        /// On a tie the enemy earlier in the list wins.
        /// </summary>
        public override ITargetable FindEnemyTargetNear()
        {
            GameCharacter player = Player;
            if (player == null)
                return null;
            List<ITargetable> enemies = player.GetEnemyList();
            Vector3 position = player.GetGroundPosition();
            ITargetable best = null;
            float bestDistance = float.MaxValue;
            for (int i = 0; i < enemies.Count; i++)
            {
                ITargetable enemy = enemies[i];
                if (!CanAttackTarget(enemy))
                    continue;
                float distance = (enemy.GetGroundPosition() - position).sqrMagnitude;
                if (distance < bestDistance)
                {
                    bestDistance = distance;
                    best = enemy;
                }
            }
            return best;
        }

        public override bool CanAttackTarget(ITargetable gameCharacter)
        {
            GameCharacter player = Player;
            // The self check compares references, so the character is never its own target even if
            // IsEnemy would allow it.
            if (!GameManager.IsValid(gameCharacter) || player == null || ReferenceEquals(gameCharacter, player))
                return false;
            return gameCharacter.IsActive() && gameCharacter.IsAlive() && player.IsEnemy(gameCharacter);
        }

        public override bool IsWaypointTarget()
        {
            return hasWaypoint_;
        }

        public override Vector3 GetWaypointTarget()
        {
            return waypoint_;
        }

        public override void ClearWaypointTarget()
        {
            hasWaypoint_ = false;
            // Without a target the waypoint was the place, so the place goes too; with a target
            // the place stays.
            if (targetState_ == TargetState.None)
                hasMovePosition_ = false;
        }

        /// <summary>
        /// The waypoint becomes the place the AI walks to (a target's place wins while it has one).
        /// </summary>
        public override void SetWaypointTarget(Vector3 position)
        {
            waypoint_ = position;
            hasWaypoint_ = true;
            // A target's place wins: the waypoint becomes the place only when there is no target
            // or no commitment, otherwise it is stored for later.
            if (targetState_ == TargetState.None || target_ == null)
                SetCurrentTargetPosition(position);
        }

        public override bool RefreshWaypointTarget(Vector3 position)
        {
            Vector3 destination;
            // The waypoint becomes the nearest reachable point of the path, not the requested one.
            if (!FindPath(position, out destination))
                return false;
            SetWaypointTarget(destination);
            return true;
        }

        /// <summary>
        /// A random reachable point whose offset from position lies, on x and on z separately,
        /// between minArea and maxArea in either direction (y within maxArea.y).
        /// </summary>
        public override bool FindWaypointTargetInArea(Vector3 position, Vector3 minArea, Vector3 maxArea)
        {
            // Example: minArea.x 1 and maxArea.x 3 give an x offset in -3..-1 or 1..3; the y
            // offset is always zero, and the found point may differ in height from position by
            // maxArea.y or at least 0.5.
            for (int i = 0; i < Mathf.Max(1, waypointSearchTries); i++)
            {
                Vector3 offset = new Vector3(
                    RandomSigned(minArea.x, maxArea.x),
                    0f,
                    RandomSigned(minArea.z, maxArea.z));
                Vector3 destination;
                if (FindPath(position + offset, out destination) && Mathf.Abs(destination.y - position.y) <= Mathf.Max(maxArea.y, 0.5f))
                {
                    SetWaypointTarget(destination);
                    return true;
                }
            }
            return false;
        }

        private static float RandomSigned(float min, float max)
        {
            // Signs of the limits are dropped, and a max smaller than min collapses the range to
            // min.
            min = Mathf.Abs(min);
            max = Mathf.Max(min, Mathf.Abs(max));
            float value = Random.Range(min, max);
            return Random.value < 0.5f ? -value : value;
        }

        /// <summary>
        /// The nearest object carrying the buff tag inside maxArea around position but outside
        /// minArea (box half-extents); it becomes the waypoint.
        /// </summary>
        public override GameObject FindWaypointTargetInAreaWithTag(Vector3 position, Vector3 minArea, Vector3 maxArea, int tag)
        {
            // Scans the scene on every call and skips the AI's own object and objects without the
            // tag.
            BuffComponent[] tagged = FindObjectsOfType<BuffComponent>();
            GameObject best = null;
            float bestDistance = float.MaxValue;
            for (int i = 0; i < tagged.Length; i++)
            {
                BuffComponent component = tagged[i];
                if (component == null || component.gameObject == gameObject || !component.WithTag(tag))
                    continue;
                Vector3 offset = component.transform.position - position;
                Vector3 abs = new Vector3(Mathf.Abs(offset.x), Mathf.Abs(offset.y), Mathf.Abs(offset.z));
                // The box test runs per axis: an object farther than maxArea on any axis is
                // rejected.
                if (abs.x > maxArea.x || abs.y > maxArea.y || abs.z > maxArea.z)
                    continue;
                // An object is rejected as too close only when it lies inside minArea on all three
                // axes. Example: minArea (1, 1, 1) and offset (0.5, 0, 3) pass, because z is at
                // least 1.
                if (abs.x < minArea.x && abs.y < minArea.y && abs.z < minArea.z)
                    continue;
                Vector3 destination;
                if (!FindPath(component.transform.position, out destination))
                    continue;
                // Ranked by straight squared distance, not path length; the reachability check
                // above only filters.
                float distance = offset.sqrMagnitude;
                if (distance < bestDistance)
                {
                    bestDistance = distance;
                    best = component.gameObject;
                }
            }
            if (best != null)
                SetWaypointTarget(best.transform.position);
            return best;
        }

        /// <summary>
        /// A random reachable point on an arc to the left (smaller z) and/or right of position:
        /// arcAngle is the half angle around the left/right axis, the radius lies between min and
        /// max, and height lifts the point by up to that much (flyers).
        /// </summary>
        public override bool FindWaypointTargetInArc(Vector3 position, float arcAngle, float minRadius, float maxRadius, float height, bool useLeft, bool useRight)
        {
            if (!useLeft && !useRight)
                return false;
            for (int i = 0; i < Mathf.Max(1, waypointSearchTries); i++)
            {
                // With both sides allowed each try picks one at random; with one side only that
                // side is used.
                bool left = useLeft && (!useRight || Random.value < 0.5f);
                Vector3 axis = left ? Vector3.back : Vector3.forward;
                float angle = Random.Range(-arcAngle, arcAngle);
                float radius = Random.Range(Mathf.Min(minRadius, maxRadius), Mathf.Max(minRadius, maxRadius));
                // Example: with arcAngle 30 the point lies within 30 degrees of the left or right
                // axis, rotated around y in the ground plane, at a radius between the two limits
                // in either order.
                Vector3 candidate = position + Quaternion.Euler(0f, angle, 0f) * axis * radius;
                // The lift is added before FindPath, so with a NavMesh under the character the
                // accepted point is the path end on the mesh.
                candidate.y += Random.Range(0f, Mathf.Max(0f, height));
                Vector3 destination;
                if (FindPath(candidate, out destination))
                {
                    SetWaypointTarget(destination);
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Finds the arena walls (the layerMask) by probing left/right (z) and near/far (x) from
        /// position, keeps horizontalBoundsDistance (left, right) and verticalBoundsDistance
        /// (near, far) away from them, and picks a random point there at least minDistance from
        /// position. Fails when a wall is missing on either horizontal side.
        /// </summary>
        public override bool FindWaypointTargetInArenaBounds(Vector3 position, float minDistance, Vector2 horizontalBoundsDistance, Vector2 verticalBoundsDistance, int layerMask)
        {
            // Rays reach 100 units from half a unit above position; both z walls are required, the
            // x walls are optional.
            const float probe = 100f;
            Vector3 origin = position + Vector3.up * 0.5f;
            RaycastHit hit;
            if (!Physics.Raycast(origin, Vector3.back, out hit, probe, layerMask, QueryTriggerInteraction.Ignore))
                return false;
            // Example: a wall 4 units behind along z with horizontalBoundsDistance.x 1 gives minZ
            // = z - 3.
            float minZ = position.z - hit.distance + horizontalBoundsDistance.x;
            if (!Physics.Raycast(origin, Vector3.forward, out hit, probe, layerMask, QueryTriggerInteraction.Ignore))
                return false;
            float maxZ = position.z + hit.distance - horizontalBoundsDistance.y;
            float minX = position.x;
            float maxX = position.x;
            if (Physics.Raycast(origin, Vector3.left, out hit, probe, layerMask, QueryTriggerInteraction.Ignore))
                minX = position.x - hit.distance + verticalBoundsDistance.x;
            if (Physics.Raycast(origin, Vector3.right, out hit, probe, layerMask, QueryTriggerInteraction.Ignore))
                maxX = position.x + hit.distance - verticalBoundsDistance.y;
            if (minZ > maxZ)
                return false;
            // When the x margins overlap, x stays fixed at position.x rather than failing.
            if (minX > maxX)
                minX = maxX = position.x;

            for (int i = 0; i < Mathf.Max(1, waypointSearchTries); i++)
            {
                // The candidate keeps position.y; FindPath decides the final height.
                Vector3 candidate = new Vector3(Random.Range(minX, maxX), position.y, Random.Range(minZ, maxZ));
                Vector3 offset = candidate - position;
                offset.y = 0f;
                // Candidates too close count as tries, so a small arena with a large minDistance
                // can use up every try.
                if (offset.magnitude < minDistance)
                    continue;
                Vector3 destination;
                if (FindPath(candidate, out destination))
                {
                    SetWaypointTarget(destination);
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Looks at the enemies inside area (half-extents around the AI) in order of priority tag,
        /// target priority and distance, and takes the first one it can commit to attacking; then
        /// the first it can wait for; then, for see, the first one. Only the checks asked for run.
        /// </summary>
        public override void FindEnemyTargetInArea(Vector3 _area, float _distance, bool _forceNewPosition, bool _randomTargetWaitPosition, bool _preferFarPosition, bool _checkAttack, bool _checkWait, bool _checkSee, int[] priorityTags)
        {
            // Collection sorts the candidates once; the search then walks that order for attack,
            // wait and see in turn.
            CollectCandidates(_area, priorityTags, false);
            SearchCandidates(_distance, _forceNewPosition, _randomTargetWaitPosition, _preferFarPosition, _checkAttack, _checkWait, _checkSee, null, null, 0f);
        }

        /// <summary>
        /// Like FindEnemyTargetInArea, but a provoked enemy only considers the hero who provoked it.
        /// </summary>
        public override void FindEnemyTargetProvocatorInArea(Vector3 _area, float _distance, bool _forceNewPosition, bool _randomTargetWaitPosition, bool _preferFarPosition, bool _checkAttack, bool _checkWait, bool _checkSee)
        {
            // Not provoked, this behaves like FindEnemyTargetInArea without priority tags.
            CollectCandidates(_area, null, true);
            SearchCandidates(_distance, _forceNewPosition, _randomTargetWaitPosition, _preferFarPosition, _checkAttack, _checkWait, _checkSee, null, null, 0f);
        }

        public override void FindEnemyTargetInAreaInPoints(Vector3 _area, float _distance, bool _forceNewPosition, bool _randomTargetWaitPosition, bool _preferFarPosition, float PointRadius, bool _checkAttack, List<Vector3> AttackPointsList, bool _checkWait, List<Vector3> WaitPointsList, bool _checkSee)
        {
            // No priority tags here; the point lists replace the buffer's own places.
            CollectCandidates(_area, null, false);
            SearchCandidates(_distance, _forceNewPosition, _randomTargetWaitPosition, _preferFarPosition, _checkAttack, _checkWait, _checkSee, AttackPointsList, WaitPointsList, PointRadius);
        }

        private void SearchCandidates(float distance, bool forceNewPosition, bool randomPosition, bool preferFar, bool checkAttack, bool checkWait, bool checkSee, List<Vector3> attackPoints, List<Vector3> waitPoints, float pointRadius)
        {
            List<ITargetable> collisions = GetCollisionCharacters();
            // Attack is tried before wait and wait before see, and the first successful commitment
            // ends the search, so at most one target is set per call.
            if (checkAttack && CommitToFirstCandidate(false, collisions, distance, forceNewPosition, randomPosition, preferFar, attackPoints, pointRadius))
                return;
            if (checkWait && CommitToFirstCandidate(true, collisions, distance, forceNewPosition, randomPosition, preferFar, waitPoints, pointRadius))
                return;
            if (checkSee)
            {
                for (int i = 0; i < candidates_.Count; i++)
                {
                    if (SetSeeTarget(candidates_[i]))
                        return;
                }
            }
        }

        /// <summary> Commits to the first candidate with room and a free place to attack (or wait) from. </summary>
        private bool CommitToFirstCandidate(bool wait, List<ITargetable> collisions, float distance, bool forceNewPosition, bool randomPosition, bool preferFar, List<Vector3> points, float pointRadius)
        {
            Vector3 position, relative;
            bool left, right;
            for (int i = 0; i < candidates_.Count; i++)
            {
                ITargetable candidate = candidates_[i];
                if (!CanCommit(candidate, wait, out left, out right))
                    continue;
                // With a point list FindPointPlace is used, which ignores preferFar and the wait
                // flag; otherwise the target's buffer chooses the place.
                bool found = points != null
                    ? FindPointPlace(candidate, collisions, distance, forceNewPosition, randomPosition, points, pointRadius, out position, out relative, left, right)
                    : FindPlace(candidate, collisions, distance, forceNewPosition, randomPosition, preferFar, out position, out relative, left, right, wait);
                // The Set call checks the target again, so a candidate that fails there falls
                // through to the next one.
                if (found && (wait ? SetWaitForTargetAttack(candidate, position, relative) : SetTargetAttack(candidate, position, relative)))
                    return true;
            }
            return false;
        }

        private void CollectCandidates(Vector3 area, int[] priorityTags, bool provocatorOnly)
        {
            candidates_.Clear();
            GameCharacter player = Player;
            if (player == null)
                return;
            Vector3 position = player.GetGroundPosition();

            // A provoked AI considers only its provocator, and the list is not sorted because it
            // holds one entry at most.
            if (provocatorOnly && player.IsProvoked())
            {
                ITargetable provocator = player.GetProvocationTarget();
                if (provocator != null && CanAttackTarget(provocator) && provocator.IsInArea(position, area))
                    candidates_.Add(provocator);
                return;
            }

            List<ITargetable> enemies = player.GetEnemyList();
            for (int i = 0; i < enemies.Count; i++)
            {
                ITargetable enemy = enemies[i];
                if (CanAttackTarget(enemy) && enemy.IsInArea(position, area))
                    candidates_.Add(enemy);
            }

            // The current target, else the last one dropped, wins among equals, so the AI does not
            // switch between equally ranked enemies.
            ITargetable previous = target_ ?? previousTarget_;
            // Order: lower priority-tag rank first, then higher priority (0 when IgnorePriority),
            // then the remembered target, then the nearest by squared ground distance.
            candidates_.Sort((a, b) =>
            {
                int tagA = PriorityTagRank(a, priorityTags);
                int tagB = PriorityTagRank(b, priorityTags);
                if (tagA != tagB)
                    return tagA.CompareTo(tagB);
                int priorityA = a.IgnorePriority() ? 0 : a.GetPriority();
                int priorityB = b.IgnorePriority() ? 0 : b.GetPriority();
                if (priorityA != priorityB)
                    return priorityB.CompareTo(priorityA);
                bool previousA = ReferenceEquals(a, previous);
                bool previousB = ReferenceEquals(b, previous);
                if (previousA != previousB)
                    return previousA ? -1 : 1;
                float distanceA = (a.GetGroundPosition() - position).sqrMagnitude;
                float distanceB = (b.GetGroundPosition() - position).sqrMagnitude;
                return distanceA.CompareTo(distanceB);
            });
        }

        /// <summary> Index of the first priority tag the target carries; untagged targets go last. </summary>
        private static int PriorityTagRank(ITargetable targetable, int[] priorityTags)
        {
            // Example: tags [7, 3] and a target carrying 3 gives rank 1, one carrying neither
            // gives 2; with no tags every target ranks 0 and tags play no part.
            if (priorityTags == null || priorityTags.Length == 0)
                return 0;
            // A target without a BuffComponent ranks with the untagged ones.
            BuffComponent buffComponent = targetable.gameObject != null ? targetable.gameObject.GetComponent<BuffComponent>() : null;
            if (buffComponent == null)
                return priorityTags.Length;
            for (int i = 0; i < priorityTags.Length; i++)
            {
                if (buffComponent.WithTag(priorityTags[i]))
                    return i;
            }
            return priorityTags.Length;
        }

        /// <summary>
        /// The characters whose places a new place must keep clear of: every other living
        /// character of this AI's faction.
        /// </summary>
        protected List<ITargetable> GetCollisionCharacters()
        {
            // The AI itself and inactive or dead characters are left out; the faction is compared
            // with the AI's own.
            collisionCharacters_.Clear();
            GameCharacter player = Player;
            List<ITargetable> all = GameManager.GetGameCharacters();
            if (all == null || player == null)
                return collisionCharacters_;
            for (int i = 0; i < all.Count; i++)
            {
                ITargetable other = all[i];
                if (other == null || ReferenceEquals(other, player) || !other.IsActive() || !other.IsAlive())
                    continue;
                if (other.Faction() == player.Faction())
                    collisionCharacters_.Add(other);
            }
            return collisionCharacters_;
        }

        public override ITargetable GetPreviousTarget()
        {
            return previousTarget_;
        }

        public override ITargetable GetTarget()
        {
            // Any committed state counts, See included.
            return targetState_ == TargetState.None ? null : target_;
        }

        public override bool HasTargetNone()
        {
            // True also when a state is set but the target is gone.
            return targetState_ == TargetState.None || target_ == null;
        }

        public override ITargetable GetSeeTarget()
        {
            return targetState_ == TargetState.See ? target_ : null;
        }

        public override bool HasTargetSee()
        {
            return targetState_ == TargetState.See && target_ != null;
        }

        public override ITargetable GetWaitTarget()
        {
            return targetState_ == TargetState.Wait ? target_ : null;
        }

        public override bool HasTargetWait()
        {
            return targetState_ == TargetState.Wait && target_ != null;
        }

        public override ITargetable GetAttackTarget()
        {
            return targetState_ == TargetState.Attack ? target_ : null;
        }

        public override bool HasTargetAttack()
        {
            return targetState_ == TargetState.Attack && target_ != null;
        }

        /// <summary>
        /// Attacks the target whatever its buffer allows: takes a free attack place if there is
        /// one, else the middle of the attack band on the side the AI stands on.
        /// </summary>
        public override void ForceSetPlayerTargetAttack(ITargetable gameCharacter)
        {
            if (gameCharacter == null)
                return;
            Vector3 position, relative;
            // Bypasses CanCommit: both sides and distance 0 are offered, and the fallback is used
            // when the buffer finds no place.
            if (!CanSetTargetAttackPosition(gameCharacter, GetCollisionCharacters(), 0f, false, false, false, out position, out relative, true, true))
                DefaultPlace(gameCharacter, false, TargetSide(gameCharacter) > 0f, out position, out relative);
            // Sets the target without CanAttackTarget, and with a buffer it is still registered as
            // an attacker.
            SetTarget(gameCharacter, TargetState.Attack, position, relative);
        }

        /// <summary>
        /// Notices the target without committing: the AI keeps its current distance to it.
        /// </summary>
        public override bool SetSeeTarget(ITargetable gameCharacter)
        {
            if (!CanSetSeeTarget(gameCharacter))
                return false;
            Vector3 position = Player.GetGroundPosition();
            // The offset is AI minus target, so UpdateTargetMovePosition later keeps this distance
            // and side as the target moves.
            SetTarget(gameCharacter, TargetState.See, position, position - gameCharacter.GetGroundPosition());
            return true;
        }

        public override bool CanSetSeeTarget(ITargetable gameCharacter)
        {
            return CanAttackTarget(gameCharacter);
        }

        public override bool SetTargetAttack(ITargetable gameCharacter, Vector3 _targetPositionResult, Vector3 _targetRelativePositionResult)
        {
            if (!CanAttackTarget(gameCharacter))
                return false;
            SetTarget(gameCharacter, TargetState.Attack, _targetPositionResult, _targetRelativePositionResult);
            return true;
        }

        public override bool CanSetTargetAttack(ITargetable gameCharacter, out bool _canSetLeft, out bool _canSetRight)
        {
            // Only asks the buffer; nothing is registered until SetTargetAttack.
            return CanCommit(gameCharacter, false, out _canSetLeft, out _canSetRight);
        }

        public override bool CanSetTargetAttackPosition(ITargetable gameCharacter, List<ITargetable> _collisionCharacters, float _distance, bool _forceNewPosition, bool _randomTargetWaitPosition, bool _preferFarPosition, out Vector3 _targetPosition, out Vector3 _targetRelativePosition, bool _canSetLeft, bool _canSetRight)
        {
            return FindPlace(gameCharacter, _collisionCharacters, _distance, _forceNewPosition, _randomTargetWaitPosition, _preferFarPosition, out _targetPosition, out _targetRelativePosition, _canSetLeft, _canSetRight, false);
        }

        public override bool CanSetTargetAttackPositionInPoints(ITargetable gameCharacter, List<ITargetable> _collisionCharacters, float _distance, bool _forceNewPosition, bool _randomTargetWaitPosition, List<Vector3> AttackPointsList, float PointRadius, out Vector3 _targetPosition, out Vector3 _targetRelativePosition, bool _canSetLeft, bool _canSetRight)
        {
            return FindPointPlace(gameCharacter, _collisionCharacters, _distance, _forceNewPosition, _randomTargetWaitPosition, AttackPointsList, PointRadius, out _targetPosition, out _targetRelativePosition, _canSetLeft, _canSetRight);
        }

        public override bool SetWaitForTargetAttack(ITargetable gameCharacter, Vector3 _targetPositionResult, Vector3 _targetRelativePositionResult)
        {
            if (!CanAttackTarget(gameCharacter))
                return false;
            SetTarget(gameCharacter, TargetState.Wait, _targetPositionResult, _targetRelativePositionResult);
            return true;
        }

        public override bool CanSetWaitForTargetAttack(ITargetable gameCharacter, out bool _canSetLeft, out bool _canSetRight)
        {
            return CanCommit(gameCharacter, true, out _canSetLeft, out _canSetRight);
        }

        public override bool CanSetWaitForTargetAttackPosition(ITargetable gameCharacter, List<ITargetable> _collisionCharacters, float _distance, bool _forceNewPosition, bool _randomTargetWaitPosition, bool _preferFarPosition, out Vector3 _targetPosition, out Vector3 _targetRelativePosition, bool _canSetLeft, bool _canSetRight)
        {
            return FindPlace(gameCharacter, _collisionCharacters, _distance, _forceNewPosition, _randomTargetWaitPosition, _preferFarPosition, out _targetPosition, out _targetRelativePosition, _canSetLeft, _canSetRight, true);
        }

        public override bool CanSetWaitForTargetAttackPositionInPoints(ITargetable gameCharacter, List<ITargetable> _collisionCharacters, float _distance, bool _forceNewPosition, bool _randomTargetWaitPosition, List<Vector3> WaitPointsList, float PointRadius, out Vector3 _targetPosition, out Vector3 _targetRelativePosition, bool _canSetLeft, bool _canSetRight)
        {
            return FindPointPlace(gameCharacter, _collisionCharacters, _distance, _forceNewPosition, _randomTargetWaitPosition, WaitPointsList, PointRadius, out _targetPosition, out _targetRelativePosition, _canSetLeft, _canSetRight);
        }

        /// <summary> Whether the target takes this AI as an attacker (or, with wait, a waiter). </summary>
        private bool CanCommit(ITargetable gameCharacter, bool wait, out bool canSetLeft, out bool canSetRight)
        {
            // Both sides start false, so a target that cannot be attacked reports no side.
            canSetLeft = canSetRight = false;
            if (!CanAttackTarget(gameCharacter))
                return false;
            CommitmentBuffer buffer = TargetBuffer(gameCharacter);
            if (buffer == null)
            {
                // A target without a buffer accepts any number of attackers and waiters on either
                // side.
                canSetLeft = canSetRight = true;
                return true;
            }
            return wait
                ? buffer.CanAddWaitEnemy(Player, out canSetLeft, out canSetRight)
                : buffer.CanAddAttackEnemy(Player, out canSetLeft, out canSetRight);
        }

        /// <summary> An attack (or wait) place from the target's buffer, else the default one. </summary>
        private bool FindPlace(ITargetable gameCharacter, List<ITargetable> collisions, float distance, bool forceNewPosition, bool randomPosition, bool preferFar, out Vector3 position, out Vector3 relative, bool canSetLeft, bool canSetRight, bool wait)
        {
            CommitmentBuffer buffer = TargetBuffer(gameCharacter);
            if (buffer != null)
                return wait
                    ? buffer.CanSetWaitPosition(this, gameCharacter, collisions, distance, forceNewPosition, randomPosition, preferFar, out position, out relative, canSetLeft, canSetRight)
                    : buffer.CanSetAttackPosition(this, gameCharacter, collisions, distance, forceNewPosition, randomPosition, preferFar, out position, out relative, canSetLeft, canSetRight);
            // Without a buffer, collisions, distance and the other flags play no part; position is
            // written even when no side is allowed, but the result is then false.
            return DefaultPlace(gameCharacter, wait, PreferredSide(gameCharacter, canSetLeft, canSetRight), out position, out relative) && (canSetLeft || canSetRight);
        }

        /// <summary>
        /// Picks from fixed level points: the point the AI already stands on (within PointRadius)
        /// unless a new one is forced, else the nearest (or a random) point on an allowed side of
        /// the target that no other character stands on or walks to.
        /// </summary>
        protected bool FindPointPlace(ITargetable gameCharacter, List<ITargetable> collisions, float distance, bool forceNewPosition, bool randomPoint, List<Vector3> points, float pointRadius, out Vector3 position, out Vector3 relative, bool canSetLeft, bool canSetRight)
        {
            // A missing target or an empty point list fails with both outputs at zero.
            position = relative = Vector3.zero;
            if (gameCharacter == null || points == null || points.Count == 0)
                return false;
            Vector3 center = gameCharacter.GetGroundPosition();
            Vector3 current = Player.GetGroundPosition();
            float radius = Player.GetCharacterColliderRadius();

            int best = -1;
            float bestDistance = float.MaxValue;
            // With a random choice the scan starts at a random index and takes the first allowed
            // free point from there.
            int offset = randomPoint ? Random.Range(0, points.Count) : 0;
            for (int n = 0; n < points.Count; n++)
            {
                int i = (n + offset) % points.Count;
                Vector3 point = points[i];
                // The side of a point is judged on z only, like TargetSide.
                bool left = point.z < center.z;
                if (left ? !canSetLeft : !canSetRight)
                    continue;
                if (!TargetableCommitmentBuffer.IsPlaceFree(Player, null, point, radius, collisions, distance))
                    continue;
                Vector3 d = point - current;
                d.y = 0f;
                float squared = d.sqrMagnitude;
                // Unless a new place is forced, a free point within pointRadius of the AI wins at
                // once, so the AI keeps the point it already stands on.
                if (!forceNewPosition && squared <= pointRadius * pointRadius)
                {
                    best = i;
                    break;
                }
                if (randomPoint)
                {
                    best = i;
                    break;
                }
                if (squared < bestDistance)
                {
                    bestDistance = squared;
                    best = i;
                }
            }
            if (best < 0)
                return false;
            position = points[best];
            // The offset is kept so the place follows the target, even though the point itself is
            // fixed in the level.
            relative = position - center;
            return true;
        }

        /// <summary> True for the right side: the side the AI stands on when allowed, else the other. </summary>
        private bool PreferredSide(ITargetable gameCharacter, bool canSetLeft, bool canSetRight)
        {
            // A negative TargetSide means the target has the smaller z, so the AI stands on the
            // target's right. Example: AI at z 5, target at z 3 gives right, unless the right side
            // is not allowed.
            bool right = TargetSide(gameCharacter) < 0f;
            if (right && !canSetRight)
                right = false;
            else if (!right && !canSetLeft)
                right = true;
            return right;
        }

        /// <summary>
        /// A place for targets without a CommitmentBuffer: on the given side along z, in the middle
        /// of the attack band (or past it for waiting).
        /// </summary>
        protected bool DefaultPlace(ITargetable gameCharacter, bool wait, bool right, out Vector3 position, out Vector3 relative)
        {
            // Example: minAttackDistance 0.5, maxAttackDistance 1.5 and radii 0.4 + 0.4 give 1.0 +
            // 0.8 = 1.8 for attacking and 1.5 + 0.8 + 2 = 4.3 for waiting.
            float radii = gameCharacter.GetCharacterColliderRadius() + Player.GetCharacterColliderRadius();
            float distance = (minAttackDistance + maxAttackDistance) * 0.5f + radii;
            if (wait)
                distance = maxAttackDistance + radii + 2f;
            // The offset lies purely along z; x and height come from the target.
            relative = (right ? Vector3.forward : Vector3.back) * distance;
            position = gameCharacter.GetGroundPosition() + relative;
            return true;
        }

        protected void SetTarget(ITargetable gameCharacter, TargetState state, Vector3 position, Vector3 relative)
        {
            // A new target releases the old one through CleanEnemyCommitment, which also records
            // it as previousTarget_; the same target only calls both buffer Remove methods before
            // the matching Add below.
            if (!ReferenceEquals(gameCharacter, target_))
                CleanEnemyCommitment();
            else
                LeaveBuffer(gameCharacter);
            target_ = gameCharacter;
            targetState_ = state;
            targetRelativePosition_ = relative;
            SetCurrentTargetPosition(position);

            // A See commitment never enters the buffer.
            CommitmentBuffer buffer = TargetBuffer(gameCharacter);
            if (buffer != null)
            {
                if (state == TargetState.Attack)
                    buffer.AddAttackEnemy(Player);
                else if (state == TargetState.Wait)
                    buffer.AddWaitEnemy(Player);
            }
        }

        /// <summary> Gives up this AI's attack or wait place in the target's buffer. </summary>
        private void LeaveBuffer(ITargetable target)
        {
            CommitmentBuffer buffer = TargetBuffer(target);
            if (buffer != null)
            {
                buffer.RemoveAttackEnemy(Player);
                buffer.RemoveWaitEnemy(Player);
            }
        }

        protected static CommitmentBuffer TargetBuffer(ITargetable gameCharacter)
        {
            // Invalid targets have no buffer here, so callers fall back to the default places and
            // the band test.
            return GameManager.IsValid(gameCharacter) ? gameCharacter.CommitmentBuffer : null;
        }
        #endregion

        #region Target Position
        /// <summary>
        /// Free when no other character of this faction stands on or walks to a place within
        /// distance of the position.
        /// </summary>
        public override bool IsTargetPositionAvailable(Vector3 _targetPosition, float _distance)
        {
            // Passes the AI's own radius and the current same-faction list; note this refills the
            // shared collision list.
            return TargetableCommitmentBuffer.IsPlaceFree(Player, null, _targetPosition, Player.GetCharacterColliderRadius(), GetCollisionCharacters(), _distance);
        }
        #endregion

        #region Evade
        public override bool IsEvadeActive()
        {
            return Player != null && Player.Evade();
        }

        public override bool StartEvade(Vector3 evadeDirection)
        {
            GameCharacter player = Player;
            if (player == null || !player.CanBeControlled() || !player.CanStartEvade())
                return false;
            // Stops the walk velocity before the evade takes over the movement.
            StopWalking();
            return player.StartLocomotionStateEvade(evadeDirection);
        }

        public override bool StartEvadeToPositionWithSpeed(Vector3 targetPosition, float speed)
        {
            GameCharacter player = Player;
            if (player == null || !player.CanBeControlled() || !player.CanStartEvade())
                return false;
            StopWalking();
            return player.StartLocomotionStateEvadeToPositionWithSpeed(targetPosition, speed);
        }
        #endregion

        #region Combat
        /// <summary>
        /// Continues the ComboConfig sequence the last attack started: once the running attack
        /// opens its next-combo-hit window, the following step of that sequence starts.
        /// </summary>
        public override void StartNextComboAttack()
        {
            GameCharacter player = Player;
            // Requires a running attack whose next-combo-hit window is open; otherwise this call
            // does nothing.
            if (player == null || !player.IsAttackActive() || !player.CanStartNextComboHit())
                return;
            ComboConfig combo = player.ComboKonfig;
            // Nothing continues when the last attack matched no sequence (-1) or the index is
            // outside the configuration.
            if (combo == null || comboSequence_ < 0 || comboSequence_ >= combo.ComboSequences.Length)
                return;
            ComboConfig.ComboAttack[] steps = combo.ComboSequences[comboSequence_].Combos;
            int next = comboStep_ + 1;
            // At the last step of the sequence there is no follow-up.
            if (steps == null || next >= steps.Length)
                return;
            // Example: sequence 2 at step 0 starts the attack id of step 1, and comboStep_ becomes
            // 1 only if that attack begins.
            int attackId = combo.GetAttackId(steps[next].Id);
            FaceTargetUnlessLocked();
            if (player.BeginBuferedAttack(attackId, 0f, false, true))
                comboStep_ = next;
        }
        #endregion

        #region Attack
        public override float GetAnticipationTime()
        {
            return Player != null ? Player.Anticipation : 0f;
        }

        /// <summary>
        /// Starts attack _attackId (its index in AttacksConfig) after Anticipation seconds. As in
        /// ComboConfig, the flags say from which stance it may start; a follow-up inside a running
        /// attack's next-combo-hit window is always allowed. Faces the target first unless the
        /// facing is locked.
        /// </summary>
        public override bool StartAttack(int _attackId, float Anticipation, bool Stand, bool Move, bool Run, bool Guard, bool Air, int ParryFinisher)
        {
            GameCharacter player = Player;
            if (player == null || !CanStartAttack())
                return false;
            // The id must index AttacksKonfig.Attacks.
            if (player.AttacksKonfig == null || _attackId < 0 || _attackId >= player.AttacksKonfig.Attacks.Length)
                return false;

            bool continued = player.IsAttackActive();
            if (continued)
            {
                // Inside a running attack the stance flags are skipped; only the combo window
                // decides.
                if (!player.CanStartNextComboHit())
                    return false;
            }
            else
            {
                // The combo state is refreshed before it is read, so the stance reflects the
                // character's current situation.
                player.RefreshPlayerComboStateReset();
                ComboConfig.ComboType state = player.GetPlayerComboState();
                // A ParryFinisher of 0 or less never matches, so that stance is only checked when
                // a value is given.
                bool stanceAllowed = (Stand && state.Stand) || (Move && state.Move) || (Run && state.Run)
                    || (Guard && state.Guard) || (Air && state.Air)
                    || (ParryFinisher > 0 && state.ParryFinisher == ParryFinisher);
                if (!stanceAllowed)
                    return false;
            }

            StopWalking();
            FaceTargetUnlessLocked();

            // Set before BeginBuferedAttack and reset to 0 when the attack is refused, so a failed
            // attack leaves no wind-up delay behind.
            player.SetAnticipation(Anticipation, true);
            if (!player.BeginBuferedAttack(_attackId, 0f, false, continued))
            {
                player.SetAnticipation(0f, true);
                return false;
            }
            // Only after a successful start, so a refused attack keeps the previous sequence and
            // step.
            FindComboStep(_attackId);
            return true;
        }

        /// <summary> Remembers the ComboConfig sequence and step the attack belongs to. </summary>
        private void FindComboStep(int attackId)
        {
            // Example: sequences A = [x, y] and B = [y, z]; at A step 0, attack y continues to A
            // step 1; with no sequence, attack y is first found at A step 1. An attack found
            // nowhere resets both to -1, which disables StartNextComboAttack.
            ComboConfig combo = Player.ComboKonfig;
            if (combo != null && combo.ComboSequences != null)
            {
                // A follow-up of the current sequence wins over the first match elsewhere.
                if (comboSequence_ >= 0 && comboSequence_ < combo.ComboSequences.Length)
                {
                    ComboConfig.ComboAttack[] steps = combo.ComboSequences[comboSequence_].Combos;
                    int next = comboStep_ + 1;
                    if (steps != null && next < steps.Length && combo.GetAttackId(steps[next].Id) == attackId)
                    {
                        comboStep_ = next;
                        return;
                    }
                }
                for (int s = 0; s < combo.ComboSequences.Length; s++)
                {
                    ComboConfig.ComboAttack[] steps = combo.ComboSequences[s].Combos;
                    if (steps == null)
                        continue;
                    for (int i = 0; i < steps.Length; i++)
                    {
                        if (combo.GetAttackId(steps[i].Id) == attackId)
                        {
                            comboSequence_ = s;
                            comboStep_ = i;
                            return;
                        }
                    }
                }
            }
            comboSequence_ = comboStep_ = -1;
        }

        /// <summary>
        /// True while the AI stands on the side of its target it committed to.
        /// </summary>
        public override bool IsOnCorrectSideOfEnemy()
        {
            if (target_ == null || targetState_ == TargetState.None)
                return false;
            // Compares the sign of the AI's z offset from the target with the sign of the
            // committed offset; a relative z of 0 counts as the right side, and equal z always
            // counts as correct.
            float side = Player.GetGroundPosition().z - target_.GetGroundPosition().z;
            return side == 0f || (side < 0f) == (targetRelativePosition_.z < 0f);
        }

        public override bool IsAttackActive()
        {
            return Player != null && Player.IsAttackActive();
        }
        #endregion

        #region Attack Position
        public override bool CanStartNextComboHit()
        {
            return Player != null && Player.IsAttackActive() && Player.CanStartNextComboHit();
        }

        public override bool CanStartNewCombo()
        {
            return Player != null && Player.IsAttackActive() && Player.CanStartNewCombo();
        }

        public override bool CanStartAttack()
        {
            return Player != null && Player.CanBeControlled() && Player.CanStartAttack();
        }

        public override bool IsInAttackPos(Vector3 _targetPosition, Vector3 _targetGroundPosition, float _distance)
        {
            // Only the ground position counts, measured against the held place with the plain
            // distance, unlike IsInTargetPos, which compares squared distances.
            return IsInPlace(_targetGroundPosition, _distance, false);
        }

        public override bool IsInAttackArea(Vector3 _targetPosition, Vector3 _targetGroundPosition, float _border, bool _checkVaildTarget = true)
        {
            return IsInTargetArea(_targetPosition, _targetGroundPosition, _border, _checkVaildTarget, false);
        }

        public override Vector3 GetAttackPos()
        {
            // The same stored place is returned whatever the state, a waypoint included.
            return PlayerTargetMovePosition_;
        }
        #endregion

        #region Wait Position
        public override bool CanStartWait()
        {
            // Unlike CanStartMoveTo this does not need CanBeMovedByController.
            return Player != null && Player.CanBeControlled() && !Player.IsAttackActive();
        }

        public override bool IsInWaitPos(Vector3 _targetPosition, Vector3 _targetGroundPosition, float _distance)
        {
            return IsInPlace(_targetGroundPosition, _distance, true);
        }

        public override bool IsInWaitArea(Vector3 _targetPosition, Vector3 _targetGroundPosition, float _border, bool _checkVaildTarget = true)
        {
            return IsInTargetArea(_targetPosition, _targetGroundPosition, _border, _checkVaildTarget, true);
        }

        public override Vector3 GetWaitPos()
        {
            return PlayerTargetMovePosition_;
        }

        /// <summary> Within distance of the attack (or wait) place this AI holds. </summary>
        private bool IsInPlace(Vector3 groundPosition, float distance, bool wait)
        {
            // False unless the matching state is held with a target.
            if (!(wait ? HasTargetWait() : HasTargetAttack()))
                return false;
            Vector3 offset = groundPosition - PlayerTargetMovePosition_;
            offset.y = 0f;
            // Plain, not squared, ground distance.
            return offset.magnitude <= distance;
        }

        /// <summary> In the attack (or wait) area of the target, asked of its buffer when it has one. </summary>
        private bool IsInTargetArea(Vector3 position, Vector3 groundPosition, float border, bool checkValidTarget, bool wait)
        {
            // Without the validity check any committed target, See included, is measured and not
            // rechecked for being attackable.
            ITargetable target = checkValidTarget ? (wait ? GetWaitTarget() : GetAttackTarget()) : GetTarget();
            if (target == null || (checkValidTarget && !CanAttackTarget(target)))
                return false;
            CommitmentBuffer buffer = TargetBuffer(target);
            if (buffer != null)
                return wait
                    ? buffer.IsInWaitArea(this, position, groundPosition, border)
                    : buffer.IsInAttackArea(this, position, groundPosition, border);
            return IsInBand(target, groundPosition, border, wait);
        }

        /// <summary>
        /// Area test for targets without a CommitmentBuffer: distance on the ground plane inside
        /// the attack band (or past it for waiting) and within the max attack angle of the z axis.
        /// </summary>
        private bool IsInBand(ITargetable target, Vector3 groundPosition, float border, bool wait)
        {
            // Example: radii 0.8 with 0.5 and 1.5 give an attack band of 1.3 to 2.3 and a wait
            // band of 2.3 to 5.3; border widens both ends, and a distance of zero is always
            // rejected.
            Vector3 offset = groundPosition - target.GetGroundPosition();
            offset.y = 0f;
            float radii = target.GetCharacterColliderRadius() + Player.GetCharacterColliderRadius();
            float distance = offset.magnitude;
            float min = minAttackDistance + radii;
            float max = maxAttackDistance + radii;
            if (wait)
            {
                min = max;
                max = max + 3f;
            }
            if (distance < min - border || distance > max + border || distance <= 0f)
                return false;
            // The axis is chosen on the offset's own z side, so the angle is at most 90 degrees.
            return Vector3.Angle(offset.z < 0f ? Vector3.back : Vector3.forward, offset) <= maxAttackAngle;
        }
        #endregion

        #region CurrentTargetPosition
        /// <summary>
        /// Re-reads the place from the target (its position plus the committed offset); without a
        /// target the AI stays where it stands.
        /// </summary>
        public override void SetCurrentTargetPosition()
        {
            // Uses the target's live ground position, while UpdateTargetMovePosition uses the
            // cached one.
            if (target_ != null && targetState_ != TargetState.None)
                SetCurrentTargetPosition(target_.GetGroundPosition() + targetRelativePosition_);
            else if (hasWaypoint_)
                SetCurrentTargetPosition(waypoint_);
            else if (Player != null)
                SetCurrentTargetPosition(Player.GetGroundPosition());
        }

        public override void SetCurrentTargetPosition(Vector3 position)
        {
            PlayerTargetMovePosition_ = position;
            // Any place set here stays until Stop, ClearWaypointTarget without a target or arrival
            // at a waypoint clears it.
            hasMovePosition_ = true;
        }

        /// <summary>
        /// _distance is compared with the squared ground distance, as GameEnemyFlyerAiController does.
        /// </summary>
        public override bool IsInTargetPos(Vector3 _targetPosition, float _distance)
        {
            Vector3 offset = _targetPosition - PlayerTargetMovePosition_;
            offset.y = 0f;
            return offset.sqrMagnitude <= _distance;
        }

        public override Vector3 GetPlayerTargetMovePosition()
        {
            return PlayerTargetMovePosition_;
        }

        public override bool IsNearTargetArea(Vector3 _nearArea)
        {
            ITargetable target = GetTarget();
            // Asks the target whether the AI's ground position lies within _nearArea of it.
            return target != null && Player != null && target.IsInArea(Player.GetGroundPosition(), _nearArea);
        }
        #endregion

        #region AttackDistance
        public override float GetMinAttackDistance()
        {
            return minAttackDistance;
        }

        public override float GetMaxAttackDistance()
        {
            return maxAttackDistance;
        }

        public override void SetMinAttackDistance(float _minAttackDistance)
        {
            // Within this class it affects only the default places and the band test for targets
            // without a buffer.
            minAttackDistance = _minAttackDistance;
        }

        public override void SetMaxAttackDistance(float _maxAttackDistance)
        {
            maxAttackDistance = _maxAttackDistance;
        }
        #endregion

        #region Attack Angle
        public override float GetMaxAttackAngle()
        {
            return maxAttackAngle;
        }

        public override void SetMaxAttackAngle(float _maxAttackAngle)
        {
            maxAttackAngle = _maxAttackAngle;
        }
        #endregion

        #region GoRight Pertubation
        public override bool GetGoRight()
        {
            return goRight_;
        }

        public override void SetGoRight(bool _GoRight)
        {
            goRight_ = _GoRight;
        }
        #endregion

        #region GameCharacter
        public override GameCharacter GetPlayer()
        {
            return Player;
        }

        public override bool IsKnockdown()
        {
            return Player != null && Player.Knockdown();
        }

        public override Shield.State GetShieldState()
        {
            // A missing shield reports DEAD.
            return shield != null ? shield.GetState() : Shield.State.DEAD;
        }

        public override bool CanBeControlled()
        {
            // False while DisableAi is in effect, even if the character itself could act.
            return aiEnabled_ && Player != null && Player.CanBeControlled();
        }
        #endregion

        #region Enable/Disable
        /// <summary>
        /// Switches the character's behaviour FSM back on together with the AI.
        /// </summary>
        public override void EnableAi()
        {
            aiEnabled_ = true;
            // Restores no target or place; the FSM starts from whatever it decides next.
            if (Player != null && Player.FSM != null)
                Player.FSM.enabled = true;
        }

        /// <summary>
        /// Stops the character, gives up its place at the target and switches its behaviour FSM
        /// off.
        /// </summary>
        public override void DisableAi()
        {
            aiEnabled_ = false;
            // Stop first, so the character stops walking and forgets its place before the
            // commitment is dropped and the FSM is turned off.
            Stop();
            CleanEnemyCommitment();
            if (Player != null && Player.FSM != null)
                Player.FSM.enabled = false;
        }
        #endregion

        #region Provoked
        public override bool IsProvoked()
        {
            return Player != null && Player.IsProvoked();
        }
        #endregion
    }
}
