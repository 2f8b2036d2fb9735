/*
 * Builds and runs the party workflows for online play: creating, joining, finding, modifying,
 * leaving and inviting. It also keeps the local party's controllers in step with player input.
 * Each public static method forwards to a private instance method on the singleton, and all of
 * them read or change the one shared `party` field. The workflow methods do not act directly; they
 * build an ordered list of `CustomAction` objects and hand it to `MassNetworkManager`, most of
 * them on queue 0. The nested action classes either check a precondition or update the party state
 * and type once the earlier network and matchmaker steps have been reached. The static `Is*`
 * helpers report Mirror's live server and client status, which can differ from the party state
 * while a queue is still running.
 */
using System;
using System.Collections.Generic;

using UnityEngine.EventSystems;

using Mirror;

using SolvaVo.Collections;
using SolvaVo.Networking.Internal;
using SolvaVo.FreeBlades;

namespace SolvaVo.Networking
{
    public class MassPartyManager : SingletonDestroyable<MassPartyManager>
    {

        // errors
        public const int USER_CANCEL_ERROR = -10;
        public const int USER_TASK_ALREADY_RUNNING = -20;

        /// <summary>
        /// The shared party that every instance method reads; its `state` is what `IsStateNone`,
        /// `IsStateHost` and `IsStateClient` test.
        /// </summary>
        public Party party;

        /// <summary>
        /// Serializable so that Unity can store and show it. `Clear` returns every field to its
        /// default: a null ip, port 0 and NAT traversal off.
        /// </summary>
        [Serializable]
        public struct OnlineData
        {
            public string ip;
            public int port;
            public bool natTraversalActive;

            public void Clear()
            {
                ip = null;
                port = 0;
                natTraversalActive = false;
            }
        };

        /// <summary>
        /// Logical party role, held on the `Party` and set by the actions below. It is separate
        /// from whether Mirror's server or client is actually running.
        /// </summary>
        public enum State
        {
            NONE,
            ONLINE_HOST,
            ONLINE_CLIENT
        }

        // public access to manage active states
        public static void SetState(State state)
        {
            Instance._SetState(state);
        }

        private void _SetState(State state)
        {
            party.SetState(state);
        }

        public static bool IsStateNone()
        {
            return Instance._IsStateNone();
        }

        /// <summary>
        /// With no party at all, the state counts as NONE, so this returns true when `party` is
        /// null.
        /// </summary>
        private bool _IsStateNone()
        {
            return party == null || party.state == State.NONE;
        }

        public static bool IsStateHost()
        {
            return Instance._IsStateHost();
        }

        /// <summary>
        /// Returns false when `party` is null, so a missing party is never treated as host. The
        /// client check below follows the same rule.
        /// </summary>
        private bool _IsStateHost()
        {
            return party != null && party.state == State.ONLINE_HOST;
        }

        public static bool IsStateClient()
        {
            return Instance._IsStateClient();
        }

        private bool _IsStateClient()
        {
            return party != null && party.state == State.ONLINE_CLIENT;
        }

        /// <summary>
        /// True only when the server and the client are both active in this process, which is
        /// Mirror's host mode.
        /// </summary>
        public static bool IsHost()
        {
            return IsServer() && IsClient();
        }

        public static bool IsServer()
        {
            return NetworkServer.active;
        }

        public static bool IsClient()
        {
            return NetworkClient.active;
        }

        /// <summary>
        /// A pure remote client: the client is active and no server is running in this process.
        /// </summary>
        public static bool IsClientOnly()
        {
            return IsClient() && !IsServer();
        }

        /// <summary>
        /// Reads the field directly and never goes through `_GetLocalParty`. Returns null when
        /// `InstanceOnDisable` is null.
        /// </summary>
        public static Party GetLocalPartyWithoutInit()
        {
            if (InstanceOnDisable != null)
            {
                return InstanceOnDisable.party;
            }
            return null;
        }

        public static Party GetLocalParty()
        {
            return Instance._GetLocalParty();
        }

        /// <summary>
        /// Same null guard as `GetLocalPartyWithoutInit`, but this one goes through
        /// `_GetLocalParty`.
        /// </summary>
        public static Party GetLocalPartyOnDisable()
        {
            if (InstanceOnDisable != null)
            {
                return InstanceOnDisable._GetLocalParty();
            }
            return null;
        }

        private Party _GetLocalParty()
        {
            if (party == null)
            {
                _ResetParty();
            }

            return party;
        }

        public static void ResetParty()
        {
            Instance._ResetParty();
        }

        /// <summary>
        /// Clears an existing party in place and keeps the same object, so references held
        /// elsewhere stay valid.
        /// </summary>
        private void _ResetParty()
        {
            if (party != null)
            {
                party.Clear();
            }
        }

        private void _InitParty()
        {
            if (party != null)
            {
                party.Init();
            }
        }

        public static void CreateLocalParty(int controllerId)
        {
            Instance._CreateLocalParty(controllerId);
        }

        /// <summary>
        /// Reset must run before init so the party starts with no members before the first
        /// controller is added. If adding fails, input is reset with -1 instead of a controller id.
        /// `Party.UpdateAction` runs in both cases.
        /// </summary>
        private void _CreateLocalParty(int controllerId)
        {
            _ResetParty();
            _InitParty();

            if (_AddLocalPartyMember(controllerId))
            {
                InputModuleManager.ResetActivatePlayerInput(controllerId);
            }
            else
            {
                InputModuleManager.ResetActivatePlayerInput(-1);
            }

            Party.UpdateAction(party);
        }

        private bool _AddLocalPartyMember(int controllerId)
        {
            return party.AddLocalController(controllerId);
        }

        private bool _AddNetworkPartyMemberForController(int controllerId)
        {
            return party.AddNetworkPartyMemberForController(controllerId);
        }

        private bool _RemoveLocalPartyMember(int controllerId)
        {
            return party.RemoveLocalController(controllerId);
        }

        private bool _RemoveNetworkPartyMemberForController(int controllerId)
        {
            return party.RemoveNetworkPartyMemberForController(controllerId);
        }

        public static bool AddLocalPartyMemberFromController(int controllerId, bool keyboardUsed)
        {
            return Instance._AddLocalPartyMemberFromController(controllerId, keyboardUsed);
        }

        /// <summary>
        /// Adds a member only when the party still has room. If the controller id is already taken,
        /// `InputModuleManager.SplitInput` is asked for another id, using `keyboardUsed`, and that
        /// id is tried instead. Both branches try to attach the id to a network party member first;
        /// that path returns true without activating input or calling `UpdateAction`. Only when
        /// that fails is a local member added, which activates the player's input and notifies
        /// listeners. Returns false when there is no room, when the split id is also taken, or when
        /// both add paths fail.
        /// </summary>
        private bool _AddLocalPartyMemberFromController(int controllerId, bool keyboardUsed)
        {
            if (party.CanAddLocalController())
            {
                if (party.IsLocalControllerUsed(controllerId))
                {
                    // `controllerId` is replaced here, so every later check and add in this branch
                    // uses the id returned by the split.
                    controllerId = InputModuleManager.SplitInput(controllerId, keyboardUsed);
                    if (!party.IsLocalControllerUsed(controllerId))
                    {
                        if (_AddNetworkPartyMemberForController(controllerId))
                        {
                            return true;
                        }
                        else if (_AddLocalPartyMember(controllerId))
                        {
                            InputModuleManager.ActivatePlayerInput(controllerId);
                            Party.UpdateAction(party);
                            return true;
                        }
                    }
                }
                else if (_AddNetworkPartyMemberForController(controllerId))
                {
                    return true;
                }
                else if (_AddLocalPartyMember(controllerId))
                {
                    InputModuleManager.ActivatePlayerInput(controllerId);
                    Party.UpdateAction(party);
                    return true;
                }
            }
            return false;
        }

        public static bool RemoveLocalPartyMemberFromController(int controllerId)
        {
            return Instance._RemoveLocalPartyMemberFromController(controllerId);
        }

        /// <summary>
        /// The network member for the controller is removed first and the local member only when
        /// that fails. Both paths deactivate the controller's input and call `UpdateAction`, and at
        /// most one member is removed per call.
        /// </summary>
        private bool _RemoveLocalPartyMemberFromController(int controllerId)
        {
            if (_RemoveNetworkPartyMemberForController(controllerId))
            {
                InputModuleManager.DeactivatePartyPlayerInput(controllerId);
                Party.UpdateAction(party);
                return true;
            }
            else if (_RemoveLocalPartyMember(controllerId))
            {
                InputModuleManager.DeactivatePartyPlayerInput(controllerId);
                Party.UpdateAction(party);
                return true;
            }
            return false;
        }

        public enum PartyType
        {
            PUBLIC,
            FRIENDS_ONLY,
            INVITE_ONLY
        }

        public static PartyType GetPartyType()
        {
            return Instance._GetPartyType();
        }

        private PartyType _GetPartyType()
        {
            return partyType;
        }

        public static void SetPartyType(PartyType partyType)
        {
            Instance._SetPartyType(partyType);
        }

        private void _SetPartyType(PartyType partyType)
        {
            this.partyType = partyType;
        }

        /// <summary>
        /// Stored on the manager, not on the `Party`. `_ChangePartyState` reads it back, so it must
        /// be set by `CreatePartyAction` or `ModifyPartyAction` before that call.
        /// </summary>
        private PartyType partyType;

        /// <summary>
        /// Last step of the create queue. Because it runs after the network host and matchmaker
        /// steps, the state becomes ONLINE_HOST only once the queue reaches this action.
        /// </summary>
        public class CreatePartyAction : CustomAction
        {

            private PartyType partyType;

            public CreatePartyAction(PartyType partyType)
            {
                this.partyType = partyType;
            }

            public override string Info()
            {
                return "CreatePartyAction partyType: " + partyType;
            }

            public override void InitAction()
            {
                // State is set before the type. `Success` is then called at once, since this step
                // does no network work.
                SetState(State.ONLINE_HOST);

                SetPartyType(partyType);

                Success();
            }

            public override void CancelAction()
            {
            }

            public override void RegisterMessages()
            {
            }

            public override void UnregisterMessages()
            {
            }
        }

        /// <summary>
        /// First step of the create and join queues. It stops the workflow with `Error(0)` when the
        /// party has no local players. For example, a count of 0 fails and a count of 1 passes.
        /// </summary>
        public class ValidateLocalPartyAction : CustomAction
        {

            private int localPlayerCount;

            public ValidateLocalPartyAction(int localPlayerCount)
            {
                this.localPlayerCount = localPlayerCount;
            }

            public override string Info()
            {
                return "ValidateLocalPartyAction localPlayerCount: " + localPlayerCount;
            }

            public override void InitAction()
            {
                if (localPlayerCount > 0)
                {
                    Success();
                }
                else
                {
                    Error(0);
                }
            }

            public override void CancelAction()
            {
            }

            public override void RegisterMessages()
            {
            }

            public override void UnregisterMessages()
            {
            }
        }

        public class ValidateJoinCurrentPartyAction : CustomAction
        {

            private int playerCount;

            public ValidateJoinCurrentPartyAction(int playerCount)
            {
                this.playerCount = playerCount;
            }

            public override string Info()
            {
                return "ValidateJoinCurrentPartyAction playerCount: " + playerCount;
            }

            public override void InitAction()
            {
                // Only counts from 1 to 3 pass; 0 or 4 and above report `Error(0)`. For example, a
                // party of 3 passes and a party of 4 fails.
                if (playerCount > 0 && playerCount < 4)
                {
                    Success();
                }
                else
                {
                    Error(0);
                }
            }

            public override void CancelAction()
            {
            }

            public override void RegisterMessages()
            {
            }

            public override void UnregisterMessages()
            {
            }
        }

        public class LeavePartyAction : CustomAction
        {

            public LeavePartyAction()
            {
            }

            public override string Info()
            {
                return "LeavePartyAction";
            }

            /// <summary>
            /// Marks the party as NONE. In the leave queues it runs after the network and
            /// matchmaker teardown steps.
            /// </summary>
            public override void InitAction()
            {
                SetState(State.NONE);

                Success();
            }

            public override void CancelAction()
            {
            }

            public override void RegisterMessages()
            {
            }

            public override void UnregisterMessages()
            {
            }
        }

        /// <summary>
        /// Does the same as `CreatePartyAction`: it forces the state to ONLINE_HOST and stores the
        /// new type, whatever the state was before.
        /// </summary>
        public class ModifyPartyAction : CustomAction
        {

            private PartyType partyType;

            public ModifyPartyAction(PartyType partyType)
            {
                this.partyType = partyType;
            }

            public override string Info()
            {
                return "ModifyPartyAction partyType: " + partyType;
            }

            public override void InitAction()
            {
                SetState(State.ONLINE_HOST);

                SetPartyType(partyType);

                Success();
            }

            public override void CancelAction()
            {
            }

            public override void RegisterMessages()
            {
            }

            public override void UnregisterMessages()
            {
            }
        }

        /// <summary>
        /// Status ids spaced by 10, with explicit values so the numbers do not change if members
        /// are reordered.
        /// </summary>
        public enum PartyStatus
        {
            partyStatusCreatedID = 0,
            partyStatusPlayingLobbyID = 10,
            partyStatusPlayingLevelID = 20,
            partyStatusFinishedID = 30,
        }

        public enum PartyFilter
        {
            ALL = 0,
            LOBBY_ONLY = 1,
            PLAYING_ONLY = 2,
        }

        public class JoinPartyAction : CustomAction
        {

            public JoinPartyAction()
            {
            }

            public override string Info()
            {
                return "JoinPartyAction";
            }

            /// <summary>
            /// Placed after `InitNetworkClientAction` in the join queue, so the state becomes
            /// ONLINE_CLIENT only once that earlier step has been reached.
            /// </summary>
            public override void InitAction()
            {
                SetState(State.ONLINE_CLIENT);

                Success();
            }

            public override void CancelAction()
            {
            }

            public override void RegisterMessages()
            {
            }

            public override void UnregisterMessages()
            {
            }
        }

        /// <summary>
        /// Last step of the join queue. It stays pending until the server's target game state shows
        /// the client can proceed, or until the connection fails.
        /// </summary>
        public class TargetStateSynchronizationAction : CustomAction
        {

            /// <summary>
            /// Set only by `CancelAction`. It lets the disconnect and error handlers tell a user
            /// cancel apart from a real failure.
            /// </summary>
            private bool clientCanceled;

            public TargetStateSynchronizationAction()
            {

            }

            public override string Info()
            {
                return "TargetStateSynchronizationAction";
            }

            public override void InitAction()
            {
                // Does not call `Success` here; completion is decided in `Update`.
                clientCanceled = false;
            }

            /// <summary>
            /// Polls the server's target message on each update. A null message, or a menu,
            /// disconnect, restart, checkpoint or split-screen state, leaves the action pending.
            /// Loading, InGame and InEndLevelCutscene complete it. Any state not listed also leaves
            /// it pending.
            /// </summary>
            public override void Update(float time)
            {
                GameSynchronizationMessage targetMessage = BasicNetworkManager.GetServerTargetMessage();
                if (targetMessage != null)
                {
                    switch (targetMessage.state)
                    {
                        case GameSynchronizationMessage.GameState.MainMenu:
                        case GameSynchronizationMessage.GameState.Disconnected:
                        case GameSynchronizationMessage.GameState.Restart:
                        case GameSynchronizationMessage.GameState.BackToLastCheckpoint:
                        case GameSynchronizationMessage.GameState.StartMultiplayerSplitscreen:
                            {
                                break;
                            }
                        case GameSynchronizationMessage.GameState.Loading:
                        case GameSynchronizationMessage.GameState.InGame:
                        case GameSynchronizationMessage.GameState.InEndLevelCutscene:
                            {
                                Success();
                                break;
                            }
                            
                    }
                }
            }

            public override void CancelAction()
            {
                // The flag is set before the client is stopped, so a disconnect reported because
                // of this stop reaches the handlers below as -110.
                clientCanceled = true;

                MirrorNetworkManager.MassStopClient();
            }

            /// <summary>
            /// Disconnect and client-error messages are both routed to handlers that fail the
            /// action. The same pair of handlers is removed in `UnregisterMessages`.
            /// </summary>
            public override void RegisterMessages()
            {
                MirrorNetworkManager.RegisterHandler(EngineMessage.ClientDisconnectType, NetworkClientShutdown);
                MirrorNetworkManager.RegisterHandler(EngineMessage.ClientErrorType, ClientErrorInternal);
            }

            public override void UnregisterMessages()
            {
                MirrorNetworkManager.UnregisterHandler(EngineMessage.ClientDisconnectType, NetworkClientShutdown);
                MirrorNetworkManager.UnregisterHandler(EngineMessage.ClientErrorType, ClientErrorInternal);
            }

            private void NetworkClientShutdown(EngineMessage msg)
            {
                // Reports -110 when the client was cancelled through `CancelAction` and 0
                // otherwise. `ClientErrorInternal` below uses the same rule.
                Error(clientCanceled ? -110 : 0);
            }

            private void ClientErrorInternal(EngineMessage msg)
            {
                Error(clientCanceled ? -110 : 0);
            }
        }

        public class PartyAddMembersToAddOnServerAction : CustomAction
        {
            Party party;

            public PartyAddMembersToAddOnServerAction(Party party)
            {
                this.party = party;
            }

            public override string Info()
            {
                return "PartyAddMembersToAddOnServerAction";
            }

            /// <summary>
            /// The null-conditional call skips the member work when no party was passed, but
            /// `Success` is still called, so the queue goes on.
            /// </summary>
            public override void InitAction()
            {
                party?.AddMembersToAddOnServer();

                Success();
            }

            public override void CancelAction()
            {
            }

            public override void RegisterMessages()
            {
            }

            public override void UnregisterMessages()
            {
            }
        }

        public static bool CreateParty(PartyType _partyType, int crossplay, Action _successAction, Action<int> _errorAction)
        {
            return Instance._CreateParty(_partyType, crossplay, _successAction, _errorAction);
        }

        /// <summary>
        /// Builds the host workflow in a fixed order. It validates the local player count, then
        /// signs in each local member with a platform lookup, a login and a feature check. The
        /// matchmaker party is then created or joined, the network host is started, the local
        /// player prefab is set up, objects are spawned and NAT traversal is checked. Finally the
        /// lobby or level is published and the party state is set. The queue is started on id 0 and
        /// the result of `StartCustomActionsQueue` is returned.
        /// </summary>
        private bool _CreateParty(PartyType partyType, int crossplay, Action _successAction, Action<int> _errorAction)
        {
            int member;
            int i;
            int j;

            List<CustomAction> queue = new List<CustomAction>();

            Party localParty = GetLocalParty();

            int localPlayerCount = localParty.GetLocalPlayerCount();

            queue.Add(new ValidateLocalPartyAction(localPlayerCount));

            for (j = 0; j < localParty.members.Length; ++j)
            {
                if (localParty.members[j].IsControllerTypeLocal())
                {
                    queue.Add(new FindUserPlatformDataAction(localParty.members[j].controllerId, true));
                    queue.Add(new LoginUserAction(localParty.members[j].controllerId));
                    queue.Add(new CheckFeatureAvaliableAction(localParty.members[j].controllerId));
                }
            }

            // used to create/join the party.
            member = 0;
            // `member` counts local members in array order. The first local member creates the
            // matchmaker party and starts NAT traversal, and each later one joins with a null key.
            // For example, with local members at indices 1 and 3, index 1 creates the party and
            // index 3 joins it.
            for (j = 0; j < localParty.members.Length; ++j)
            {
                if (localParty.members[j].IsControllerTypeLocal())
                {
                    if (member == 0)
                    {
                        queue.Add(new MatchmakerCreatePartyAction(localParty.members[j].controllerId, partyType, crossplay));

                        queue.Add(new MatchmakerStartNatTraversal());

                        queue.Add(new MatchmakerGetNatTraversalData());
                    }
                    else
                    {
                        queue.Add(new MatchmakerJoinPartyAction(localParty.members[j].controllerId, null));
                    }

                    ++member;
                }
            }

            queue.Add(new InitNetworkHostAction());

            queue.Add(new InitLocalPlayerPrefabAction());

            queue.Add(new ServerSpawnGameObjectsAction());

            queue.Add(new MatchmakerCheckNatTraversalRequired());
            queue.Add(new MatchmakerRefreshServerConnectionAction());

            // Only the first local member publishes the party state, because of the `break`. It
            // publishes the lobby when the game is in the lobby or no story level is set, and the
            // named level otherwise.
            for (i = 0; i < localParty.members.Length; ++i)
            {
                if (localParty.members[i].IsControllerTypeLocal())
                {
                    if (FreeBladesNetworkManager.IsCurrentStateLobby())
                    {
                        queue.Add(new MatchmakerStartPartyLobbyAction(localParty.members[i].controllerId, partyType, crossplay));
                    }
                    else
                    {
                        string level = StoryData.GetStoryLevel();
                        if (string.IsNullOrEmpty(level))
                        {
                            queue.Add(new MatchmakerStartPartyLobbyAction(localParty.members[i].controllerId, partyType, crossplay));
                        }
                        else
                        {
                            queue.Add(new MatchmakerStartPartyLevelAction(localParty.members[i].controllerId, partyType, crossplay, level));
                        }
                    }
                    break;
                }
            }

            // Appended last so the state and type are changed only after all the network steps
            // before it.
            queue.Add(new CreatePartyAction(partyType));

            return MassNetworkManager.StartCustomActionsQueue(0, queue, _successAction, _errorAction);
        }

        public static void CancelCreateParty()
        {
            Instance._CancelCreateParty();
        }

        /// <summary>
        /// Cancels queue 0. Every Start-based workflow here uses that id, so any of the Cancel
        /// methods stops whichever of them is running.
        /// </summary>
        private void _CancelCreateParty()
        {
            MassNetworkManager.CancelActionQueue(0);
        }

        public static bool ChangePartyState()
        {
            return Instance._ChangePartyState();
        }

        /// <summary>
        /// Works only in the HOST state and returns false otherwise. It re-publishes lobby or level
        /// status through the first local member, using the stored party type and the configured
        /// crossplay value. The queue goes to id 1 through `AddCustomActionsQueue` with no
        /// callbacks, so it is kept apart from the queue-0 workflows.
        /// </summary>
        private bool _ChangePartyState()
        {
            if (IsStateHost())
            {
                List<CustomAction> queue = new List<CustomAction>();
                Party localParty = GetLocalParty();
                int localPlayerCount = localParty.GetLocalPlayerCount();

                PartyType partyType = GetPartyType();
                int crossplay = GameConfig.GetCrossplay();

                for (int j = 0; j < localParty.members.Length; ++j)
                {
                    if (localParty.members[j].IsControllerTypeLocal())
                    {
                        if (FreeBladesNetworkManager.IsCurrentStateLobby())
                        {
                            queue.Add(new MatchmakerStartPartyLobbyAction(localParty.members[j].controllerId, partyType, crossplay));
                        }
                        else
                        {
                            string level = StoryData.GetStoryLevel();
                            if (string.IsNullOrEmpty(level))
                            {
                                queue.Add(new MatchmakerStartPartyLobbyAction(localParty.members[j].controllerId, partyType, crossplay));
                            }
                            else
                            {
                                queue.Add(new MatchmakerStartPartyLevelAction(localParty.members[j].controllerId, partyType, crossplay, level));
                            }
                        }
                        break;
                    }
                }

                return MassNetworkManager.AddCustomActionsQueue(1, queue, null, null);
            }
            return false;
        }

        public static bool LeaveParty(PartyType partyType, int crossplay, Action _successAction, Action<int> _errorAction)
        {
            return Instance._LeaveParty(partyType, crossplay, _successAction, _errorAction);
        }

        /// <summary>
        /// Teardown depends on the current state. A host destroys the server and stops NAT
        /// traversal, then goes through its local members. A client destroys its client and has
        /// each local member leave the matchmaker party. In the NONE state only the final
        /// `LeavePartyAction` is queued.
        /// </summary>
        private bool _LeaveParty(PartyType partyType, int crossplay, Action _successAction, Action<int> _errorAction)
        {
            int i;
            int j;

            List<CustomAction> queue = new List<CustomAction>();

            Party localParty = GetLocalParty();

            int localPlayerCount = localParty.GetLocalPlayerCount();

            if (IsStateHost())
            {
                queue.Add(new DestroyNetworkServerAction());

                queue.Add(new MatchmakerStopNatTraversal());

                // Counts `localPlayerCount` down for each local member, so every member but the
                // last leaves and the last finishes the party. For example, with two local members
                // the count goes 2 to 1, so the first leaves, and 1 to 0, so the second finishes.
                for (i = 0; i < localParty.members.Length; ++i)
                {
                    if (localParty.members[i].IsControllerTypeLocal())
                    {
                        localPlayerCount--;

                        if (localPlayerCount > 0)
                        {
                            queue.Add(new MatchmakerLeavePartyAction(localParty.members[i].controllerId));
                        }
                        else
                        {
                            queue.Add(new MatchmakerFinishPartyAction(localParty.members[i].controllerId, partyType, crossplay));
                        }
                    }
                }
            }
            else if (IsStateClient())
            {
                queue.Add(new DestroyNetworkClientAction());

                for (j = 0; j < localParty.members.Length; ++j)
                {
                    if (localParty.members[j].IsControllerTypeLocal())
                    {
                        queue.Add(new MatchmakerLeavePartyAction(localParty.members[j].controllerId));
                    }
                }
            }

            queue.Add(new LeavePartyAction());

            return MassNetworkManager.StartCustomActionsQueue(0, queue, _successAction, _errorAction);
        }

        public static void CancelLeaveParty()
        {
            Instance._CancelLeaveParty();
        }

        private void _CancelLeaveParty()
        {
            MassNetworkManager.CancelActionQueue(0);
        }

        public static bool LeavePartyController(int controllerId, PartyType partyType, int crossplay, Action _successAction, Action<int> _errorAction)
        {
            return Instance._LeavePartyController(controllerId, partyType, crossplay, _successAction, _errorAction);
        }

        /// <summary>
        /// Removes one controller from the online party. If more than one local player remains,
        /// only that controller leaves the matchmaker party; the network stays up and the state is
        /// not changed. If it is the last local player, the network is torn down: a host also stops
        /// NAT traversal and finishes the party, while a client leaves it. The party is then marked
        /// NONE.
        /// </summary>
        private bool _LeavePartyController(int controllerId, PartyType partyType, int crossplay, Action _successAction, Action<int> _errorAction)
        {
            List<CustomAction> queue = new List<CustomAction>();

            Party localParty = GetLocalParty();

            int localPlayerCount = localParty.GetLocalPlayerCount();

            if (IsStateHost())
            {
                if (localPlayerCount > 1)
                {
                    queue.Add(new MatchmakerLeavePartyAction(controllerId));
                }
                else
                {
                    queue.Add(new DestroyNetworkServerAction());

                    queue.Add(new MatchmakerStopNatTraversal());

                    queue.Add(new MatchmakerFinishPartyAction(controllerId, partyType, crossplay));
                }
            }
            else if (IsStateClient())
            {
                if (localPlayerCount > 1)
                {
                    queue.Add(new MatchmakerLeavePartyAction(controllerId));
                }
                else
                {
                    queue.Add(new DestroyNetworkClientAction());

                    queue.Add(new MatchmakerLeavePartyAction(controllerId));
                }
            }

            // Uses the count taken before any removal. With 2 local players this is skipped, and
            // with 1 the party is left entirely.
            if (localPlayerCount <= 1)
            {
                queue.Add(new LeavePartyAction());
            }

            return MassNetworkManager.StartCustomActionsQueue(0, queue, _successAction, _errorAction);
        }

        public static void CancelLeavePartyController()
        {
            Instance._CancelLeavePartyController();
        }

        private void _CancelLeavePartyController()
        {
            MassNetworkManager.CancelActionQueue(0);
        }

        public static bool ModifyParty(PartyType _partyType, int crossplay, Action _successAction, Action<int> _errorAction)
        {
            return Instance._ModifyParty(_partyType, crossplay, _successAction, _errorAction);
        }

        /// <summary>
        /// The first local member in array order sends the type change to the matchmaker. If there
        /// is none, only `ModifyPartyAction` is queued and the type changes locally.
        /// </summary>
        private bool _ModifyParty(PartyType _partyType, int crossplay, Action _successAction, Action<int> _errorAction)
        {
            List<CustomAction> queue = new List<CustomAction>();

            int localPlayerId = -1;
            // any local player could modify the party
            for (int i = 0; i < party.members.Length; ++i)
            {
                if (party.members[i].IsControllerTypeLocal())
                {
                    localPlayerId = party.members[i].controllerId;
                    break;
                }
            }

            // controller found
            if (localPlayerId >= 0)
            {
                queue.Add(new MatchmakerUpdatePartyTypeAction(localPlayerId, _partyType, crossplay));
            }

            queue.Add(new ModifyPartyAction(_partyType));

            return MassNetworkManager.StartCustomActionsQueue(0, queue, _successAction, _errorAction);
        }

        public static void CancelModifyParty()
        {
            Instance._CancelModifyParty();
        }

        private void _CancelModifyParty()
        {
            MassNetworkManager.CancelActionQueue(0);
        }

        public static bool RefreshPartyState()
        {
            return Instance._RefreshPartyState();
        }

        private bool _RefreshPartyState()
        {
            List<CustomAction> queue = new List<CustomAction>();
            queue.Add(new MatchmakerRefreshPartyStateAction());
            return MassNetworkManager.AddCustomActionsQueue(1, queue, null, null);
        }

        public static bool FindParty(int countMax, PartyType _partyType, int crossplay, PartyFilter _partyFilter, Action _successAction, Action<int> _errorAction)
        {
            return Instance._FindParty(countMax, _partyType, crossplay, _partyFilter, _successAction, _errorAction);
        }

        /// <summary>
        /// Uses the first local member's id for the search, after signing in every local member. If
        /// no local member exists, no action is added and an empty queue is passed to
        /// `StartCustomActionsQueue`.
        /// </summary>
        private bool _FindParty(int countMax, PartyType partyType, int crossplay, PartyFilter partyFilter, Action _successAction, Action<int> _errorAction)
        {
            List<CustomAction> queue = new List<CustomAction>();

            int localPlayerId = -1;
            // any local player could join the party
            for (int i = 0; i < party.members.Length; ++i)
            {
                if (party.members[i].IsControllerTypeLocal())
                {
                    localPlayerId = party.members[i].controllerId;
                    break;
                }
            }

            // controller found
            if (localPlayerId >= 0)
            {
                for (int j = 0; j < party.members.Length; ++j)
                {
                    if (party.members[j].IsControllerTypeLocal())
                    {
                        queue.Add(new FindUserPlatformDataAction(party.members[j].controllerId, true));
                        queue.Add(new LoginUserAction(party.members[j].controllerId));
                        queue.Add(new CheckFeatureAvaliableAction(party.members[j].controllerId));
                    }
                }

                queue.Add(new MatchmakerFindPartyAction(countMax, localPlayerId, partyType, crossplay, partyFilter));
            }

            return MassNetworkManager.StartCustomActionsQueue(0, queue, _successAction, _errorAction);
        }

        public static void CancelFindParty()
        {
            Instance._CancelFindParty();
        }

        private void _CancelFindParty()
        {
            MassNetworkManager.CancelActionQueue(0);
        }

        public static bool JoinParty(string key_id, Action _successAction, Action<int> _errorAction)
        {
            return Instance._JoinParty(key_id, _successAction, _errorAction);
        }

        /// <summary>
        /// Builds the client join workflow. It validates the local player count, then lets the
        /// party add its members on the server. Each local member is then signed in with a platform
        /// lookup, a login and a feature check. After that comes the matchmaker join, the network
        /// client start and the state change to ONLINE_CLIENT. It waits last for the server's
        /// target game state.
        /// </summary>
        private bool _JoinParty(string key_id, Action _successAction, Action<int> _errorAction)
        {
            List<CustomAction> queue = new List<CustomAction>();

            Party localParty = GetLocalParty();

            int localPlayerCount = localParty.GetLocalPlayerCount();

            queue.Add(new ValidateLocalPartyAction(localPlayerCount));

            queue.Add(new PartyAddMembersToAddOnServerAction(localParty));

            for (int j = 0; j < localParty.members.Length; ++j)
            {
                if (localParty.members[j].IsControllerTypeLocal())
                {
                    queue.Add(new FindUserPlatformDataAction(localParty.members[j].controllerId, true));
                    queue.Add(new LoginUserAction(localParty.members[j].controllerId));
                    queue.Add(new CheckFeatureAvaliableAction(localParty.members[j].controllerId));
                }
            }

            // used to create/join the party
            bool member = false;
            // Only the first local member joins with `key_id`; each later local member passes
            // null. This mirrors the create/join split in `_CreateParty`.
            for (int j = 0; j < localParty.members.Length; ++j)
            {
                if (localParty.members[j].IsControllerTypeLocal())
                {
                    queue.Add(new MatchmakerJoinPartyAction(localParty.members[j].controllerId, member ? null : key_id));
                    member = true;
                }
            }

            queue.Add(new InitNetworkClientAction());

            queue.Add(new JoinPartyAction());

            queue.Add(new TargetStateSynchronizationAction());

            return MassNetworkManager.StartCustomActionsQueue(0, queue, _successAction, _errorAction);
        }

        public static void CancelJoinParty()
        {
            Instance._CancelJoinParty();
        }

        private void _CancelJoinParty()
        {
            MassNetworkManager.CancelActionQueue(0);
        }

        public static bool JoinCurrentPartyFromController(int controllerId, Action _successAction, Action<int> _errorAction)
        {
            return Instance._JoinCurrentPartyFromController(controllerId, _successAction, _errorAction);
        }

        private bool _JoinCurrentPartyFromController(int controllerId, Action _successAction, Action<int> _errorAction)
        {
            List<CustomAction> queue = new List<CustomAction>();

            // Counts every party member, not only local ones, so the limit covers the whole party.
            // This count is taken before the new controller is added.
            int playerCount = GetLocalParty().GetPlayerCount();
            // max 3 due to matchmaker limitations
            queue.Add(new ValidateJoinCurrentPartyAction(playerCount));

            queue.Add(new FindUserPlatformDataAction(controllerId, true));
            queue.Add(new LoginUserAction(controllerId));
            queue.Add(new CheckFeatureAvaliableAction(controllerId));

            // Joins with a null key, as the extra local members do in `_CreateParty` and
            // `_JoinParty`.
            queue.Add(new MatchmakerJoinPartyAction(controllerId, null));

            return MassNetworkManager.StartCustomActionsQueue(0, queue, _successAction, _errorAction);
        }

        public static void CancelJoinCurrentPartyFromController()
        {
            Instance._CancelJoinCurrentPartyFromController();
        }

        private void _CancelJoinCurrentPartyFromController()
        {
            MassNetworkManager.CancelActionQueue(0);
        }

        public static bool InviteFriendsToParty(Action _successAction, Action<int> _errorAction)
        {
            return Instance._InviteFriendsToParty(_successAction, _errorAction);
        }

        /// <summary>
        /// The invite is sent through the first local member found. If none exists, -1 is passed as
        /// the controller id.
        /// </summary>
        private bool _InviteFriendsToParty(Action _successAction, Action<int> _errorAction)
        {
            List<CustomAction> queue = new List<CustomAction>();

            int localPlayerId = -1;
            // any local player could invite to the party
            for (int i = 0; i < party.members.Length; ++i)
            {
                if (party.members[i].IsControllerTypeLocal())
                {
                    localPlayerId = party.members[i].controllerId;
                    break;
                }
            }

            queue.Add(new MatchmakerInviteFriendsToPartyAction(localPlayerId));

            return MassNetworkManager.StartCustomActionsQueue(0, queue, _successAction, _errorAction);
        }

        public static void CancelInviteFriendsToParty()
        {
            Instance._CancelInviteFriendsToParty();
        }

        private void _CancelInviteFriendsToParty()
        {
            MassNetworkManager.CancelActionQueue(0);
        }
    }
}
