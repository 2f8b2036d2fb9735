/*
 * Defines the abstract contract that an AI character controller fulfils for the rest of the game.
 * It covers navigation and movement, facing, searching for and holding see, wait and attack
 * targets, evading, attacking and combo timing, attack distance and angle tuning, and turning the
 * AI on or off. The class declares no fields, so all state lives in concrete subclasses, which
 * supply every abstract member. Only two members have bodies: SynchronizeSetCameraFocused hands
 * camera focus changes to FreeBladesNetworkPlayer along with a SynchronizationType, and the static
 * IsOnNavMesh check needs no controller instance.
 */
using Mirror;
using UnityEngine;
using UnityEngine.AI;

namespace SolvaVo.FreeBlades
{
    /// <summary>
    /// Unity will not add a second component of this type to the same GameObject.
    /// </summary>
    [DisallowMultipleComponent ()]
    public abstract class AiController : MonoBehaviour
    {
        #region Methods - Synchronized
        /// <summary>
        /// Unlike the abstract SetCameraFocused, this does not change focus itself. It passes the
        /// synchronization mode and this controller to the static FreeBladesNetworkPlayer method,
        /// so what happens next is up to that method.
        /// </summary>
        public void SynchronizeSetCameraFocused (SynchronizationType synchronization, bool cameraFocused)
        {
            FreeBladesNetworkPlayer.AiControllerSetCameraFocused(synchronization, this, cameraFocused);
        }
        #endregion Methods - Synchronized

        #region Methods - Controls
        public abstract void SetMoveSpeed (float _speed);
        public abstract void SetCameraFocused (bool cameraFocused);
        public abstract bool IsCameraFocused ();
        public abstract void ResetChangeDirectionTimer ();
        public abstract void Stop ();
        public abstract bool IsRotating ();
        public abstract bool IsLockedFacingLeft ();
        public abstract bool IsLockedFacingRight ();
        public abstract void LockFacingTarget ();
        public abstract void RemoveLockFacingTarget ();
        public abstract void LockFacing (bool facingLeft);
        public abstract void RemoveLockFacing ();
        public abstract bool HasNavPathAvailable ();
        public abstract bool CanStartFacingTarget ();
        /// <summary>
        /// IsFacingTarget and FaceTarget take any ITargetable, not only the currently held target,
        /// so callers pass the character to test or turn toward explicitly.
        /// </summary>
        public abstract bool IsFacingTarget (ITargetable gameCharacter);
        public abstract void FaceTarget (ITargetable gameCharacter);
        public abstract void PlayStaggerAnimation (string _animationName, float _value, float CrossfadeDuration);
        #endregion Methods - Controls

        #region Methods - MoveTo
        public abstract void StopWalking ();
        /// <summary>
        /// CanStartMoveTo, EnableNavMeshAgent and FindPath each return a bool, so a caller can
        /// check every step before committing with MoveTo, which also reports its outcome as a
        /// bool.
        /// </summary>
        public abstract bool CanStartMoveTo ();
        public abstract bool EnableNavMeshAgent ();
        public abstract Vector3 GetMoveToTargetPositionOnGround ();
        /// <summary>
        /// Wyznacza ścieżkę do Destination, jak istnieje niższa lub wyższa wartość, o wskazanej Y pozycji, to PathDestination jest zmieniany na najbliższą pozycję na NavMesh
        /// </summary>
        /// <param name="Destination">Wartosć docelowa</param>
        /// <param name="PathDestination">Wartość obliczana dla ScaleY</param>
        /// <returns>błąd, true ścieżka została wyznaczona</returns>
        public abstract bool FindPath (Vector3 Destination, out Vector3 PathDestination);
        /// <summary>
        /// Takes a world position and returns a bool, unlike MoveInDirection, which returns
        /// nothing, so a move that cannot start can be detected by the caller.
        /// </summary>
        public abstract bool MoveTo (Vector3 targetPosition);
        #endregion Methods - MoveTo

        #region Methods - MoveInDirection
        /// <summary>
        /// Works on CharacterStateMove state. Move in direction it will avoid obstacles
        /// </summary>
        /// <param name="direction">actual direction value don't need to normalize</param>
        public abstract void MoveInDirection (Vector3 direction);
        /// <summary>
        /// Przez jaki czas ma trwać aktualny stan ruchu oddalającego od celu, z wyliczanymi pozycjami
        /// </summary>
        /// <param name="_time">czas do zmiany stanu ruchu</param>
        public abstract void Run (float _time);
        /// <summary>
        /// Extends Run with three avoidance values (timer, distance and radius) next to the run
        /// duration; all are plain floats and no unit or range is declared here.
        /// </summary>
        public abstract void RunAvoidingObstacles (float _time, float _avoidTimer, float _avoidDistance, float _avoidRadius);
        #endregion Methods - MoveInDirection

        #region Methods - Target
        public abstract void CleanEnemyCommitment ();
        /// <summary>
        /// Returns the found candidate itself rather than a bool, while the FindWaypointTarget
        /// searches below report only a bool, except the tag search, which returns a GameObject.
        /// </summary>
        public abstract ITargetable FindEnemyTargetNear ();
        public abstract bool CanAttackTarget (ITargetable gameCharacter);
        public abstract bool IsWaypointTarget ();
        public abstract Vector3 GetWaypointTarget ();
        public abstract void ClearWaypointTarget ();
        public abstract void SetWaypointTarget (Vector3 position);
        public abstract bool RefreshWaypointTarget (Vector3 position);
        public abstract bool FindWaypointTargetInArea (Vector3 position, Vector3 minArea, Vector3 maxArea);
        public abstract GameObject FindWaypointTargetInAreaWithTag (Vector3 position, Vector3 minArea, Vector3 maxArea, int tag);
        public abstract bool FindWaypointTargetInArc (Vector3 position, float arcAngle, float minRadius, float maxRadius, float height, bool useLeft, bool useRight);
        /// <summary>
        /// Horizontal and vertical bounds arrive as Vector2 pairs, and layerMask is a raw int bit
        /// mask of the kind Unity physics queries take.
        /// </summary>
        public abstract bool FindWaypointTargetInArenaBounds (Vector3 position, float minDistance, Vector2 horizontalBoundsDistance, Vector2 verticalBoundsDistance, int layerMask);
        /// <summary>
        /// The three area searches share the same flags. This one adds priorityTags, the Provocator
        /// form drops them, and the InPoints form takes caller-supplied attack and wait point lists
        /// plus a PointRadius.
        /// </summary>
        public abstract void FindEnemyTargetInArea (Vector3 _area, float _distance, bool _forceNewPosition, bool _randomTargetWaitPosition, bool _preferFarPosition, bool _checkAttack, bool _checkWait, bool _checkSee, int[] priorityTags);
        public abstract void FindEnemyTargetProvocatorInArea (Vector3 _area, float _distance, bool _forceNewPosition, bool _randomTargetWaitPosition, bool _preferFarPosition, bool _checkAttack, bool _checkWait, bool _checkSee);
        public abstract void FindEnemyTargetInAreaInPoints (Vector3 _area, float _distance, bool _forceNewPosition, bool _randomTargetWaitPosition, bool _preferFarPosition, float PointRadius, bool _checkAttack, System.Collections.Generic.List<Vector3> AttackPointsList, bool _checkWait, System.Collections.Generic.List<Vector3> WaitPointsList, bool _checkSee);
        public abstract ITargetable GetPreviousTarget ();
        public abstract ITargetable GetTarget ();
        public abstract bool HasTargetNone ();
        public abstract ITargetable GetSeeTarget ();
        public abstract bool HasTargetSee ();
        public abstract ITargetable GetWaitTarget ();
        public abstract bool HasTargetWait ();
        public abstract ITargetable GetAttackTarget ();
        public abstract bool HasTargetAttack ();
        public abstract void ForceSetPlayerTargetAttack (ITargetable gameCharacter);
        public abstract bool SetSeeTarget (ITargetable gameCharacter);
        public abstract bool CanSetSeeTarget (ITargetable gameCharacter);
        public abstract bool SetTargetAttack (ITargetable gameCharacter, Vector3 _targetPositionResult, Vector3 _targetRelativePositionResult);
        /// <summary>
        /// The two out flags here match the _canSetLeft and _canSetRight inputs of
        /// CanSetTargetAttackPosition and its InPoints form. Their out positions in turn match the
        /// two Vector3 inputs of SetTargetAttack, which gives a check, then position, then set
        /// sequence.
        /// </summary>
        public abstract bool CanSetTargetAttack (ITargetable gameCharacter, out bool _canSetLeft, out bool _canSetRight);
        public abstract bool CanSetTargetAttackPosition (ITargetable gameCharacter, System.Collections.Generic.List<ITargetable> _collisionCharacters, float _distance, bool _forceNewPosition, bool _randomTargetWaitPosition, bool _preferFarPosition, out Vector3 _targetPosition, out Vector3 _targetRelativePosition, bool _canSetLeft, bool _canSetRight);
        public abstract bool CanSetTargetAttackPositionInPoints (ITargetable gameCharacter, System.Collections.Generic.List<ITargetable> _collisionCharacters, float _distance, bool _forceNewPosition, bool _randomTargetWaitPosition, System.Collections.Generic.List<Vector3> AttackPointsList, float PointRadius, out Vector3 _targetPosition, out Vector3 _targetRelativePosition, bool _canSetLeft, bool _canSetRight);
        public abstract bool SetWaitForTargetAttack (ITargetable gameCharacter, Vector3 _targetPositionResult, Vector3 _targetRelativePositionResult);
        /// <summary>
        /// Mirrors the attack chain above for waiting: CanSetWaitForTargetAttack produces the side
        /// flags, a position check turns them into positions, and SetWaitForTargetAttack takes
        /// those positions.
        /// </summary>
        public abstract bool CanSetWaitForTargetAttack (ITargetable gameCharacter, out bool _canSetLeft, out bool _canSetRight);
        public abstract bool CanSetWaitForTargetAttackPosition (ITargetable gameCharacter, System.Collections.Generic.List<ITargetable> _collisionCharacters, float _distance, bool _forceNewPosition, bool _randomTargetWaitPosition, bool _preferFarPosition, out Vector3 _targetPosition, out Vector3 _targetRelativePosition, bool _canSetLeft, bool _canSetRight);
        public abstract bool CanSetWaitForTargetAttackPositionInPoints (ITargetable gameCharacter, System.Collections.Generic.List<ITargetable> _collisionCharacters, float _distance, bool _forceNewPosition, bool _randomTargetWaitPosition, System.Collections.Generic.List<Vector3> WaitPointsList, float PointRadius, out Vector3 _targetPosition, out Vector3 _targetRelativePosition, bool _canSetLeft, bool _canSetRight);
        #endregion Methods - Target

        #region Methods - Target Position
        /*
         * Gdzie aktualnie powinnien iść
         */
        public abstract bool IsTargetPositionAvailable (Vector3 _targetPosition, float _distance);
        #endregion Methods - Target Position

        #region Methods - Evade
        public abstract bool IsEvadeActive ();
        /// <summary>
        /// Uderza w wybranym kierunku startując bez opóźnienia, uderzenie w kierunku evadeDirection,
        /// domyślnie sztyletami co za tym idzie może kierować locked Facing, uderzenie musi zejść na minimalny poziom staminy
        /// </summary>
        /// <param name="evadeDirection">Kierunek uderzenia</param>
        /// <returns>błąd IsAttackActive</returns>
        public abstract bool StartEvade (Vector3 evadeDirection);
        public abstract bool StartEvadeToPositionWithSpeed (Vector3 targetPosition, float speed);
        #endregion Methods - Evade

        #region Methods - Combat
        public abstract void StartNextComboAttack ();
        #endregion Methods - Combat

        #region Methods - Attack
        /// <summary>
        /// Zwraca jak długo powinno trwać anticipation ataku
        /// </summary>
        /// <returns>wartość czasu trwania ataku w sekundach</returns>
        public abstract float GetAnticipationTime ();
        /// <summary>
        /// Ustawia różne wartości ataku i rozpoczyna atak Anticipation
        /// </summary>
        /// <param name="_attackId">Id rodzaju ataku</param>
        /// <returns>błąd, czy atak został rozpoczęty</returns>
        public abstract bool StartAttack (int _attackId, float Anticipation, bool Stand, bool Move, bool Run, bool Guard, bool Air, int ParryFinisher);
        public abstract bool IsOnCorrectSideOfEnemy ();
        public abstract bool IsAttackActive ();
        #endregion Methods - Attack

        #region Methods - Attack Position
        public abstract bool CanStartNextComboHit ();
        public abstract bool CanStartNewCombo ();
        public abstract bool CanStartAttack ();
        /// <summary>
        /// Both attack position tests take the target position and its ground position separately.
        /// IsInAttackPos measures against a _distance and IsInAttackArea against a _border, and the
        /// optional flag defaults to true when omitted.
        /// </summary>
        public abstract bool IsInAttackPos (Vector3 _targetPosition, Vector3 _targetGroundPosition, float _distance);
        public abstract bool IsInAttackArea (Vector3 _targetPosition, Vector3 _targetGroundPosition, float _border, bool _checkVaildTarget = true);
        public abstract Vector3 GetAttackPos ();
        #endregion Methods - Attack Position

        #region Methods - Wait Position
        public abstract bool CanStartWait ();
        /// <summary>
        /// Same shape as the attack position tests, applied to the wait position.
        /// </summary>
        public abstract bool IsInWaitPos (Vector3 _targetPosition, Vector3 _targetGroundPosition, float _distance);
        public abstract bool IsInWaitArea (Vector3 _targetPosition, Vector3 _targetGroundPosition, float _border, bool _checkVaildTarget = true);
        public abstract Vector3 GetWaitPos ();
        #endregion Methods - Wait Position

        #region Methods - CurrentTargetPosition
        /// <summary>
        /// The parameterless overload leaves the choice of position entirely to the subclass, while
        /// the other takes the position from the caller.
        /// </summary>
        public abstract void SetCurrentTargetPosition ();
        public abstract void SetCurrentTargetPosition (Vector3 position);
        public abstract bool IsInTargetPos (Vector3 _targetPosition, float _distance);
        public abstract Vector3 GetPlayerTargetMovePosition ();
        public abstract bool IsNearTargetArea (Vector3 _nearArea);
        #endregion Methods - CurrentTargetPosition

        #region Methods - AttackDistance
        public abstract float GetMinAttackDistance ();
        public abstract float GetMaxAttackDistance ();
        public abstract void SetMinAttackDistance (float _minAttackDistance);
        public abstract void SetMaxAttackDistance (float _maxAttackDistance);
        #endregion Methods - AttackDistance

        #region Methods - Attack Angle
        public abstract float GetMaxAttackAngle ();
        public abstract void SetMaxAttackAngle (float _maxAttackAngle);
        #endregion Methods - Attack Angle

        #region Methods - GoRight Pertubation
        public abstract bool GetGoRight ();
        public abstract void SetGoRight (bool _GoRight);
        #endregion Methods - GoRight Pertubation

        #region Methods - GameCharacter
        public abstract GameCharacter GetPlayer ();
        public abstract bool IsKnockdown ();
        #endregion Methods - GameCharacter

        public abstract Shield.State GetShieldState();

        public abstract bool CanBeControlled();
    
        #region Methods - Enable/Disable
        public abstract void EnableAi ();
        public abstract void DisableAi ();
        #endregion Methods - Enable/Disable

        #region Methods - Provoked
        public abstract bool IsProvoked();
        #endregion Methods - Provoked

        public static bool IsOnNavMesh (Vector3 position)
        {
            NavMeshHit navMeshHit;
            // A point counts as on the NavMesh only if NavMesh.SamplePosition finds mesh within
            // 0.05 units of it. For example, a point 0.03 above a walkable surface passes and one
            // 0.5 above fails. The mask -1 has every bit set, so all areas count, and the hit
            // details are discarded because only the bool is returned.
            float sourcePosMaxDistance = 0.05f;
            int navMeshAreaMask = -1;
            if (NavMesh.SamplePosition(position, out navMeshHit, sourcePosMaxDistance, navMeshAreaMask)) {
                return true;
            }
            return false;
        }
    } 
}
