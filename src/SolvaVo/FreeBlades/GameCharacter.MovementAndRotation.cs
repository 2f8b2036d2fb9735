using System;
using SolvaVo.FreeBlades.UI;
#if !DISABLE_PLAYMAKER
using HutongGames.PlayMaker;
#endif
using Mirror;
using UnityEngine;
using UnityEngine.Scripting;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using SolvaVo.Networking;
using BrinoVel.Utils;
using static SolvaVo.FreeBlades.GameCharacter;

namespace SolvaVo.FreeBlades
{
    public partial class GameCharacter : MonoBehaviour, ITargetable, IWeaponHitboxOwner, IWeaponHitTarget, IFactionMember, IBuffTarget, INetworkChildBehaviour, IInitializer, IHudOffset, SolvaVo.FreeBlades.IInitializedFaction, IHpOwnerListener, IHPOwnerScore, SolvaVo.FreeBlades.IHpOwner, ExternalActionUser, ITalkTarget, ICollectableSpawner
    {
        public virtual bool HideWeapon()
        {
            if (CanHideWeapon())
            {
                return weaponState.HideWeapon();
            }
            return false;
        }

        public virtual bool HideWeaponWarp()
        {
            if (CanHideWeapon())
            {
                return HideWeapon() && weaponState.HideWeapon(true);
            }
            return false;
        }

        public virtual bool CanShowWeapon()
        {
            if (weaponState != null)
            {
                return weaponState.CanShowWeapon();
            }
            return false;
        }

        public virtual bool CanShowWeaponAnimation()
        {
            return locomotionState.CanShowWeaponAnimation();
        }

        public virtual bool ShowWeapon()
        {
            if (CanShowWeapon())
            {
                return weaponState.ShowWeapon();
            }
            return false;
        }

        public virtual bool ShowWeaponWarp()
        {
            if (CanShowWeapon())
            {
                return weaponState.ShowWeapon(true);
            }
            return false;
        }

        public virtual bool ShowWeaponImmediately()
        {
            if (ShowWeapon())
            {
                StopIdleWait(0.0f);
                return true;
            }

            return false;
        }

        public virtual bool WeaponActive()
        {
            return weaponState == null || weaponState.WeaponActive();
        }

        public void ForceUpdateWeapons(bool show)
        {
            if (show)
            {
                foreach (WeaponRagdoll w in Weapon)
                {
                    w.BlendPoses.ForceState(WeaponBlendPositions.HideStates.Show);
                }
            }
            else
            {
                foreach (WeaponRagdoll w in Weapon)
                {
                    w.BlendPoses.ForceState(WeaponBlendPositions.HideStates.Hide);
                }
            }
        }

        public bool IsWeaponAnimationActive()
        {
            return AnimationGetFloat(ANIMATION_FLOAT_NO_WEAPON_HASH) < 0.5f;
        }

        public static void ActionAddInitializedFaction(IInitializedFaction targetable)
        {
            if (actionAddInitializedFaction_ != null)
            {
                actionAddInitializedFaction_(targetable);
            }
        }

        public static void RegisterActionAddInitializedFaction(Action<IInitializedFaction> _event)
        {
            actionAddInitializedFaction_ -= _event;
            actionAddInitializedFaction_ += _event;
        }

        public static void UnregisterActionAddInitializedFaction(Action<IInitializedFaction> _event)
        {
            actionAddInitializedFaction_ -= _event;
        }

        public static void ActionRemoveInitializedFaction(IInitializedFaction targetable)
        {
            if (actionRemoveInitializedFaction_ != null)
            {
                actionRemoveInitializedFaction_(targetable);
            }
        }

        public static void RegisterActionRemoveInitializedFaction(Action<IInitializedFaction> _event)
        {
            actionRemoveInitializedFaction_ -= _event;
            actionRemoveInitializedFaction_ += _event;
        }

        public static void UnregisterActionRemoveInitializedFaction(Action<IInitializedFaction> _event)
        {
            actionRemoveInitializedFaction_ -= _event;
        }

        public static void ActionAddTargetable(ITargetable targetable)
        {
            if (actionAddTargetable_ != null)
            {
                actionAddTargetable_(targetable);
            }
        }

        public static void RegisterActionAddTargetable(Action<ITargetable> _event)
        {
            actionAddTargetable_ -= _event;
            actionAddTargetable_ += _event;
        }

        public static void UnregisterActionAddTargetable(Action<ITargetable> _event)
        {
            actionAddTargetable_ -= _event;
        }

        public static void ActionRemoveTargetable(ITargetable targetable)
        {
            if (GameManager.IsValid(targetable))
            {
                targetable.ActionRemoveCurrentTargetable();
                if (actionRemoveTargetable_ != null)
                {
                    actionRemoveTargetable_(targetable);
                }
            }
        }

        public static void RegisterActionRemoveTargetable(Action<ITargetable> _event)
        {
            actionRemoveTargetable_ -= _event;
            actionRemoveTargetable_ += _event;
        }

        public static void UnregisterActionRemoveTargetable(Action<ITargetable> _event)
        {
            actionRemoveTargetable_ -= _event;
        }

        public void ActionRemoveCurrentTargetable()
        {
            if (actionRemoveCurrentTargetable_ != null)
            {
                actionRemoveCurrentTargetable_();
            }
        }

        public void RegisterActionRemoveCurrentTargetable(Action _event)
        {
            actionRemoveCurrentTargetable_ -= _event;
            actionRemoveCurrentTargetable_ += _event;
        }

        public void UnregisterActionRemoveCurrentTargetable(Action _event)
        {
            actionRemoveCurrentTargetable_ -= _event;
        }

        /// <summary>
        /// Add reference to the character in GameManager lists.
        /// </summary>
        private void AddCharacter()
        {
            GameManager.Init();

            ActionAddTargetable(this);
            ActionAddInitializedFaction(this);

            GameFlowFsm.RegisterActionStartMenu(ActionStartMenu);
            GameFlowFsm.RegisterActionLoadGame(ActionLoadGame);
            GameFlowFsm.RegisterActionLoadingStarted(ActionLoadingStarted);
            SceneManagerExtension.RegisterActionSceneStartUnload(SceneStartUnload);
        }

        /// <summary>
        /// Remove character from GameManager Lists.
        /// </summary>
        public void RemoveCharacter()
        {
            if (!isDestroyed)
            {
                transform.SetParent(null, true);
            }

            UnregisterAllActionHit();
            DestroyTalkAudio();
            DestroyBuffs();

            ActionRemoveTargetable(this);
            ActionRemoveInitializedFaction(this);

            SceneManagerExtension.UnregisterActionSceneStartUnload(SceneStartUnload);
            GameFlowFsm.UnregisterActionStartMenu(ActionStartMenu);
            GameFlowFsm.UnregisterActionLoadGame(ActionLoadGame);
            GameFlowFsm.UnregisterActionLoadingStarted(ActionLoadingStarted);
        }

        /// <summary>
        /// Remove the character on destroy of the gameobject
        /// </summary>
        private void OnDestroy()
        {
            isDestroyed = true;
            DestroyAnimator();
            RemoveCharacter();
            RemoveWeaponsOnDestroy();
            PreloadManager.DestroyReference(gameObject);
        }

        /// <summary>
        /// Remove the character commitment against enemy only, triggered every time the character dies
        /// </summary>
        public void RemoveCharacterFromCommitment()
        {
            if (AiController)
            {
                AiController.CleanEnemyCommitment();
            }
        }

        /// <summary>
        /// Implementation of ActionLoadGame.
        /// </summary>
        private void ActionLoadGame(bool restart)
        {
            LocalActionLoadGame(restart);
        }

        /// <summary>
        /// To overrride in child classe to create a behaviour separate to ActionLoadGame.
        ///
        /// By default this function contain the base behaviour of ActionLoadGame.
        /// </summary>
        protected virtual void LocalActionLoadGame(bool restart)
        {
            SynchronizeDestroyGameObject(true);

            if (isDestroyed || this == null || gameObject == null)
            {
                return;
            }

            FreeBladesNetworkPlayer.RemoveFromNetwork(gameObject);
        }

        /// <summary>
        /// Implementation of ActionStartMenu.
        /// </summary>
        private void ActionStartMenu()
        {
            LocalActionStartMenu();
        }

        /// <summary>
        /// To overrride in child classe to create a behaviour separate to ActionStartMenu.
        ///
        /// By default this function contain the base behaviour of ActionStartMenu.
        /// </summary>
        protected virtual void LocalActionStartMenu()
        {
            SynchronizeDestroyGameObject(true);

            if (isDestroyed || this == null || gameObject == null)
            {
                return;
            }

            FreeBladesNetworkPlayer.RemoveFromNetwork(gameObject);
        }

        /// <summary>
        /// Implementation of ActionLoadingStarted.
        /// </summary>
        private void ActionLoadingStarted()
        {
            LocalActionLoadingStarted(false);
        }

        /// <summary>
        /// Trigger by the scene starting to unload.
        /// Check if the scene associate to this object start to unload to run LocalActionLoadingStarted.
        /// </summary>
        /// <param name="scene"></param>
        private void SceneStartUnload(Scene scene)
        {
            if (isDestroyed || this == null || gameObject == null)
            {
                return;
            }

            if (scene == gameObject.scene)
            {
                LocalActionLoadingStarted(false);
            }
        }

        /// <summary>
        /// To overrride in child classe to create a behaviour separate to ActionLoadingStarted.
        ///
        /// By default this function contain the base behaviour of ActionLoadingStarted.
        /// </summary>
        protected virtual void LocalActionLoadingStarted(bool restart)
        {
            LocalActionLoadGame(restart);
        }

        /// <summary>
        /// Test if a position is on the right side of the Character, used mainly to show the right weapon skill animation (if multiple when dual wielding).
        /// </summary>
        public bool IsOnRightSide(Vector3 _position)
        {
            float xDirection = _position.z - GetPosition().z;
            return xDirection > 0f;
        }

        /// <summary>
        /// Test if a position is on the right side of the Character, used mainly to show the right weapon skill animation (if multiple when dual wielding).
        /// </summary>
        public bool IsOnRightSide(Vector3 _position, Vector3 _targetPosition)
        {
            float xDirection = _position.z - _targetPosition.z;
            return xDirection > 0f;
        }

        public Vector3 GameMoveVector { get; set; }
        public float MoveValue { get; set; }

        public float ExternalMoveValue { get; set; }
        public Vector3 ExternalMoveVector { get; set; }

        public bool MoveDirectionLocked { get; set; }

        /// <summary>
        /// Set the move vector base on the InputMoveVector3 and the current camera view
        /// </summary>
        public void SetInputMoveVelocity(Vector2 _moveVector, float _moveValue)
        {
            if (IsNetworkGameCharacter())
            {
                networkGameCharacter.SetInputMoveVelocity(GetGameMoveVector(_moveVector), _moveValue);
            }
            else
            {
                NetworkSetInputMoveVelocity(GetGameMoveVector(_moveVector), _moveValue);
            }
        }

        public void NetworkSetInputMoveVelocity(Vector3 _moveVector, float _moveValue)
        {
            GameMoveVector = _moveVector.normalized;
            MoveValue = _moveValue;
        }

        public float GetMoveValueFromDistance(float distance)
        {
            return 0;
        }

        public void ForceMoveVelocity(Vector3 _moveVector, float _moveValue)
        {
            _moveVector.y = 0.0f;
            ExternalMoveVector = _moveVector.normalized;
            ExternalMoveValue = _moveValue;

            if (_moveValue <= 0)
            {
                SetRigidBodyVelocityXZ(Vector3.zero);
            }
        }

        /// <summary>
        /// Server version of SetInputMoveVelocity
        /// </summary>
        public void SetMoveVelocity(Vector3 _moveVector, float _moveValue)
        {
            if (IsNetworkGameCharacter())
            {
                networkGameCharacter.SetInputMoveVelocity(_moveVector, _moveValue);
            }
            else
            {
                NetworkSetInputMoveVelocity(_moveVector, _moveValue);
            }
        }

        /// <summary>
        /// Set vector and value to zero
        /// </summary>
        public void StopMoveVelocity()
        {
            if (IsNetworkGameCharacter())
            {
                networkGameCharacter.SetInputMoveVelocity(Vector3.zero, 0.0f, true);
            }
            else
            {
                NetworkSetInputMoveVelocity(Vector3.zero, 0.0f);
            }
        }

        public bool RefreshSlopeStatus(Vector3 moveVector)
        {
            Vector3 groundNormal = GetGroundNormal();
            SlopeAngle = 0.0f;

            if (Vector3.SqrMagnitude(moveVector) > 0.0f)
            {
                Vector3 a = Vector3.Cross(moveVector, Vector3.up);
                Vector3 v = Vector3.Cross(groundNormal, a);
                SlopeAngle = Vector3.Angle(v, moveVector);

                if (v.y < moveVector.y)
                {
                    SlopeAngle = -SlopeAngle;
                }
            }

            if (SlopeAngle > slopeLimit && SlopeAngle < 90.0f)
            {
                isOnSlope = true;
                return true;
            }

            isOnSlope = false;
            return false;
        }

        /// <summary>
        /// Returns true if on slope based on last RefreshSlopeStatus call
        /// </summary>
        public bool IsOnSlope()
        {
            return isOnSlope;
        }

        /// <summary>
        /// Returns the angle based on last RefreshSlopeStatus call
        /// </summary>
        public float GetSlopeAngle()
        {
            return SlopeAngle;
        }

        /// <summary>
        /// Configurate a vector to the game orientation
        /// </summary>
        public static Vector3 GetGameMoveVector(Vector2 _moveVector)
        {
            return new Vector3(_moveVector.y, 0.0f, _moveVector.x);
        }

        /// <summary>
        /// Set if the move vecotr and value are locked
        /// </summary>
        public void SetMoveDirectionLocked(bool _moveDirectionLocked)
        {
            if (IsNetworkGameCharacter())
            {
                networkGameCharacter.SetMoveDirectionLocked(_moveDirectionLocked);
            }
            else
            {
                NetworkSetMoveDirectionLocked(_moveDirectionLocked);
            }
        }

        public void NetworkSetMoveDirectionLocked(bool _moveDirectionLocked)
        {
            MoveDirectionLocked = _moveDirectionLocked;
        }

        public virtual void UpdateAnimationFacingLeft()
        {
            AnimationSetFloat(ANIMATION_INT_FACING_LEFT_HASH, FacingLeft ? 1 : 0);
        }

        public virtual void UpdateAnimationFacingLeft(float facingLeftPercent)
        {
        }

        public void SetFacingLeft(bool facingLeft)
        {
            FacingLeft = facingLeft;
            UpdateAnimationFacingLeft();
        }

        /// <summary>
        /// Start a rotation to face the right direction if we are not facing currently, no state change happen
        /// The facing orientation is not immediate and is delayed by the SetGameTransformRotationTimeMultiplier
        /// </summary>
        public virtual bool StartFacingRight(int facingType = 0)
        {
            if (!IsFacingRight() && isFacingEnabled)
            {
                SetFacingLeft(false);
                SetTargetGameTransformRotationRight(facingType);

                if (IsNetworkGameCharacter())
                {
                    networkGameCharacter.NetworkSetFacingLeft(FacingLeft);
                }

                return true;
            }

            return false;
        }

        /// <summary>
        /// Start a rotation to face the left direction if we are not facing currently, no state change happen
        /// The facing orientation is not immediate and is delayed by the SetGameTransformRotationTimeMultiplier
        /// </summary>
        public virtual bool StartFacingLeft(int facingType = 0)
        {
            if (!IsFacingLeft() && isFacingEnabled)
            {
                SetFacingLeft(true);
                SetTargetGameTransformRotationLeft(facingType);

                if (IsNetworkGameCharacter())
                {
                    networkGameCharacter.NetworkSetFacingLeft(FacingLeft);
                }

                return true;
            }

            return false;
        }

        public void RefreshFacingDirection()
        {
            if (FacingLeft)
            {
                SetTargetGameTransformRotationLeft();
            }
            else
            {
                SetTargetGameTransformRotationRight();
            }
        }

        public void ResetMoveInputValue()
        {
            MoveValue = 0;

            if (IsNetworkGameCharacter())
            {
                networkGameCharacter.ResetInputMoveValue();
            }
        }

        /// <summary>
        /// Reset move vector to zero
        /// </summary>
        public void ResetMoveInput()
        {
            GameMoveVector = GetGameMoveVector(Vector2.zero);
            MoveValue = 0;

            if (ExternalMoveValue <= 0)
            {
                SetMoveDirectionLocked(false);
            }
        }

        public void UpdateMovementWalkInput(float _time, bool _updateWalkAnimationDirection = true)
        {
            float Target_GameMoveValue = 0.0f;
            Vector3 Target_GameMoveVector_Local = GameMoveVector;
            Target_GameMoveValue = MoveValue;
            bool moveDirectionLocked = MoveDirectionLocked;
            UpdateMovementWalkInput(_time, Target_GameMoveVector_Local, Target_GameMoveValue, moveDirectionLocked);
        }

        public void UpdateMovementWalk(float _time, bool _updateWalkAnimationDirection = true)
        {
            ProgressMovementWalk(_time);

            UpdateMovementWalkAnimationSpeed(_time);
            UpdateMovementWalkAnimationDirection(_time);
        }

        public void FixedUpdateMovementWalk(float _time)
        {
            FixedProgressMovementWalk(_time);

            FixedUpdateMovementWalkTransform(_time);
            FixedUpdateMovementWalkRotation(_time);
        }

        public bool UpdateMovementFight(float _time, bool ignoreAttackMove, bool ignoreAttackMoveBack)
        {
            float Target_GameMoveValue = 0.0f;
            Vector3 Target_GameMoveVector_Local = GameMoveVector;
            Target_GameMoveValue = MoveValue;
            bool moveDirectionLocked = MoveDirectionLocked;

            if (ignoreAttackMove)
            {
                if (ignoreAttackMoveBack)
                {
                    if (IsFacingLeft())
                    {
                        if (Target_GameMoveVector_Local.z > 0)
                        {
                            Target_GameMoveValue = 0;
                        }
                    }
                    else if (Target_GameMoveVector_Local.z < 0)
                    {
                        Target_GameMoveValue = 0;
                    }
                }

                UpdateMovementWalkInput(_time, Target_GameMoveVector_Local, Target_GameMoveValue, moveDirectionLocked);
                ProgressMovementWalk(_time);

                SetAsImmovableDuringPhysicsMove();
            }

            UpdateMovementWalkAnimationSpeed(_time);
            UpdateMovementWalkAnimationDirection(_time);

            return Target_GameMoveValue != 0.0f;
        }

        public bool UpdateMovementKnockdown(float _time)
        {
            float Target_GameMoveValue = MoveValue;

            UpdateMovementWalkAnimationSpeed(_time);
            UpdateMovementWalkAnimationDirection(_time);

            return Target_GameMoveValue != 0.0f;
        }

        public static bool IsVectorFacingLeft(Vector3 _vector)
        {
            return _vector.z < 0;
        }

        public static bool IsVectorFacingRight(Vector3 _vector)
        {
            return _vector.z > 0;
        }

        /// <summary>
        /// Return the move value in the direction the character is in
        /// In other words return the value the character moves forward or backward
        /// Base on GameMoveVector.x and IsFacingLeft
        /// </summary>
        public static float GetGameMoveDirectionValue(Vector3 _gameMoveVector, bool _isFacingLeft)
        {
            if (_isFacingLeft)
            {
                return -_gameMoveVector.x;
            }

            return _gameMoveVector.x;
        }

        /// <summary>
        /// Get the target rotation of the character in game orientation, when the character is idle.
        /// </summary>
        public static Quaternion GetTargetGameRotationIdle(bool _facingLeft)
        {
            return Quaternion.LookRotation(Vector3.forward * (_facingLeft ? -1.0f : 1.0f));
        }

        public Vector3 TargetGameMoveVector { get; set; }

        private void SetTargetGameMoveVector(Vector3 _gameMoveVector)
        {
            TargetGameMoveVector = _gameMoveVector;
        }

        public Quaternion ActiveGameTransformRotation { get; set; }
        public float ActiveGameTransformRotationAngle { get; set; }
        public float TargetGameTransformRotationAngle { get; set; }

        private void StartRotateClockwise()
        {
            StartIdleTurn(IdleToIdleTurnCrossfade, true);
        }

        private void StartRotateCounterClockwise()
        {
            StartIdleTurn(IdleToIdleTurnCrossfade, false);
        }

        /// <summary>
        /// Constrain an angle to 360°. Turn a negative angle in a positive one.
        /// </summary>
        public static float AngleToAngle360(float angle)
        {
            if (angle < 0)
            {
                angle = -angle;
                angle = angle % 360;
                if (angle == 0)
                {
                    return angle;
                }

                return 360 - angle;
            }

            return angle % 360;
        }

        /// <summary>
        /// Get the angle of a direction, constrained to 360°.
        /// </summary>
        public static float AngleFromDirection(float forwardDirection, float rightDirection)
        {
            return AngleToAngle360(Mathf.Atan2(rightDirection, forwardDirection) * Mathf.Rad2Deg);
        }

        /// <summary>
        /// Return a quater index from 1 to 4 representing an angle
        /// </summary>
        public static int QuaterFromAngle(float angle)
        {
            return ((int)angle / 90) + 1;
        }

        public static float ClockwiseAngleDistance(float angleStart, float angleEnd)
        {
            if (angleEnd >= angleStart)
            {
                return angleEnd - angleStart;
            }
            else
            {
                return 360 - angleStart + angleEnd;
            }
        }

        /// <summary>
        /// Modify the GameTransformRotationTimeMultiplier base on the angle that need to turn.
        /// </summary>
        private void SetGameTransformRotationTimeMultiplier()
        {
            float angle = Mathf.Abs(TargetGameTransformRotationAngle - startGameTransformRotationAngle);
            gameTransformRotationTimeMultiplier = angle / 180;
        }

        /// <summary>
        /// When the character need to face left, set the TargetGameTransformRotationAngle.
        /// The angle is calculated to avoid rotation above 180°.
        /// </summary>
        private void SetTargetGameTransformRotationLeft(int facingType = 0)
        {
            idleRotation = IsIdle();

            float angle = AngleToAngle360(ActiveGameTransformRotationAngle);
            startGameTransformRotationAngle = angle;
            gameTransformRotationTime = 0.0f;

            switch (facingType)
            {
                case 10:
                    ActiveGameTransformRotationAngle = angle;

                    if (angle < 180)
                    {
                        TargetGameTransformRotationAngle = 180;
                    }
                    else
                    {
                        TargetGameTransformRotationAngle = 540;
                    }

                    StartRotateClockwise();
                    break;

                case 20:
                    ActiveGameTransformRotationAngle = angle;

                    if (angle < 180)
                    {
                        TargetGameTransformRotationAngle = -180;
                    }
                    else
                    {
                        TargetGameTransformRotationAngle = 180;
                    }

                    StartRotateCounterClockwise();
                    break;

                default:
                    // Get active rotation angle and move direction angle
                    ActiveGameTransformRotationAngle = angle;
                    float moveDirectionAngle = AngleFromDirection(TargetGameMoveVector.z, TargetGameMoveVector.x);

                    if (moveDirectionAngle == 0)
                    {
                        moveDirectionAngle = 180;
                    }

                    // Find in wich quarter (1-4) the characer's current rotation is in
                    int quarter = QuaterFromAngle(angle);

                    if (moveDirectionAngle <= 180)
                    {
                        if (angle == 0)
                        {
                            TargetGameTransformRotationAngle = 180;
                            StartRotateClockwise();
                        }
                        // If the current rotation is in the first or second quarter, make a clockwise rotation
                        else if (quarter == 1 || quarter == 2)
                        {
                            TargetGameTransformRotationAngle = 180;
                            StartRotateClockwise();
                        }
                        // If the current rotation is in the third quarter, make a counter clockwise rotation
                        else if (quarter == 3)
                        {
                            TargetGameTransformRotationAngle = 180;
                            StartRotateCounterClockwise();
                        }
                        // At this point, the current rotation is in the fourth quarter and the target rotation is lower than 180
                        // Verify the distance, if too high, turn on the other side
                        else if (ClockwiseAngleDistance(angle, moveDirectionAngle) <= 180)
                        {
                            TargetGameTransformRotationAngle = 180;
                            StartRotateClockwise();
                        }
                        else
                        {
                            TargetGameTransformRotationAngle = 180;
                            StartRotateCounterClockwise();
                        }

                        break;
                    }

                    // At this point the target rotation is higher than 180
                    if (angle == 0)
                    {
                        TargetGameTransformRotationAngle = -180;
                        StartRotateCounterClockwise();
                        break;
                    }
                    // If the current rotation is in the second quarter, make a clockwise rotation
                    else if (quarter == 2)
                    {
                        TargetGameTransformRotationAngle = 180;
                        StartRotateClockwise();
                        break;
                    }
                    // If the current rotation is in the third or fourth quarter, make a counter clockwise rotation
                    else if (quarter == 3 || quarter == 4)
                    {
                        TargetGameTransformRotationAngle = 180;
                        StartRotateCounterClockwise();
                        break;
                    }
                    // At this point, the current rotation is in the first quarter and the target rotation is higher than 180
                    // Verify the distance, if too high, turn on the other side
                    else if (ClockwiseAngleDistance(angle, moveDirectionAngle) <= 180)
                    {
                        TargetGameTransformRotationAngle = 180;
                        StartRotateClockwise();
                        break;
                    }
                    else
                    {
                        TargetGameTransformRotationAngle = 180;
                        StartRotateCounterClockwise();
                        break;
                    }
            }

            SetGameTransformRotationTimeMultiplier();
            UpdateAnimationFacingLeft(ActiveGameTransformRotationAngle);
        }

        /// <summary>
        /// When the character need to face right, set the TargetGameTransformRotationAngle.
        /// The angle is calculated to avoid rotation above 180°.
        /// </summary>
        private void SetTargetGameTransformRotationRight(int facingType = 0)
        {
            idleRotation = IsIdle();

            float angle = AngleToAngle360(ActiveGameTransformRotationAngle);
            startGameTransformRotationAngle = angle;
            gameTransformRotationTime = 0.0f;

            switch (facingType)
            {
                case 10:
                    ActiveGameTransformRotationAngle = angle;
                    TargetGameTransformRotationAngle = 360;
                    StartRotateClockwise();
                    break;

                case 20:
                    ActiveGameTransformRotationAngle = angle;
                    TargetGameTransformRotationAngle = 0;
                    StartRotateCounterClockwise();
                    break;

                default:
                    // Get active rotation angle and move direction angle
                    ActiveGameTransformRotationAngle = angle;
                    float moveDirectionAngle = AngleFromDirection(TargetGameMoveVector.z, TargetGameMoveVector.x);

                    // Find in wich quarter (1-4) the characer's current rotation is in
                    int quarter = QuaterFromAngle(angle);

                    if (moveDirectionAngle <= 180)
                    {
                        // If the current rotation is in the first or second quarter, make a counter clockwise rotation
                        if (quarter == 1 || quarter == 2)
                        {
                            TargetGameTransformRotationAngle = 0;
                            StartRotateCounterClockwise();
                        }
                        // In the fourth quarter the fastest rotation is a clockwise one
                        else if (quarter == 4)
                        {
                            TargetGameTransformRotationAngle = 360;
                            StartRotateClockwise();
                        }
                        // At this point, the current rotation is in the third quarter and the target rotation is lower than 180
                        // Verify the distance, if too high, cross 360-0
                        else if (ClockwiseAngleDistance(angle, moveDirectionAngle) <= 180)
                        {
                            TargetGameTransformRotationAngle = 360;
                            StartRotateClockwise();
                        }
                        else
                        {
                            TargetGameTransformRotationAngle = 0;
                            StartRotateCounterClockwise();
                        }

                        break;
                    }

                    // At this point the target rotation is higher than 180
                    // If the current rotation is in the first quarter, make a counter clockwise rotation
                    if (quarter == 1)
                    {
                        TargetGameTransformRotationAngle = 0;
                        StartRotateCounterClockwise();
                    }
                    // If the current rotation is in the third or fourth quarter, make a clockwise rotation
                    else if (quarter == 3 || quarter == 4)
                    {
                        TargetGameTransformRotationAngle = 360;
                        StartRotateClockwise();
                    }
                    // At this point, the current rotation is in the second quarter
                    // Verify the distance, if too high, cross 360-0
                    else if (ClockwiseAngleDistance(angle, moveDirectionAngle) <= 180)
                    {
                        TargetGameTransformRotationAngle = 360;
                        StartRotateClockwise();
                    }
                    else
                    {
                        TargetGameTransformRotationAngle = 0;
                        StartRotateCounterClockwise();
                    }
                    break;
            }

            SetGameTransformRotationTimeMultiplier();
            UpdateAnimationFacingLeft(ActiveGameTransformRotationAngle);
        }

        public void SetTargetGameTransformRotationAngle(float angle)
        {
            TargetGameTransformRotationAngle = angle;
        }

        public void ForceGameTransformRotationToTarget()
        {
            ActiveGameTransformRotationAngle = TargetGameTransformRotationAngle;
            FixedProgressGameTransformRotationToTarget(0, true);
        }

        /// <summary> Return true if the angle is in the passing 360-0 change area </summary>
        private static bool IsAngleInChangeArea(float angle, float changeAngle)
        {
            return (angle >= 90 - changeAngle && angle <= 90 + changeAngle) || (angle >= 270 - changeAngle && angle <= 270 + changeAngle);
        }

        // Return true if the next move will require to pass the 360-0 change area
        private static bool IsAngleOnTheOtherSideOfChangeArea(float angle1, float angle2, float changeAngle)
        {
            return (angle1 < 90 - changeAngle && angle2 > 90 + changeAngle)
            || (angle2 < 90 - changeAngle && angle1 > 90 + changeAngle)
            || (angle1 < 270 - changeAngle && angle2 > 270 + changeAngle)
            || (angle2 < 270 - changeAngle && angle1 > 270 + changeAngle);
        }

        /// <summary>
        /// Return the next change area angle in move direction (clockwise or counter closewise)
        /// </summary>
        private static float GetChangeAreaAngleInMoveDirection(float angle, float changeAngle, bool clockwise)
        {
            // 90° & 270° are the desired angles for the turn changes, so we need to offset the target rotation angle minus an angle equal to changeAngle
            if (clockwise)
            {
                if (angle < 90 - changeAngle)
                {
                    // Clockwise angle 90° - changeAngle
                    return 90 - changeAngle;
                }

                if (angle < 90 + changeAngle)
                {
                    // Clockwise angle 90° + changeAngle
                    return 90 + changeAngle;
                }

                if (angle < 270 - changeAngle)
                {
                    // Clockwise angle 270° - changeAngle
                    return 270 - changeAngle;
                }

                if (angle < 270 + changeAngle)
                {
                    // Clockwise angle 270° + changeAngle
                    return 270 + changeAngle;
                }

                // Clockwise angle 90° - changeAngle
                return 90 - changeAngle;
            }
            else
            {
                if (angle > 270 + changeAngle)
                {
                    // Counter clockwise angle 270° + changeAngle
                    return 270 + changeAngle;
                }

                if (angle > 270 - changeAngle)
                {
                    // Counter clockwise angle 270° - changeAngle
                    return 270 - changeAngle;
                }

                if (angle > 90 + changeAngle)
                {
                    // Counter clockwise angle 90° + changeAngle
                    return 90 + changeAngle;
                }

                if (angle > 90 - changeAngle)
                {
                    // Counter clockwise angle 90° - changeAngle
                    return 90 - changeAngle;
                }

                // Counter clockwise angle 270° + changeAngle
                return 270 + changeAngle;
            }
        }

        public float RotationProgressRightToLeft()
        {
            if (ActiveGameTransformRotationAngle == TargetGameTransformRotationAngle)
            {
                if (ActiveGameTransformRotationAngle == 0)
                {
                    return 0;
                }

                return 1;
            }

            float startAngle = startGameTransformRotationAngle;

            float multiplier = Mathf.Abs(TargetGameTransformRotationAngle - startGameTransformRotationAngle);

            if (multiplier < 180)
            {
                // start angle is changed because of positive negative number
                float startTargetDifferenceAngle = 180 - multiplier;

                if (TargetGameTransformRotationAngle > ActiveGameTransformRotationAngle)
                {
                    startAngle -= startTargetDifferenceAngle;
                }
                else
                {
                    startAngle += startTargetDifferenceAngle;
                }
            }

            float angleProgress = Mathf.InverseLerp(startAngle, TargetGameTransformRotationAngle, ActiveGameTransformRotationAngle);

            if (IsFacingLeft())
            {
                return angleProgress;
            }
            else
            {
                return 1 - angleProgress;
            }
        }

        private bool IsRotationOverride()
        {
            return buffComponent.ModifyBoolParameter(this, BrinoVel.Buffs.Target.BoolParameter.FreezeRotation, false);
        }

        public void FixedProgressGameTransformRotationToTarget(float _time, bool _force = false)
        {
            if (IsRotationOverride())
            {
                return;
            }

            gameTransformRotationTime += _time;

            if (ActiveGameTransformRotationAngle == TargetGameTransformRotationAngle && !_force)
            {
                // Be sure to recheck from a state where the rotation is in idle since the idle may have been stopped
                idleRotation = false;
                return;
            }

            if (!_force)
            {
                if (idleRotation && IsIdle() && IsLocomotionStateWalk() && !IsLocomotionStateRunningStop())
                {
                    float movePerSecond = 180 / TransformRotationIdle_Time;

                    // If we are in idle, use the constant speed rotation
                    ActiveGameTransformRotationAngle = Mathf.MoveTowards(ActiveGameTransformRotationAngle, TargetGameTransformRotationAngle, _time * movePerSecond);
                }
                else
                {
                    idleRotation = false;

                    float times = gameTransformRotationTimeMultiplier * TransformRotationWalk_Time;

                    ActiveGameTransformRotationAngle = MassBlendTypeUtils.Blend(startGameTransformRotationAngle, TargetGameTransformRotationAngle, gameTransformRotationTime / times, TransformRotationWalk_Blend);
                }
            }

            // Stop the angle to the target destination if it is too close
            if (Mathf.Abs(ActiveGameTransformRotationAngle - TargetGameTransformRotationAngle) < 0.5f)
            {
                ActiveGameTransformRotationAngle = AngleToAngle360(TargetGameTransformRotationAngle);
                TargetGameTransformRotationAngle = ActiveGameTransformRotationAngle;
            }

            ActiveGameTransformRotation = Quaternion.Euler(Vector2.up * ActiveGameTransformRotationAngle);

            UpdateAnimationFacingLeft(ActiveGameTransformRotationAngle);
        }

        /// <summary>
        /// Return true if the rotation overide is done
        /// </summary>
        public bool FixedProgressGameTransformRotationToTargetOverride(float _time, float rotationTime)
        {
            bool done = false;

            if (rotationTime <= 0.0f)
            {
                ActiveGameTransformRotationAngle = TargetGameTransformRotationAngle;
            }
            else
            {
                float movePerSecond = 180 / rotationTime;

                // Use a constant speed rotation
                ActiveGameTransformRotationAngle = Mathf.MoveTowards(ActiveGameTransformRotationAngle, TargetGameTransformRotationAngle, _time * movePerSecond);
            }

            // Stop the angle to the target destination if it is too close
            if (Mathf.Abs(ActiveGameTransformRotationAngle - TargetGameTransformRotationAngle) <= 0.5f)
            {
                ActiveGameTransformRotationAngle = AngleToAngle360(TargetGameTransformRotationAngle);
                TargetGameTransformRotationAngle = ActiveGameTransformRotationAngle;
                done = true;
            }

            ActiveGameTransformRotation = Quaternion.Euler(Vector2.up * ActiveGameTransformRotationAngle);

            UpdateAnimationFacingLeft(ActiveGameTransformRotationAngle);
            transform.rotation = ActiveGameTransformRotation;

            return done;
        }

        public Vector3 ActiveGameVelocityVector { get; set; }
        public Vector3 TargetGameVelocityVector { get; set; }


        /// <summary>
        /// Copy the Velocity.
        /// </summary>
        protected Vector3 GetActiveGameVelocityVector()
        {
            return ActiveGameVelocityVector;
        }

        private void SetTargetGameVelocityVector(Vector3 _gameVelocityVector)
        {
            TargetGameVelocityVector = _gameVelocityVector;
        }

        private void RefreshTargetGameVelocityVector()
        {
            SetTargetGameVelocityVector(TargetGameMoveVector * TargetGameMoveValue);
        }

        private void ForceActiveGameVelocityVector()
        {
            ActiveGameVelocityVector = TargetGameVelocityVector;
        }

        private void SetActiveGameVelocityVector(Vector3 _gameVelocityVector)
        {
            ActiveGameVelocityVector = _gameVelocityVector;
        }

        /// <summary>
        /// PhysicUpdate Velocity progression towards target.
        /// </summary>
        public void ProgressGameVelocityToTarget(float _time)
        {
            ActiveGameVelocityVector = Vector3.Lerp(ActiveGameVelocityVector, TargetGameVelocityVector, _time * WalkLerp_Speed);

            if ((ActiveGameVelocityVector - TargetGameVelocityVector).magnitude < 0.001f)
            {
                ActiveGameVelocityVector = TargetGameVelocityVector;
            }
        }

        /// <summary>
        /// PhysicUpdate Velocity progression towards 0.
        /// </summary>
        public void ProgressGameVelocityToZero(float _time)
        {
            float velocityVectorMagnitude = ActiveGameVelocityVector.magnitude;

            if (velocityVectorMagnitude != 0.0f)
            {
                velocityVectorMagnitude = Mathf.Max(0.0f, velocityVectorMagnitude - _time * WalkLerp_Slowdown);
                ActiveGameVelocityVector = ActiveGameVelocityVector.normalized * velocityVectorMagnitude;
            }
        }

        /// <summary>
        /// PhysicUpdate Velocity progression towards 0 From RunStop.
        /// </summary>
        public void ProgressGameVelocityToZeroRunStop(float _time)
        {
            float velocityVectorMagnitude = ActiveGameVelocityVector.magnitude;

            if (velocityVectorMagnitude != 0.0f)
            {
                velocityVectorMagnitude = Mathf.Max(0.0f, velocityVectorMagnitude - _time * RunStopLerp_Slowdown);
                ActiveGameVelocityVector = ActiveGameVelocityVector.normalized * velocityVectorMagnitude;
            }
        }

        public Quaternion ActiveGameRotation { get; set; }

        public Quaternion TargetGameRotation { get; set; }

        private void SetTargetGameRotation(Vector3 _gameMoveVector)
        {
            TargetGameRotation = Quaternion.LookRotation(_gameMoveVector);
        }

        /// <summary>
        /// Progress the Rotation lerping towards the desired Rotation.
        /// </summary>
        public void ProgressGameRotationToTarget(float _time)
        {
            ActiveGameRotation = Quaternion.Slerp(ActiveGameRotation, TargetGameRotation, _time * RotationLerp_Speed);
        }

        /// <summary>
        /// Progress the Rotation lerping towards the desired Rotation at slowdown speed.
        /// </summary>
        public void ProgressGameRotationToZero(float _time)
        {
            ActiveGameRotation = Quaternion.Slerp(ActiveGameRotation, TargetGameRotation, _time * RotationLerp_Slowdown);
        }

        public float ActiveGameMoveValue { get; set; }
        public float TargetGameMoveValue { get; set; }

        public bool IsActiveGameMove()
        {
            return ActiveGameMoveValue != 0;
        }

        private void SetTargetGameMoveValue(float _gameMoveValue)
        {
            TargetGameMoveValue = _gameMoveValue * maxMoveSpeed;
            RefreshTargetGameVelocityVector();
        }

        public void SetTargetGameMoveValueToZero()
        {
            SetActiveGameMoveValue(0.0f);
            SetTargetGameMoveValue(0.0f);
        }

        public void ResetActiveGameMove()
        {
            SetActiveGameMoveValue(0);
            SetTargetGameMoveValue(0);

            ForceActiveGameVelocityVector();
        }

        public void ForceActiveGameMoveForTarget()
        {
            UpdateMovementWalkInput(0);
            SetActiveGameMoveValue(TargetGameMoveValue);

            ForceActiveGameVelocityVector();
        }

        public void SetTargetGameMoveValueToActiveVelocity()
        {
            TargetGameMoveValue = WalkMovement.Input(Mathf.Sqrt(Velocity.x * Velocity.x + Velocity.z * Velocity.z));
        }

        private void SetActiveGameMoveValue(float _ActiveGameMoveValue)
        {
            ActiveGameMoveValue = _ActiveGameMoveValue;
        }
    }
}
