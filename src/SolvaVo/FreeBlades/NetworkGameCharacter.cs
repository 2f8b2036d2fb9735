/*
 * Keeps one character's movement input, discrete actions, hit points and position in step across a
 * Mirror session. Input setters record a move vector, a move value and a direction-lock flag and
 * mark them dirty. SynchronizeMove then sends the dirty state, either as a Command that the server
 * relays by ClientRpc or directly as a ClientRpc, as GetSendType chooses, and applies the state to
 * the GameCharacter. One-shot actions travel as byte command ids, sometimes with an int or float
 * parameter, through the same Cmd-to-Rpc path into a dispatcher, and receivers usually skip
 * commands tagged with their own connection id. SynchronizeAll sends positions when the character
 * has moved or after a timeout. It stores received positions with a displacement estimated from a
 * time-stamped history and nudges or snaps the rigidbody toward them.
 */
using System.Collections.Generic;
using UnityEngine;
using Mirror;
using System;
namespace SolvaVo.FreeBlades
{
    /// <summary>
    /// At most one per GameObject, and Unity adds a GameCharacter alongside it, which the
    /// gameCharacter property then fetches.
    /// </summary>
    [DisallowMultipleComponent]
    [RequireComponent(typeof(GameCharacter))]
    public class NetworkGameCharacter : NetworkObject
    {
        private GameCharacter gameCharacter_;
        /// <summary>
        /// Fetched lazily with GetComponent on first access and cached in gameCharacter_, so later
        /// reads skip the lookup.
        /// </summary>
        protected GameCharacter gameCharacter
        {
            get
            {
                if (gameCharacter_ == null)
                {
                    gameCharacter_ = GetComponent<GameCharacter>();
                }
                return gameCharacter_;
            }
        }

        /// <summary>
        /// Last known movement input: set locally by the setters on a sending peer, or overwritten
        /// by RpcSetMove on receivers.
        /// </summary>
        private Vector3 moveVector;
        private float moveValue;
        private bool MoveDirectionLocked;
        /// <summary>
        /// Set when the input differs from what was last sent; NetworkSynchronizeMove clears it
        /// once it sends.
        /// </summary>
        private bool moveIsDirty = false;
        /// <summary>
        /// Records whether SetInputMoveVelocity ran since the last NetworkSynchronizeMove; if it
        /// did not, that method zeroes the input.
        /// </summary>
        private bool isSetInputMoveInFrame = false;

        /// <summary>
        /// Clears the stored input without marking it dirty, so nothing is sent because of this
        /// call, and also resets the character's external move.
        /// </summary>
        public void ResetInputMoveVelocity()
        {
            moveVector = Vector3.zero;
            moveValue = 0f;
            gameCharacter.ResetExternalMove();
        }

        /// <summary>
        /// Only peers whose send type is Command or Rpc record input; others return and keep
        /// whatever RpcSetMove stored. A character that cannot be controlled has its input forced
        /// to zero. Dirty is raised only on a real change or when force is true. For example,
        /// calling twice with the same vector sends nothing new the second time, while force=true
        /// resends it.
        /// </summary>
        public void SetInputMoveVelocity(Vector3 _moveVector, float _moveValue, bool force=false)
        {
            SendType sendType = GetSendType();
            if ((sendType != SendType.Command) && (sendType != SendType.Rpc))
            {
                return;
            }
            // Marks that input arrived this frame, even when it did not change, so
            // NetworkSynchronizeMove does not zero it.
            isSetInputMoveInFrame = true;
            if (gameCharacter.CanBeControlled() == false)
            {
                _moveVector = Vector3.zero;
                _moveValue = 0f;
            }
            // Any nonzero squared difference counts, so even a tiny change in direction marks the
            // state dirty.
            if (((moveVector - _moveVector).sqrMagnitude != 0f) || force)
            {
                moveIsDirty = true;
                moveVector = _moveVector;
            }
            if ((moveValue != _moveValue) || force)
            {
                moveIsDirty = true;
                moveValue = _moveValue;
            }
        }

        /// <summary>
        /// Zeroes only the magnitude and keeps the last direction, marking dirty only if the value
        /// was not already zero.
        /// </summary>
        public void ResetInputMoveValue()
        {
            SendType sendType = GetSendType();
            if ((sendType != SendType.Command) && (sendType != SendType.Rpc))
            {
                return;
            }
            if (moveValue != 0f)
            {
                moveIsDirty = true;
                moveValue = 0f;
            }
        }

        /// <summary>
        /// Same send-type gate as the other setters; the flag is sent together with the move in the
        /// next NetworkSynchronizeMove.
        /// </summary>
        public void SetMoveDirectionLocked(bool _MoveDirectionLocked)
        {
            SendType sendType = GetSendType();
            if ((sendType != SendType.Command) && (sendType != SendType.Rpc))
            {
                return;
            }
            if (MoveDirectionLocked != _MoveDirectionLocked)
            {
                moveIsDirty = true;
                MoveDirectionLocked = _MoveDirectionLocked;
            }
        }

        /// <summary>
        /// Runs on the server when a client calls it; it stores nothing and only relays the values
        /// to every client through RpcSetMove.
        /// </summary>
        [Command]
        public void CmdSetMove(Vector3 _moveVector, float _moveValue, bool _MoveDirectionLocked)
        {
            RpcSetMove(_moveVector, _moveValue, _MoveDirectionLocked);
        }

        /// <summary>
        /// Overwrites the input on each client without raising moveIsDirty, so applying received
        /// input never triggers a resend.
        /// </summary>
        [ClientRpc]
        public void RpcSetMove(Vector3 _moveVector, float _moveValue, bool _MoveDirectionLocked)
        {
            moveVector = _moveVector;
            moveValue = _moveValue;
            MoveDirectionLocked = _MoveDirectionLocked;
        }

        /// <summary>
        /// First, if no input was set since the last call and sending is not disabled, the input is
        /// driven to zero, so a peer that stops calling the setter stops moving remotely too. Next,
        /// even with no change, a character that cannot be controlled or moved, or is staggered, is
        /// forced to zero. Only dirty state is sent, and the dirty flag is cleared before the
        /// send-type switch. With a send type other than Command or Rpc, the change is dropped
        /// rather than kept for later.
        /// </summary>
        void NetworkSynchronizeMove()
        {
            if (isSetInputMoveInFrame == false)
            {
                if (GetSendType() != SendType.Disable)
                {
                    Vector3 tempMoveVector = Vector3.zero;
                    float tempMoveValue = 0f;
                    if ((moveVector - tempMoveVector).sqrMagnitude != 0f)
                    {
                        moveIsDirty = true;
                        moveVector = tempMoveVector;
                    }
                    if (moveValue != tempMoveValue)
                    {
                        moveIsDirty = true;
                        moveValue = tempMoveValue;
                    }
                }
            }
            // Reset every call, so the setter must be called again before the next sync to keep
            // input alive.
            isSetInputMoveInFrame = false;
            if (moveIsDirty == false)
            {
                if (gameCharacter.CanBeControlled() == false || gameCharacter.CanBeMovedByController() == false || gameCharacter.IsStagger())
                {
                    Vector3 disableMoveVector = Vector3.zero;
                    float disableMoveValue = 0f;
                    if ((moveVector - disableMoveVector).sqrMagnitude != 0f)
                    {
                        moveIsDirty = true;
                        moveVector = disableMoveVector;
                    }
                    if (moveValue != disableMoveValue)
                    {
                        moveIsDirty = true;
                        moveValue = disableMoveValue;
                    }
                }
                // Still clean after the blocked-state check, so there is nothing to send this
                // time.
                if (moveIsDirty == false)
                {
                    return;
                }
            }
            moveIsDirty = false;
            switch (GetSendType())
            {
                case SendType.Command:
                    CmdSetMove(moveVector, moveValue, MoveDirectionLocked);
                    break;
                case SendType.Rpc:
                    RpcSetMove(moveVector, moveValue, MoveDirectionLocked);
                    break;
            }
        }

        /// <summary>
        /// Sends first and then applies, so the sending peer drives its character with the same
        /// values it just sent, and receivers apply what RpcSetMove last stored.
        /// </summary>
        public void SynchronizeMove()
        {
            NetworkSynchronizeMove();
            SetGameCharacterMove();
        }

        public void SetGameCharacterMove()
        {
            gameCharacter.NetworkSetInputMoveVelocity(moveVector, moveValue);
            gameCharacter.NetworkSetMoveDirectionLocked(MoveDirectionLocked);
        }

        /// <summary>
        /// Void command ids form their own byte space; the int and float commands reuse 0, and the
        /// RPC a command travels through decides which dispatcher reads it. Ids not listed here
        /// fall through to CustomVoidCommandOnGameCharacter, so subclass ids must avoid 0 to 11.
        /// </summary>
        public const byte VOID_COMMAND_START_JUMP = 0;
        public const byte VOID_COMMAND_STOP_JUMP = 1;
        public const byte VOID_COMMAND_FACING_LEFT = 2;
        public const byte VOID_COMMAND_FACING_RIGHT = 3;
        public const byte VOID_COMMAND_GUARD_STATE_IDLE = 4;
        public const byte VOID_COMMAND_GUARD_STATE_GUARD_START = 5;
        public const byte VOID_COMMAND_GUARD_STATE_GUARD = 6;
        public const byte VOID_COMMAND_GUARD_STATE_GUARD_STOP = 7;
        public const byte VOID_COMMAND_DESTROY_GAME_CHARACTER_NOT_IMMEDIATE = 8;
        public const byte VOID_COMMAND_DESTROY_GAME_CHARACTER_IMMEDIATE = 9;
        public const byte VOID_COMMAND_DESTROY_GAME_PLAYER_NOT_IMMEDIATE = 10;
        public const byte VOID_COMMAND_DESTROY_GAME_PLAYER_IMMEDIATE = 11;

        /// <summary>
        /// Action commands are skipped on the peer whose own connection id matches the id the
        /// command was tagged with, so they take effect only on the other peers. Destroy commands
        /// run everywhere, the sender included. The character variants also unspawn the object when
        /// running on the server; the player variants only destroy through the GameCharacter.
        /// </summary>
        private void VoidCommandOnGameCharacter(uint connectionId, byte commandId)
        {
            switch (commandId)
            {
                case VOID_COMMAND_START_JUMP:
                    if (connectionId != FreeBladesNetworkPlayer.GetConnectionId())
                    {
                        gameCharacter.SynchronizeStartLocomotionStateJump();
                    }
                    break;
                case VOID_COMMAND_STOP_JUMP:
                    if (connectionId != FreeBladesNetworkPlayer.GetConnectionId())
                    {
                        gameCharacter.SynchronizeStopJumping();
                    }
                    break;
                case VOID_COMMAND_FACING_LEFT:
                    if (connectionId != FreeBladesNetworkPlayer.GetConnectionId())
                    {
                        gameCharacter.SynchronizeSetFacingLeft(true);
                    }
                    break;
                case VOID_COMMAND_FACING_RIGHT:
                    if (connectionId != FreeBladesNetworkPlayer.GetConnectionId())
                    {
                        gameCharacter.SynchronizeSetFacingLeft(false);
                    }
                    break;
                case VOID_COMMAND_GUARD_STATE_IDLE:
                    if (connectionId != FreeBladesNetworkPlayer.GetConnectionId())
                    {
                        gameCharacter.SynchronizeStartGuardState(LocomotionStateWalk.GuardState.IDLE);
                    }
                    break;
                case VOID_COMMAND_GUARD_STATE_GUARD_START:
                    if (connectionId != FreeBladesNetworkPlayer.GetConnectionId())
                    {
                        gameCharacter.SynchronizeStartGuardState(LocomotionStateWalk.GuardState.GUARD_START);
                    }
                    break;
                case VOID_COMMAND_GUARD_STATE_GUARD:
                    if (connectionId != FreeBladesNetworkPlayer.GetConnectionId())
                    {
                        gameCharacter.SynchronizeStartGuardState(LocomotionStateWalk.GuardState.GUARD);
                    }
                    break;
                case VOID_COMMAND_GUARD_STATE_GUARD_STOP:
                    if (connectionId != FreeBladesNetworkPlayer.GetConnectionId())
                    {
                        gameCharacter.SynchronizeStartGuardState(LocomotionStateWalk.GuardState.GUARD_STOP);
                    }
                    break;
                case VOID_COMMAND_DESTROY_GAME_CHARACTER_NOT_IMMEDIATE:
                    gameCharacter.SynchronizeDestroyGameObject(false);
                    // Mirror's NetworkServer.UnSpawn removes the object from clients without
                    // destroying it on the server side.
                    if (isServer)
                    {
                        if (gameCharacter != null)
                        {
                            NetworkServer.UnSpawn(gameObject);
                        }
                    }
                    break;
                case VOID_COMMAND_DESTROY_GAME_CHARACTER_IMMEDIATE:
                    gameCharacter.SynchronizeDestroyGameObject(true);
                    if (isServer)
                    {
                        if (gameCharacter != null)
                        {
                            NetworkServer.UnSpawn(gameObject);
                        }
                    }
                    break;
                case VOID_COMMAND_DESTROY_GAME_PLAYER_NOT_IMMEDIATE:
                    gameCharacter.SynchronizeDestroyGameObject(false);
                    break;
                case VOID_COMMAND_DESTROY_GAME_PLAYER_IMMEDIATE:
                    gameCharacter.SynchronizeDestroyGameObject(true);
                    break;
                default:
                    CustomVoidCommandOnGameCharacter(connectionId, commandId);
                    break;
            }
        }

        /// <summary>
        /// Extension point for subclass void commands; the default body ignores unknown ids.
        /// </summary>
        public virtual void CustomVoidCommandOnGameCharacter(uint connectionId, byte commandId)
        {
        }

        /// <summary>
        /// Runs the dispatcher on each client, including the one that issued the command, which is
        /// why the dispatcher compares connection ids.
        /// </summary>
        [ClientRpc]
        public void RpcVoidCommand(uint connectionId, byte commandId)
        {
            VoidCommandOnGameCharacter(connectionId, commandId);
        }

        /// <summary>
        /// Client-to-server leg: the server relays to all clients rather than applying the command
        /// itself.
        /// </summary>
        [Command]
        public void CmdVoidCommand(uint connectionId, byte commandId)
        {
            RpcVoidCommand(connectionId, commandId);
        }

        /// <summary>
        /// Same route over Mirror's unreliable channel, so these commands may be dropped or arrive
        /// out of order.
        /// </summary>
        [Command(channel = Channels.Unreliable)]
        public void CmdVoidCommandUnreliable(uint connectionId, byte commandId)
        {
            RpcVoidCommandUnreliable(connectionId, commandId);
        }

        [ClientRpc(channel = Channels.Unreliable)]
        public void RpcVoidCommandUnreliable(uint connectionId, byte commandId)
        {
            VoidCommandOnGameCharacter(connectionId, commandId);
        }

        /// <summary>
        /// Tags the command with this peer's connection id and picks the Command or Rpc route from
        /// GetSendType; any other send type sends nothing.
        /// </summary>
        public void NetworkSynchronizeVoidCommand(byte commandId)
        {
            switch (GetSendType())
            {
                case SendType.Command:
                    CmdVoidCommand(FreeBladesNetworkPlayer.GetConnectionId(), commandId);
                    break;
                case SendType.Rpc:
                    RpcVoidCommand(FreeBladesNetworkPlayer.GetConnectionId(), commandId);
                    break;
            }
        }

        /// <summary>
        /// Unreliable counterpart of NetworkSynchronizeVoidCommand with the same routing and
        /// tagging.
        /// </summary>
        public void NetworkSynchronizeVoidCommandUnreliable(byte commandId)
        {
            switch (GetSendType())
            {
                case SendType.Command:
                    CmdVoidCommandUnreliable(FreeBladesNetworkPlayer.GetConnectionId(), commandId);
                    break;
                case SendType.Rpc:
                    RpcVoidCommandUnreliable(FreeBladesNetworkPlayer.GetConnectionId(), commandId);
                    break;
            }
        }



        /// <summary>
        /// Int command ids, read only by IntCommandOnGameCharacter; unknown ids go to
        /// CustomIntCommandOnGameCharacter.
        /// </summary>
        public const byte INT_COMMAND_START_HEAVY_ATTACK = 0;
        /// <summary>
        /// Virtual, so an override replaces the heavy-attack handling and the custom hook unless it
        /// calls the base method.
        /// </summary>
        public virtual void IntCommandOnGameCharacter(uint connectionId, byte commandId, int parameter)
        {
            switch (commandId)
            {
                case INT_COMMAND_START_HEAVY_ATTACK:
                    if (connectionId != FreeBladesNetworkPlayer.GetConnectionId())
                    {
                        gameCharacter.SynchronizeStartLocomotionStateHeavyAttack(parameter);
                    }
                    break;
                default:
                    CustomIntCommandOnGameCharacter(connectionId, commandId, parameter);
                    break;
            }
        }

        /// <summary>
        /// Extension point for subclass int commands; does nothing by default.
        /// </summary>
        public virtual void CustomIntCommandOnGameCharacter(uint connectionId, byte commandId, int parameter)
        {
        }

        [ClientRpc]
        public void RpcIntCommand(uint connectionId, byte commandId, int parameter)
        {
            IntCommandOnGameCharacter(connectionId, commandId, parameter);
        }

        [Command]
        public void CmdIntCommand(uint connectionId, byte commandId, int parameter)
        {
            RpcIntCommand(connectionId, commandId, parameter);
        }

        /// <summary>
        /// Same routing as the void commands, carrying one int parameter alongside the id.
        /// </summary>
        public void NetworkSynchronizeIntCommand(byte commandId, int parameter)
        {
            switch (GetSendType())
            {
                case SendType.Command:
                    CmdIntCommand(FreeBladesNetworkPlayer.GetConnectionId(), commandId, parameter);
                    break;
                case SendType.Rpc:
                    RpcIntCommand(FreeBladesNetworkPlayer.GetConnectionId(), commandId, parameter);
                    break;
            }
        }



        /// <summary>
        /// Float command ids, read only by FloatCommandOnGameCharacter.
        /// </summary>
        public const byte FLOAT_COMMAND_SET_ANTICIPATION = 0;
        /// <summary>
        /// Unlike the void and int dispatchers, this one does not compare connection ids, so
        /// anticipation is applied on the issuing client as well. The custom hook is not given the
        /// connection id.
        /// </summary>
        public virtual void FloatCommandOnGameCharacter(uint connectionId, byte commandId, float parameter)
        {
            switch (commandId)
            {
                case FLOAT_COMMAND_SET_ANTICIPATION:
                    gameCharacter.SynchronizeSetAnticipation(parameter);
                    break;
                default:
                    CustomFloatCommandOnGameCharacter(commandId, parameter);
                    break;
            }
        }

        public virtual void CustomFloatCommandOnGameCharacter(byte commandId, float parameter)
        {
        }

        [ClientRpc]
        public void RpcFloatCommand(uint connectionId, byte commandId, float parameter)
        {
            FloatCommandOnGameCharacter(connectionId, commandId, parameter);
        }

        [Command]
        public void CmdFloatCommand(uint connectionId, byte commandId, float parameter)
        {
            RpcFloatCommand(connectionId, commandId, parameter);
        }

        /// <summary>
        /// Same routing as the other command helpers, carrying one float parameter.
        /// </summary>
        public void NetworkSynchronizeFloatCommand(byte commandId, float parameter)
        {
            switch (GetSendType())
            {
                case SendType.Command:
                    CmdFloatCommand(FreeBladesNetworkPlayer.GetConnectionId(), commandId, parameter);
                    break;
                case SendType.Rpc:
                    RpcFloatCommand(FreeBladesNetworkPlayer.GetConnectionId(), commandId, parameter);
                    break;
            }
        }



        /// <summary>
        /// Maps each of the four guard states to its void command; a state outside these cases
        /// sends nothing.
        /// </summary>
        public void NetworkStartGuardState(LocomotionStateWalk.GuardState _guardState)
        {
            switch (_guardState)
            {
                case LocomotionStateWalk.GuardState.IDLE:
                    NetworkSynchronizeVoidCommand(VOID_COMMAND_GUARD_STATE_IDLE);
                    break;
                case LocomotionStateWalk.GuardState.GUARD_START:
                    NetworkSynchronizeVoidCommand(VOID_COMMAND_GUARD_STATE_GUARD_START);
                    break;
                case LocomotionStateWalk.GuardState.GUARD:
                    NetworkSynchronizeVoidCommand(VOID_COMMAND_GUARD_STATE_GUARD);
                    break;
                case LocomotionStateWalk.GuardState.GUARD_STOP:
                    NetworkSynchronizeVoidCommand(VOID_COMMAND_GUARD_STATE_GUARD_STOP);
                    break;
            }
        }

        public void NetworkStartLocomotionStateJump()
        {
            NetworkSynchronizeVoidCommand(VOID_COMMAND_START_JUMP);
        }

        public void NetworkSynchronizeStopJumping()
        {
            NetworkSynchronizeVoidCommand(VOID_COMMAND_STOP_JUMP);
        }

        /// <summary>
        /// The config number travels as the int parameter of INT_COMMAND_START_HEAVY_ATTACK.
        /// </summary>
        public void NetworkStartLocomotionStateHeavyAttack(int heavyAttackConfigNumber)
        {
            NetworkSynchronizeIntCommand(INT_COMMAND_START_HEAVY_ATTACK, heavyAttackConfigNumber);
        }



        /// <summary>
        /// Evade has its own RPC pair because it carries a Vector3, which the byte-command scheme
        /// cannot hold.
        /// </summary>
        private void StartStartLocomotionStateEvadeOnGameCharacter(Vector3 _gameMoveVector)
        {
            gameCharacter.SynchronizeStartLocomotionStateEvade(_gameMoveVector);
        }

        /// <summary>
        /// Skipped on the client whose connection id matches, as with the void action commands.
        /// </summary>
        [ClientRpc]
        public void RpcStartLocomotionStateEvade(uint connectionId, Vector3 _gameMoveVector)
        {
            if (connectionId != FreeBladesNetworkPlayer.GetConnectionId())
            {
                StartStartLocomotionStateEvadeOnGameCharacter(_gameMoveVector);
            }
        }

        [Command]
        public void CmdStartLocomotionStateEvade(uint connectionId, Vector3 _gameMoveVector)
        {
            RpcStartLocomotionStateEvade(connectionId, _gameMoveVector);
        }

        /// <summary>
        /// Same Command-or-Rpc choice as the other senders, with the local connection id attached.
        /// </summary>
        public void NetworkStartLocomotionStateEvade(Vector3 _gameMoveVector)
        {
            switch (GetSendType())
            {
                case SendType.Command:
                    CmdStartLocomotionStateEvade(FreeBladesNetworkPlayer.GetConnectionId(), _gameMoveVector);
                    break;
                case SendType.Rpc:
                    RpcStartLocomotionStateEvade(FreeBladesNetworkPlayer.GetConnectionId(), _gameMoveVector);
                    break;
            }
        }


        /// <summary>
        /// Evade toward a target position at a given speed, with the same skip-own-id rule on
        /// receipt.
        /// </summary>
        private void StartStartLocomotionStateEvadeOnGameCharacterToPositionWithSpeed(Vector3 targetPosition, float speed)
        {
            gameCharacter.SynchronizeStartLocomotionStateEvadeToPositionWithSpeed(targetPosition, speed);
        }

        [ClientRpc]
        public void RpcStartLocomotionStateEvadeToPositionWithSpeed(uint connectionId, Vector3 targetPosition, float speed)
        {
            if (connectionId != FreeBladesNetworkPlayer.GetConnectionId())
            {
                StartStartLocomotionStateEvadeOnGameCharacterToPositionWithSpeed(targetPosition, speed);
            }
        }

        [Command]
        public void CmdStartLocomotionStateEvadeToPositionWithSpeed(uint connectionId, Vector3 targetPosition, float speed)
        {
            RpcStartLocomotionStateEvadeToPositionWithSpeed(connectionId, targetPosition, speed);
        }

        /// <summary>
        /// Routes by send type like NetworkStartLocomotionStateEvade.
        /// </summary>
        public void NetworkStartLocomotionStateEvadeToPositionWithSpeed(Vector3 targetPosition, float speed)
        {
            switch (GetSendType())
            {
                case SendType.Command:
                    CmdStartLocomotionStateEvadeToPositionWithSpeed(FreeBladesNetworkPlayer.GetConnectionId(), targetPosition, speed);
                    break;
                case SendType.Rpc:
                    RpcStartLocomotionStateEvadeToPositionWithSpeed(FreeBladesNetworkPlayer.GetConnectionId(), targetPosition, speed);
                    break;
            }
        }

        /// <summary>
        /// Sent through the float command path, so every client applies it, the sender included.
        /// </summary>
        public void NetworkSetAnticipation(float anticipation)
        {
            NetworkSynchronizeFloatCommand(FLOAT_COMMAND_SET_ANTICIPATION, anticipation);
        }

        /// <summary>
        /// Fight start carries attack id, angle, anticipation, flags, position and velocity in one
        /// message so a receiver can start the attack with the sender's state.
        /// </summary>
        private void StartLocomotionStateFightOnGameCharacter(int _attackId, float _attackAngle, float anticipation, bool IgnoreStaggers, bool continuedAttack, Vector3 position, Vector3 velocity)
        {
            gameCharacter.SynchronizeStartLocomotionStateFight(_attackId, _attackAngle, anticipation, IgnoreStaggers, continuedAttack, position, velocity);
        }

        /// <summary>
        /// Skipped on the client that started the fight, which passed its own connection id when
        /// sending.
        /// </summary>
        [ClientRpc]
        public void RpcStartLocomotionStateFight(uint connectionId, int _attackId, float _attackAngle, float anticipation, bool IgnoreStaggers, bool continuedAttack, Vector3 position, Vector3 velocity)
        {
            if (connectionId != FreeBladesNetworkPlayer.GetConnectionId())
            {
                StartLocomotionStateFightOnGameCharacter(_attackId, _attackAngle, anticipation, IgnoreStaggers, continuedAttack, position, velocity);
            }
        }

        [Command]
        public void CmdStartLocomotionStateFight(uint connectionId, int _attackId, float _attackAngle, float anticipation, bool IgnoreStaggers, bool continuedAttack, Vector3 position, Vector3 velocity)
        {
            RpcStartLocomotionStateFight(connectionId, _attackId, _attackAngle, anticipation, IgnoreStaggers, continuedAttack, position, velocity);
        }

        /// <summary>
        /// Routes by send type like the other Network* senders.
        /// </summary>
        public void NetworkStartLocomotionStateFight(int _attackId, float _attackAngle, float anticipation, bool IgnoreStaggers, bool continuedAttack, Vector3 position, Vector3 velocity)
        {
            switch (GetSendType())
            {
                case SendType.Command:
                    CmdStartLocomotionStateFight(FreeBladesNetworkPlayer.GetConnectionId(), _attackId, _attackAngle, anticipation, IgnoreStaggers, continuedAttack, position, velocity);
                    break;
                case SendType.Rpc:
                    RpcStartLocomotionStateFight(FreeBladesNetworkPlayer.GetConnectionId(), _attackId, _attackAngle, anticipation, IgnoreStaggers, continuedAttack, position, velocity);
                    break;
            }
        }



        /// <summary>
        /// Facing is sent as one of two void commands rather than as a bool parameter.
        /// </summary>
        public void NetworkSetFacingLeft(bool _FacingLeft)
        {
            if (_FacingLeft == true)
            {
                NetworkSynchronizeVoidCommand(VOID_COMMAND_FACING_LEFT);
            }
            else
            {
                NetworkSynchronizeVoidCommand(VOID_COMMAND_FACING_RIGHT);
            }
        }

        /// <summary>
        /// Applies damage directly to the local GameCharacter; NetworkAddDamage instead hands the
        /// same data to FreeBladesNetworkPlayer, tagged FromLocalPlayer.
        /// </summary>
        public void AddDamageOnGameCharacter(float _damage, float cutDamage, Vector3 cutPosition, Vector3 cutUp, Vector3 cutForward, int cutHitCount, bool cutPositiveDir)
        {
            gameCharacter.SynchronizeAddDamage(_damage, cutDamage, cutPosition, cutUp, cutForward, cutHitCount, cutPositiveDir);
        }

        /// <summary>
        /// Goes through the static FreeBladesNetworkPlayer instead of this object's own Command and
        /// Rpc methods.
        /// </summary>
        public void NetworkAddDamage(float _damage, float cutDamage, Vector3 cutPosition, Vector3 cutUp, Vector3 cutForward, int cutHitCount, bool cutPositiveDir)
        {
            FreeBladesNetworkPlayer.NetworkGameCharacterAddDamage(SynchronizationType.FromLocalPlayer, this, _damage, cutDamage, cutPosition, cutUp, cutForward, cutHitCount, cutPositiveDir);
        }

        /// <summary>
        /// Applies a hit record locally; NetworkGameCharacterSendRecordHit hands it to
        /// FreeBladesNetworkPlayer instead.
        /// </summary>
        public void SynchronizeGameCharacterRecordHit(GameCharacter.RecordHit recordHit)
        {
            gameCharacter.SynchronizeGameCharacterRecordHit(recordHit);
        }

        public void NetworkGameCharacterSendRecordHit(GameCharacter.RecordHit recordHit)
        {
            FreeBladesNetworkPlayer.NetworkGameCharacterSendRecordHit(SynchronizationType.FromLocalPlayer, this, recordHit);
        }

        public void SynchronizeGameCharacterStartParryStandard(WeaponHitbox LastDamageHitbox)
        {
            gameCharacter.SynchronizeStartParryStandard(LastDamageHitbox);
        }

        public void NetworkGameCharacterStartParryStandard(WeaponHitbox LastDamageHitbox)
        {
            FreeBladesNetworkPlayer.NetworkGameCharacterStartParryStandard(SynchronizationType.FromLocalPlayer, this, LastDamageHitbox);
        }

        public void SynchronizeGameCharacterStartParryFinisher(WeaponHitbox LastDamageHitbox)
        {
            gameCharacter.SynchronizeStartParryFinisher(LastDamageHitbox);
        }

        public void NetworkGameCharacterStartParryFinisher(WeaponHitbox LastDamageHitbox)
        {
            FreeBladesNetworkPlayer.NetworkGameCharacterStartParryFinisher(SynchronizationType.FromLocalPlayer, this, LastDamageHitbox);
        }

        public void SynchronizeGameCharacterStartGuard(WeaponHitbox LastDamageHitbox, float GuardDmg, bool IsGuardStamina, bool ForcePositive, bool KnockdownPositiveDir)
        {
            gameCharacter.SynchronizeStartGuard(LastDamageHitbox, GuardDmg, IsGuardStamina, ForcePositive, KnockdownPositiveDir);
        }

        public void NetworkGameCharacterStartGuard(WeaponHitbox LastDamageHitbox, float GuardDmg, bool IsGuardStamina, bool ForcePositive, bool KnockdownPositiveDir)
        {
            FreeBladesNetworkPlayer.NetworkGameCharacterStartGuard(SynchronizationType.FromLocalPlayer, this, LastDamageHitbox, GuardDmg, IsGuardStamina, ForcePositive, KnockdownPositiveDir);
        }

        /// <summary>
        /// Hit, no-hit and slash effects follow the same split: Synchronize* shows locally, and the
        /// plain Show* methods send through FreeBladesNetworkPlayer.
        /// </summary>
        public void SynchronizeShowFirstHittedHitFx(int HitFXid, Vector3 FxPosition, Quaternion FxRotation, Vector3 FxScale)
        {
            gameCharacter.SynchronizeShowFirstHittedHitFx(HitFXid, FxPosition, FxRotation, FxScale);
        }

        public void ShowFirstHittedHitFx(int HitFXid, Vector3 FxPosition, Quaternion FxRotation, Vector3 FxScale)
        {
            FreeBladesNetworkPlayer.NetworkGameCharacterShowFirstHittedHitFx(SynchronizationType.FromLocalPlayer, this, HitFXid, FxPosition, FxRotation, FxScale);
        }

        public void SynchronizeShowFirstHittedNoHitFx()
        {
            gameCharacter.SynchronizeShowFirstHittedNoHitFx();
        }

        public void ShowFirstHittedNoHitFx()
        {
            FreeBladesNetworkPlayer.NetworkGameCharacterShowFirstHittedNoHitFx(SynchronizationType.FromLocalPlayer, this);
        }

        public void SynchronizeShowFirstHittedSlashFx(int SlashFXid, Vector3 FxPosition, Quaternion FxRotation, Vector3 FxScale)
        {
            gameCharacter.SynchronizeShowFirstHittedSlashFx(SlashFXid, FxPosition, FxRotation, FxScale);
        }

        public void ShowFirstHittedSlashFx(int SlashFXid, Vector3 FxPosition, Quaternion FxRotation, Vector3 FxScale)
        {
            FreeBladesNetworkPlayer.NetworkGameCharacterShowFirstHittedSlashFx(SynchronizationType.FromLocalPlayer, this, SlashFXid, FxPosition, FxRotation, FxScale);
        }

        /// <summary>
        /// Character destroy commands also unspawn the object on the server when they are handled
        /// there.
        /// </summary>
        public void DestroyGameObject(bool immediate)
        {
            if (immediate == true)
            {
                NetworkSynchronizeVoidCommand(VOID_COMMAND_DESTROY_GAME_CHARACTER_IMMEDIATE);
            }
            else
            {
                NetworkSynchronizeVoidCommand(VOID_COMMAND_DESTROY_GAME_CHARACTER_NOT_IMMEDIATE);
            }
        }

        /// <summary>
        /// Player destroy commands only destroy through the GameCharacter and never unspawn from
        /// here.
        /// </summary>
        public void DestroyGamePlayer(bool immediate)
        {
            if (immediate == true)
            {
                NetworkSynchronizeVoidCommand(VOID_COMMAND_DESTROY_GAME_PLAYER_IMMEDIATE);
            }
            else
            {
                NetworkSynchronizeVoidCommand(VOID_COMMAND_DESTROY_GAME_PLAYER_NOT_IMMEDIATE);
            }
        }

        /// <summary>
        /// Only the server sends hit points, and only in network states 10, 20, 30 and 50; in any
        /// other state the call does nothing.
        /// </summary>
        public void NetworkSynchronizeHp(float hp, HpChangeTypes HpChangeType)
        {
            if (isServer)
            {
                switch (networkState)
                {
                    case 10:
                    case 20:
                    case 30:
                    case 50:
                        RpcSynchronizeHp(hp, HpChangeType);
                        break;
                }
            }
        }

        [Command]
        void CmdSynchronizeHp(float hp, HpChangeTypes HpChangeType)
        {
            RpcSynchronizeHp(hp, HpChangeType);
        }

        /// <summary>
        /// Applies only when the value differs from the local hit points, so an equal value does
        /// not trigger SynchronizeHp or its change-type handling.
        /// </summary>
        [ClientRpc]
        void RpcSynchronizeHp(float hp, HpChangeTypes HpChangeType)
        {
            if (hp != gameCharacter.GetHp())
            {
                gameCharacter.SynchronizeHp(hp, HpChangeType);
            }
        }

        public void NetworkSynchronizeStamina()
        {
        }

        public void NetworkSynchronizeGuardStamina()
        {
        }

        /// <summary>
        /// Resetting the player here only clears the movement input and the external move.
        /// </summary>
        public void NetworkResetPlayer()
        {
            ResetInputMoveVelocity();
        }

        /// <summary>
        /// A position record counts as current for less than 250 ms after its local timestamp.
        /// </summary>
        public const long ValidMessageTimeInMiliseconds = 250;

        /// <summary>
        /// Position record for one direction of traffic. rtt is in seconds and
        /// messageTimeMiliseconds is local time in ms. velocity is a displacement in world units,
        /// not a per-second rate, and lastUpdateTime is the part of the interpolation window
        /// already applied.
        /// </summary>
        [Serializable]
        public struct NetworkPosition
        {
            public Vector3 position;
            public Vector3 velocity;
            public float rtt;
            public long messageTimeMiliseconds;
            public float lastUpdateTime;
            /// <summary>
            /// A timestamp of zero or less is never valid. For example, stamped at 1000 and checked
            /// at 1200, the age is 200 and the record is valid; checked at 1250, the age is 250,
            /// which fails the strict comparison.
            /// </summary>
            public bool IsValidMessage(long currentTimeMiliseconds)
            {
                return (messageTimeMiliseconds > 0) && 
                    (currentTimeMiliseconds - messageTimeMiliseconds < ValidMessageTimeInMiliseconds);
            }
        }

        /// <summary>
        /// Latest incoming position, written by ReceivePosition and consumed by interpolation and
        /// the snap check.
        /// </summary>
        NetworkPosition networkReceivedPosition;
        /// <summary>
        /// Latest outgoing position, used only to decide whether the next send is due.
        /// </summary>
        NetworkPosition networkSendPosition;
        const float minSendPositionDistance = 0.05f;
        /// <summary>
        /// Squared thresholds compare against sqrMagnitude without a square root; 0.05 gives 0.0025
        /// and 1.5 gives 2.25.
        /// </summary>
        const float minSendPositionDistance2 = 0.05f*0.05f;
        /// <summary>
        /// A received displacement is spread over this many seconds.
        /// </summary>
        const float interpolateTime = 0.5f;
        /// <summary>
        /// Forces a resend after 500 ms even when the character has not moved past the distance
        /// threshold.
        /// </summary>
        const long SendPositionMaxTimeInMiliseconds = 500;
        const float maxReceivedPositionDistance = 1.5f;
        const float maxReceivedPositionDistance2 = 1.5f * 1.5f;
        const float maxReceivedMovePositionDistance = 0.1f;
        const float maxReceivedMovePositionDistance2 = 0.1f * 0.1f;

        /// <summary>
        /// Incoming positions are ignored for twice their round trip after this local time.
        /// </summary>
        long lastResetSynchronizePositionTime = 0;
        float positionTimeStamp;

        /// <summary>
        /// Client smoothing state: nextPosition is the target, movePosition the remaining
        /// horizontal offset, moveDistance how far has been moved, moveDistanceMax the total, and
        /// moveTimer the time spent.
        /// </summary>
        Vector3 previousPosition;
        Vector3 nextPosition;
        float moveTimer;
        float moveDistance;
        float moveDistanceMax;
        long nextPositionTimer;
        long nextPositionInterval;
        float nextPositionIntervalInSeconds;
        Vector3 movePosition;
        long positionClientUpdateTimeInMiliseconds;

        /// <summary>
        /// Relays a client's reported position to all clients, carrying the client's round-trip
        /// time with it.
        /// </summary>
        [Command]
        void CmdSendPosition(Vector3 value, float rtt)
        {
            RpcSendPosition(value, rtt);
        }

        /// <summary>
        /// Every client, the reporting one included, stores the position through ReceivePosition.
        /// </summary>
        [ClientRpc]
        void RpcSendPosition( Vector3 value, float rtt )
        {
            ReceivePosition(value, rtt);
        }

        /// <summary>
        /// Only records what is being sent so ShouldSendPosition can compare against it; the caller
        /// performs the actual Cmd or Rpc.
        /// </summary>
        void SendPosition(Vector3 value, float rtt)
        {
            networkSendPosition.position = value;
            networkSendPosition.velocity = Vector3.zero;
            networkSendPosition.rtt = rtt;
            networkSendPosition.messageTimeMiliseconds = GetActiveTimeInMiliseconds();
            networkSendPosition.lastUpdateTime = 0;
        }

        /// <summary>
        /// Messages arriving within 2*rtt seconds of the last reset are dropped; for example, rtt
        /// 0.1 gives a 200 ms window. The stored time is the local receive time, not the sender's
        /// time. A negative rtt snaps a client straight to the position and is then treated as
        /// zero. The displacement is the received position minus the local history half the
        /// combined round trip ago; received at 10000 ms with both rtts at 0.1, history is read at
        /// 9900 ms.
        /// </summary>
        void ReceivePosition(Vector3 value, float rtt)
        {
            long currentTime = GetActiveTimeInMiliseconds();
            if (currentTime - lastResetSynchronizePositionTime < 2f * rtt * 1000)
            {
                return;
            }
            networkReceivedPosition.position = value;
            networkReceivedPosition.rtt = rtt;
            networkReceivedPosition.messageTimeMiliseconds = currentTime;
            networkReceivedPosition.lastUpdateTime = 0;
            if (rtt < 0)
            {
                rtt = 0;
                if (isServer == false)
                {
                    SetPositionFromNetwork(networkReceivedPosition.position);
                }
            }
            networkReceivedPosition.velocity = (value - GetPositionHistory((long)(networkReceivedPosition.messageTimeMiliseconds - (rtt + NetworkTime.rtt) * 1000/2)));
        }

        /// <summary>
        /// The timeout is checked first, so a stationary character still sends every 500 ms. For
        /// example, a 0.04-unit move after 300 ms sends nothing, but the same move after 600 ms
        /// sends.
        /// </summary>
        bool ShouldSendPosition(Vector3 lastSendPosition, Vector3 currentPosition, long lastMessageSendInMilliseconds)
        {
            if (lastMessageSendInMilliseconds > SendPositionMaxTimeInMiliseconds)
            {
                return true;
            }
            return (lastSendPosition - currentPosition).sqrMagnitude > minSendPositionDistance2;
        }

        /// <summary>
        /// Snaps only for a record aged strictly between 0 and 1 second that lies more than 1.5
        /// units away, and only if the character allows it. For example, 2 units off after 0.2 s
        /// gives 4 &gt; 2.25, so the snap is allowed.
        /// </summary>
        bool ShouldResetPosition(Vector3 lastReceivedPosition, Vector3 currentPosition, float timeFromReceived)
        {
            bool result = false;
            if (timeFromReceived > 0 && timeFromReceived < 1.0 )
            {
                result = (lastReceivedPosition - currentPosition).sqrMagnitude > maxReceivedPositionDistance2;
            }
            if (result == true)
            {
                result = gameCharacter.CanFixResetSynchronizePosition();
            }
            return result;
        }

        bool ShouldMovePosition(Vector3 lastReceivedPosition, Vector3 currentPosition, float timeFromReceived)
        {
            bool result = false;
            if (timeFromReceived > 0 && timeFromReceived < 1.0 )
            {
                result = (lastReceivedPosition - currentPosition).sqrMagnitude > maxReceivedMovePositionDistance2;
            }
            return result;
        }

        /// <summary>
        /// Relative move through Rigidbody.MovePosition, followed by LimitFixedVelocity on the
        /// character.
        /// </summary>
        void MovePositionFromNetwork(Vector3 movePosition)
        {
            gameCharacter.RigBody.MovePosition(gameCharacter.RigBody.position + movePosition);
            gameCharacter.LimitFixedVelocity();
        }

        /// <summary>
        /// Absolute counterpart of MovePositionFromNetwork, used for snapping.
        /// </summary>
        void SetPositionFromNetwork(Vector3 position)
        {
            gameCharacter.RigBody.MovePosition(position);
            gameCharacter.LimitFixedVelocity();
        }

        /// <summary>
        /// The server checks snapping only in state 20 and clients in states 20, 40 and 60; both
        /// also require the received record to be under 250 ms old.
        /// </summary>
        void CheckResetSynchronizePosition()
        {
            if (isServer)
            {
                switch (networkState)
                {
                    case 20:
                        {
                            long currentTime = GetActiveTimeInMiliseconds();
                            float receivedTime = GetElapsedSeconds(networkReceivedPosition.messageTimeMiliseconds, currentTime);
                            Vector3 currentPosition = gameCharacter.GetPosition();
                            if ( ShouldResetPosition(networkReceivedPosition.position, currentPosition, receivedTime) && networkReceivedPosition.IsValidMessage(currentTime))
                            {
                                SetPositionFromNetwork(networkReceivedPosition.position);
                            }
                        }
                        break;
                }
            }
            else
            if (isClient)
            {
                switch (networkState)
                {
                    case 20:
                    case 40:
                    case 60:
                        {
                            long currentTime = GetActiveTimeInMiliseconds();
                            float receivedTime = GetElapsedSeconds(networkReceivedPosition.messageTimeMiliseconds, currentTime);
                            Vector3 currentPosition = gameCharacter.GetPosition();
                            if (ShouldResetPosition(networkReceivedPosition.position, currentPosition, receivedTime) && networkReceivedPosition.IsValidMessage(currentTime))
                            {
                                SetPositionFromNetwork(networkReceivedPosition.position);
                            }
                        }
                        break;
                }
            }
        }

        /// <summary>
        /// Clears the history and sets both records to the current position and time, so no send is
        /// due at once and ReceivePosition starts its ignore window from now.
        /// </summary>
        public void ResetSynchronizePosition()
        {
            ResetPositionHistory();
            networkSendPosition.position = gameCharacter.GetPosition();
            networkSendPosition.velocity = Vector3.zero;
            networkSendPosition.rtt = 0;
            networkSendPosition.messageTimeMiliseconds = GetActiveTimeInMiliseconds();
            networkSendPosition.lastUpdateTime = GetActiveTimeInMiliseconds();
            networkReceivedPosition.position = gameCharacter.GetPosition();
            networkReceivedPosition.velocity = Vector3.zero;
            networkReceivedPosition.rtt = 0;
            networkReceivedPosition.messageTimeMiliseconds = GetActiveTimeInMiliseconds();
            networkReceivedPosition.lastUpdateTime = GetActiveTimeInMiliseconds();

            lastResetSynchronizePositionTime = GetActiveTimeInMiliseconds();
        }

        /// <summary>
        /// The server in states 10, 30 or 50 broadcasts its own position with rtt 0. In state 20 it
        /// applies the received displacement and relays the received position with the sender's
        /// rtt. A client in state 10 reports its own position by Command; in 20, 40 or 60 it only
        /// applies received displacements.
        /// </summary>
        void SynchronizePosition()
        {
            long currentTime;
            Vector3 currentPosition;
            float elapsedTime;
            if (isServer)
            {
                currentTime = GetActiveTimeInMiliseconds();
                switch (networkState)
                {
                    case 10:
                    case 30:
                    case 50:
                        currentPosition = gameCharacter.GetPosition();
                        if (ShouldSendPosition(networkSendPosition.position, currentPosition, currentTime - networkSendPosition.messageTimeMiliseconds) == true)
                        {
                            SendPosition(currentPosition, 0);
                            RpcSendPosition(currentPosition, 0);
                        }
                        break;
                    case 20:
                        if (gameCharacter.CanFixSynchronizePosition() == true)
                        {
                            if (networkReceivedPosition.IsValidMessage(currentTime) == true)
                            {
                                elapsedTime = GetElapsedSeconds(networkReceivedPosition.messageTimeMiliseconds, currentTime);
                                // Applies only the share of the window not yet applied. With
                                // displacement (1,0,0), a first pass at 0.1 s moves 0.2 units and
                                // a later pass at 0.2 s moves 0.2 more. Because the record must be
                                // under 250 ms old, elapsedTime stays below 0.25 here, so at most
                                // about half of a displacement is applied per message.
                                if (networkReceivedPosition.lastUpdateTime < elapsedTime)
                                {
                                    if (elapsedTime > interpolateTime)
                                    {
                                        elapsedTime = interpolateTime;
                                    }
                                    float clearTime = elapsedTime - networkReceivedPosition.lastUpdateTime;
                                    networkReceivedPosition.lastUpdateTime = elapsedTime;
                                    if (interpolateTime > 0 && clearTime > 0)
                                    {
                                        MovePositionFromNetwork(networkReceivedPosition.velocity * clearTime / interpolateTime);
                                    }
                                }
                            }
                        }

                        // Relays only a received position that is still current and has moved
                        // enough or timed out since the last relay.
                        if ((ShouldSendPosition(networkSendPosition.position, networkReceivedPosition.position, currentTime - networkSendPosition.messageTimeMiliseconds) == true) && networkReceivedPosition.IsValidMessage(currentTime))
                        {
                            SendPosition(networkReceivedPosition.position, networkReceivedPosition.rtt);
                            RpcSendPosition(networkReceivedPosition.position, networkReceivedPosition.rtt);
                        }
                        break;
                }
            }
            else
            if (isClient)
            {
                currentTime = GetActiveTimeInMiliseconds();
                switch (networkState)
                {
                    case 10:
                        currentPosition = gameCharacter.GetPosition();
                        // The client sends only when the character also asks for it and the
                        // distance or time threshold is met.
                        if (gameCharacter.ShouldSendSynchronizePosition() == true &&
                            ShouldSendPosition(networkSendPosition.position, currentPosition, currentTime - networkSendPosition.messageTimeMiliseconds) == true)
                        {
                            SendPosition(currentPosition, (float)NetworkTime.rtt);
                            CmdSendPosition(currentPosition, (float)NetworkTime.rtt);
                        }
                        break;
                    case 20:
                    case 40:
                    case 60:
                        if (gameCharacter.CanFixSynchronizePosition() == true)
                        {
                            if (networkReceivedPosition.IsValidMessage(currentTime) == true)
                            {
                                elapsedTime = GetElapsedSeconds(networkReceivedPosition.messageTimeMiliseconds, currentTime);
                                if (networkReceivedPosition.lastUpdateTime < elapsedTime)
                                {
                                    if (elapsedTime > interpolateTime)
                                    {
                                        elapsedTime = interpolateTime;
                                    }
                                    float clearTime = elapsedTime - networkReceivedPosition.lastUpdateTime;
                                    networkReceivedPosition.lastUpdateTime = elapsedTime;
                                    if (interpolateTime > 0 && clearTime > 0)
                                    {
                                        MovePositionFromNetwork(networkReceivedPosition.velocity * clearTime / interpolateTime);
                                    }
                                }
                            }
                        }
                        break;
                }
            }
        }

        /// <summary>
        /// DateTime ticks are 100 ns, so dividing by 10000 gives local wall-clock milliseconds.
        /// </summary>
        static long GetActiveTimeInMiliseconds()
        {
            return System.DateTime.Now.Ticks / 10000;
        }

        static float GetActiveTimeInSeconds()
        {
            return System.DateTime.Now.Ticks / (float)10000000;
        }
        
        /// <summary>
        /// Converts a millisecond span to seconds; 1000 to 1250 gives 0.25.
        /// </summary>
        static float GetElapsedSeconds(long startTimeInMiliseconds, long endTimeInMiliseconds)
        {
            return (endTimeInMiliseconds - startTimeInMiliseconds)/1000f;
        }

        /// <summary>
        /// Sets a smoothing target on the horizontal plane only. If the character cannot
        /// synchronize, the target is the current position and nothing moves. For example, from
        /// (0,0,0) to (3,1,4), movePosition becomes (3,0,4) and moveDistanceMax becomes 5.
        /// </summary>
        public void SetClientPosition(Vector3 value)
        {
            Vector3 position = GetPosition();
            if (gameCharacter.CanSynchronizePosition())
            {
                nextPosition = value;
            }
            else
            {
                nextPosition = position;
            }
            moveDistance = 0f;
            moveTimer = 0f;
            movePosition = nextPosition - position;
            movePosition.y = 0f;
            moveDistanceMax = movePosition.magnitude;
        }

        void SynchronizeClientPosition()
        {
        }

        /// <summary>
        /// Reads the transform directly, whereas the network position paths use
        /// gameCharacter.GetPosition().
        /// </summary>
        Vector3 GetPosition()
        {
            return transform.position;
        }

        /// <summary>
        /// Reports the offset to the character as external movement and moves the rigidbody by it.
        /// </summary>
        void MovePosition(Vector3 _movePosition)
        {
            gameCharacter.AddExternalMove(_movePosition);
            gameCharacter.RigBody.MovePosition(GetPosition() + _movePosition);
        }

        void FixedSynchronizeTransformServer()
        {
        }

        //Obsolete
        public const float okMoveDistance = .001f;
        //Obsolete
        public const float okPositionDistance = .02f;
        public const float maxPositionDistance = .1f;
        /// <summary>
        /// Offsets longer than this are applied in a single step by
        /// FixedSynchronizeTransformClient.
        /// </summary>
        public const float errorPositionDistance = 1f;

        /// <summary>
        /// One time-stamped sample of GetPosition, in local milliseconds.
        /// </summary>
        struct PositionHistory
        {
            public Vector3 position;
            public long time;
        }
        /// <summary>
        /// Samples older than 1000 ms are pruned, so displacement lookups reach back about one
        /// second.
        /// </summary>
        const long POSITION_HISTORY_MAX_TIME = 1000;
        const float NETWORK_SEND_INTERVAL_MAX_INTERPOLATION = 0.1f;
        const long NETWORK_SEND_INTERVAL_IN_MILISECONDS = 100;
        /// <summary>
        /// Client smoothing stops after this many seconds, whatever offset remains.
        /// </summary>
        const float MOVE_TIMER_MAX = 0.1f;

        /// <summary>
        /// Also drops any pending client smoothing offset.
        /// </summary>
        void ResetPositionHistory()
        {
            movePosition = Vector3.zero;
            PositionList.Clear();
        }

        /// <summary>
        /// Prunes old samples but always keeps at least one, even if it is stale. A sample with the
        /// same millisecond as the newest replaces it, so times stay strictly ascending, which
        /// GetPositionHistory relies on.
        /// </summary>
        void AddPositionHistory()
        {
            long currentTime = GetActiveTimeInMiliseconds();
            Vector3 currentPosition = GetPosition();
            while (PositionList.Count > 1)
            {
                if (currentTime - PositionList[0].time > POSITION_HISTORY_MAX_TIME)
                {
                    PositionList.RemoveAt(0);
                    continue;
                }
                break;
            }
            if (PositionList.Count > 0)
            {
                if (PositionList[PositionList.Count-1].time == currentTime)
                {
                    PositionList.RemoveAt(PositionList.Count - 1);
                }
            }
            var positionHistory = new PositionHistory() { time = currentTime, position = currentPosition };
            PositionList.Add(positionHistory);
        }
        //List of history positions
        List<PositionHistory> PositionList = new List<PositionHistory>();

        //OBSUT
        void FixHistoryPositions(long time, Vector3 movePosition)
        {
            PositionHistory positionHistory;
            for (int i = PositionList.Count - 1; i >= 0; i--)
            {
                if (time > PositionList[i].time)
                {
                    break;
                }
                positionHistory = PositionList[i];
                positionHistory.position += movePosition;
                PositionList[i] = positionHistory;
            }
        }
        //OBSUT
        void FixHistoryPositions(Vector3 movePosition)
        {
            PositionHistory positionHistory;
            for (int i = PositionList.Count - 1; i >= 0; i--)
            {
                positionHistory = PositionList[i];
                positionHistory.position += movePosition;
                PositionList[i] = positionHistory;
            }
        }

        /// <summary>
        /// Walks neighbouring pairs from newest to oldest and interpolates linearly inside the
        /// first bracket found. A time outside the stored range, or fewer than two samples, returns
        /// the current position. For example, samples (0,0,0) at 100 and (2,0,0) at 200 give
        /// (1,0,0) for time 150.
        /// </summary>
        Vector3 GetPositionHistory(long time)
        {
            Vector3 result = GetPosition();
            for (int i = PositionList.Count - 2; i >= 0; i--)
            {
                if ((time >= PositionList[i].time) && (time <= PositionList[i+1].time))
                {
                    float clearTime = (float)(time - PositionList[i].time) / (float)(PositionList[i+1].time - PositionList[i].time);
                    result = PositionList[i].position * (1f - clearTime) + PositionList[i+1].position * clearTime;
                    break;
                }
            }
            return result;
        }

        /// <summary>
        /// Falls back to the current position when the history is empty.
        /// </summary>
        public Vector3 GetPositionHistoryLast()
        {
            int count = PositionList.Count;
            if (count > 0)
            {
                return PositionList[count-1].position;
            }
            return GetPosition();
        }

        /// <summary>
        /// Each fixed step moves a share moveTimer/0.1 of the remaining offset. Smoothing ends when
        /// the travelled distance reaches the total, the remainder drops below 0.0001, or 0.1 s
        /// passes; offsets over 1 unit jump at once. With a fixed step of 0.02 and an offset of 1,
        /// the steps move 0.2, 0.32, 0.288 and so on, and the remainder is dropped when the timer
        /// reaches about 0.1.
        /// </summary>
        void FixedSynchronizeTransformClient()
        {
            if (moveDistance >= moveDistanceMax)
            {
                movePosition = Vector3.zero;
                moveDistance = 0f;
                moveDistanceMax = 0f;
                return;
            }
            if (movePosition.magnitude < 0.0001f)
            {
                movePosition = Vector3.zero;
                moveDistance = 0f;
                moveDistanceMax = 0f;
                return;
            }
            float fixedDeltaTime = Time.fixedDeltaTime;
            moveTimer += fixedDeltaTime;
            if (moveTimer >= MOVE_TIMER_MAX)
            {
                movePosition = Vector3.zero;
                moveDistance = 0f;
                moveDistanceMax = 0f;
                return;
            }
            if (moveDistanceMax > errorPositionDistance)
            {
                MovePosition(movePosition);
                movePosition = Vector3.zero;
                moveDistance = 0f;
                moveDistanceMax = 0f;
                return;
            }
            float clearTime = moveTimer / MOVE_TIMER_MAX;
            Vector3 _movePosition;
            _movePosition = Vector3.Lerp(Vector3.zero, movePosition, clearTime);
            movePosition -= _movePosition;
            moveDistance += _movePosition.magnitude;
            MovePosition(_movePosition);
        }

        public void ForceSynchronizePosition()
        {
        }

        /// <summary>
        /// Resets, then records the current position so later displacement lookups have a sample.
        /// </summary>
        public void NetworkSetPositionImmediate()
        {
            ResetSynchronizePosition();
            AddPositionHistory();
        }

        /// <summary>
        /// Sends or interpolates first, then checks for a snap, then records history. While the
        /// character cannot synchronize, every call resets instead, which keeps the sent record at
        /// the current position and restarts the ignore window for incoming positions.
        /// </summary>
        public void SynchronizeAll()
        {
            if (gameCharacter.CanSynchronizePosition())
            {
                SynchronizePosition();
                CheckResetSynchronizePosition();
            }
            else
            {
                ResetSynchronizePosition();
            }
            AddPositionHistory();
        }

        void FixedSynchronizeServer()
        {
            FixedSynchronizeTransformServer();
        }

        void FixedSynchronizeClient()
        {
            FixedSynchronizeTransformClient();
        }

        public void FixedSynchronizeAll()
        {
        }

        public override void OnStartServer()
        {
            base.OnStartServer();
            FixedSynchronizeTransformServer();
        }

        /// <summary>
        /// Called on every NetworkBehaviour when it is activated on a client.
        /// <para>Objects on the host have this function called, as there is a local client on the host. The values of SyncVars on object are guaranteed to be initialized correctly with the latest state from the server when this function is called on the client.</para>
        /// </summary>
        public override void OnStartClient()
        {
            base.OnStartClient();
        }

        /// <summary>
        /// Called when the local player object has been set up.
        /// <para>This happens after OnStartClient(), as it is triggered by an ownership message from the server. This is an appropriate place to activate components or functionality that should only be active for the local player, such as cameras and input.</para>
        /// </summary>
        public override void OnStartLocalPlayer()
        {
            base.OnStartLocalPlayer();
        }

        /// <summary>
        /// This is invoked on clients when the server has caused this object to be destroyed.
        /// <para>This can be used as a hook to invoke effects or do client specific cleanup.</para>
        /// </summary>
        public override void OnStopClient()
        {
            base.OnStopClient();
        }

        /// <summary>
        /// The character is told it is online whenever the state is anything other than
        /// NETWORK_STATE_NO_NETWORK.
        /// </summary>
        public override void NetworkStateChanged()
        {
            base.NetworkStateChanged();
            gameCharacter.SetNetworkOnline(networkState != NETWORK_STATE_NO_NETWORK ? true : false);
        }
    }
}
