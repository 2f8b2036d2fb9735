/*
 * Holds one active online manager in a static field and exposes static entry points, most of which
 * forward to protected overridable methods on it and do nothing when none is registered. Results
 * do not come back as return values. Implementations call SendMessage with a short message type,
 * which synchronously invokes the EngineMessageDelegate chain registered for that type on the
 * current instance. Handlers must therefore be registered after the instance is set, and they do
 * not carry over when it is replaced. Requests pair with Cancel calls, and a per-controller cache
 * keeps validated platform ids and names. Static state tracks disconnection and join-party
 * notification listeners.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

namespace SolvaVo.Networking.Internal
{
    /// <summary>
    /// Subclasses call SetInstance in Initialize and RemoveInstance in Shutdown. Instance stays
    /// null until some subclass has initialized.
    /// </summary>
    public abstract class OnlineNetworkManager : MonoBehaviour
    {
        /// <summary>
        /// The single registered manager. Every static entry point reads it, and each SetInstance
        /// replaces it rather than stacking.
        /// </summary>
        private static OnlineNetworkManager instance;

        protected string version;

        /// <summary>
        /// Per-instance map from message type to a multicast delegate. A value can become null
        /// after its last handler is unregistered, which is why SendMessage checks for null.
        /// </summary>
        private Dictionary<short, EngineMessageDelegate> handlers_ = new Dictionary<short, EngineMessageDelegate>();

        /// <summary>
        /// Static, so the flag survives instance changes. It is set through SetNetworkDisconnected
        /// and cleared before each create or join request.
        /// </summary>
        protected static bool isNetworkDisconnected;

        /// <summary>
        /// Plain integer constants rather than an enum, so ErrorEngineMessage also carries codes
        /// not listed here, such as the 10000 and -110 sent later in this class.
        /// </summary>
        public class ServerErrorCode
        {
            public const int ERROR_CODE_CONNECTION_FAILURE = -100;

            public const int ERROR_CODE_WRONG_GAME_NAME = 1000;
            public const int ERROR_CODE_WRONG_GAME_VERSION = 1010;
            public const int ERROR_CODE_SERVER_IS_FULL = 1020;

            public const int ERROR_CODE_NOT_IMPLEMENTED = -2000;
        }

        /// <summary>
        /// Cached per controller by SetUserPlatformData; an entry counts only while IsValid holds.
        /// </summary>
        public class UserPlatformData
        {
            public string id;
            public string name;

            public UserPlatformData(string id, string name)
            {
                this.id = id;
                this.name = name;
            }

            /// <summary>
            /// Both fields are public and can change after caching, so readers recheck validity
            /// instead of trusting that stored entries once passed.
            /// </summary>
            public bool IsValid()
            {
                return !string.IsNullOrEmpty(id) && !string.IsNullOrEmpty(name);
            }
        }

        public class FindPartyListCache
        {
            /// <summary>
            /// The arrays start empty, not null, so callers can iterate the cache before any search
            /// has filled it.
            /// </summary>
            public FriendsPartyListElement[] friendsPartyList = new FriendsPartyListElement[0];
            public PublicPartyListElement[] publicPartyList = new PublicPartyListElement[0];
            public InvitePartyListElement[] invitePartyList = new InvitePartyListElement[0];
        }

        private Dictionary<int, UserPlatformData> userPlatformData = new Dictionary<int, UserPlatformData>();
        protected FindPartyListCache findPartyListCache = new FindPartyListCache();

        public abstract void Initialize();
        public abstract void Shutdown();

        /// <summary>
        /// Inclusive upper bounds checked in order by GetPingConnectionType.
        /// </summary>
        public const int PingVeryGood = 60;
        public const int PingGood = 120;
        public const int PingBad = 240;
        public enum PingConnectionType
        {
            Invalid = -1,
            VeryGood = 0,
            Good,
            Bad,
            VeryBad
        }

        public const string ERROR_CODE_NOT_IMPLEMENTED_TEXT = "Feature not implemented";
        public const string ERROR_CODE_DATA_PARSING_ERROR_TEXT = "Error while data parsing";

        public enum PartyStatus
        {
            Created = 0,
            LobbyStarted = 1,
            LevelStarted = 2,
            Finished = 3
        }

        public abstract class PartyListElement
        {
            public string key_id;
            public string name;
            public MassPartyManager.PartyType party_type;
            public int size;
            public int size_max;
            public PartyStatus status;
            public string level_id;
            public int platform_type;
            public int crossplay;
            public string ip;
            public int port;
            public string version;
            public int ping;

            /// <summary>
            /// Prints only some fields; status, level_id, platform_type, crossplay, port, version
            /// and ping are left out.
            /// </summary>
            public override string ToString()
            {
                return string.Format(
          "key_id: {0}\nname: {1}\nsize: {2}\nsize_max: {3}\nparty_type: {4}\nip: {5}\n",
              key_id,
              name,
              size,
              size_max,
              party_type,
              ip
          );
            }
        }

        public class FriendsPartyListElement : PartyListElement { }
        public class PublicPartyListElement : PartyListElement { }
        public class InvitePartyListElement : PartyListElement { }

        /// <summary>
        /// Static multicast listener list, kept across instance changes.
        /// RegisterJoinPartyNotification adds to it and JoinPartyNotificationAction invokes it.
        /// </summary>
        protected static Action JoinPartyNotificationAction_;

        /// <summary>
        /// Must run before any RegisterHandler call, because handlers live on the instance. It also
        /// sets the version through the overridable SetVersion of the new instance.
        /// </summary>
        protected static void SetInstance(OnlineNetworkManager _instance)
        {
            instance = _instance;
            instance.SetVersion();
        }

        /// <summary>
        /// Compares by reference, so an older manager shutting down after a newer one registered
        /// cannot clear the newer one.
        /// </summary>
        protected static void RemoveInstance(OnlineNetworkManager _instance)
        {
            if (instance == _instance)
            {
                instance = null;
            }
        }

        public static OnlineNetworkManager Instance
        {
            get
            {
                return instance;
            }
        }

        /// <summary>
        /// Returns whether a change happened, letting callers collect dirty flags. String
        /// comparison is by value, so null to null counts as no change while null to "" counts as a
        /// change.
        /// </summary>
        public static bool UpdateStringValue(ref string currentValue, string targetValue)
        {
            if (currentValue != targetValue)
            {
                currentValue = targetValue;
                return true;
            }
            return false;
        }

        public static bool UpdateIntValue(ref int currentValue, int targetValue)
        {
            if (currentValue != targetValue)
            {
                currentValue = targetValue;
                return true;
            }
            return false;
        }

        public static string Version()
        {
            if (instance != null)
            {
                return instance._Version();
            }

            return "";
        }

        /// <summary>
        /// Null until SetVersion runs, but Version() reaches this only through a registered
        /// instance, which SetInstance has already versioned.
        /// </summary>
        protected virtual string _Version()
        {
            return version;
        }

        protected virtual void SetVersion()
        {
            version = Application.version;
        }

        public static void SetNetworkDisconnected(bool disconnected)
        {
            isNetworkDisconnected = disconnected;
        }

        public static bool IsNetworkDisconnected()
        {
            return isNetworkDisconnected;
        }

        /// <summary>
        /// Example: 0 and 60 give VeryGood, 61 and 120 give Good, 240 gives Bad, 241 gives VeryBad,
        /// and any negative value gives Invalid.
        /// </summary>
        public static PingConnectionType GetPingConnectionType(int ping)
        {
            if (ping < 0)
            {
                return PingConnectionType.Invalid;
            }
            else if (ping <= PingVeryGood)
            {
                return PingConnectionType.VeryGood;
            }
            else if (ping <= PingGood)
            {
                return PingConnectionType.Good;
            }
            else if (ping <= PingBad)
            {
                return PingConnectionType.Bad;
            }
            else
            {
                return PingConnectionType.VeryBad;
            }
        }

        public abstract bool _IsJoinPartyInviteNotification();
        public abstract void _JoinPartyFromNotification();

        /// <summary>
        /// Short-circuits to false when no manager is registered, without calling the
        /// implementation.
        /// </summary>
        public static bool IsJoinPartyInviteNotification()
        {
            return instance != null && instance._IsJoinPartyInviteNotification();
        }

        public static void JoinPartyFromNotification()
        {
            if (instance != null)
            {
                instance._JoinPartyFromNotification();
            }
        }

        protected static void JoinPartyNotificationAction()
        {
            if (JoinPartyNotificationAction_ != null)
            {
                JoinPartyNotificationAction_();
            }
        }

        /// <summary>
        /// Removing first keeps each delegate subscribed once, so registering the same method twice
        /// still fires it a single time. Removing a delegate that is not present changes nothing.
        /// </summary>
        public static void RegisterJoinPartyNotification(Action _event)
        {
            JoinPartyNotificationAction_ -= _event;
            JoinPartyNotificationAction_ += _event;
        }

        /// <summary>
        /// Does nothing when there is no instance, so a handler registered before Initialize is
        /// lost and must be registered again.
        /// </summary>
        public static void RegisterHandler(short msgType, EngineMessageDelegate handler)
        {
            if (instance != null)
            {
                instance._RegisterHandler(msgType, handler);
            }
        }

        /// <summary>
        /// Uses the same remove-then-add pattern, so a handler fires once per message even if
        /// registered repeatedly. Delegates are immutable, so the combined result has to be written
        /// back into the dictionary.
        /// </summary>
        private void _RegisterHandler(short msgType, EngineMessageDelegate handler)
        {
            EngineMessageDelegate existingHandler;
            if (handlers_.TryGetValue(msgType, out existingHandler))
            {
                existingHandler -= handler;
                existingHandler += handler;
                handlers_[msgType] = existingHandler;
            }
            else
            {
                handlers_[msgType] = handler;
            }
        }

        public static void UnregisterHandler(short msgType, EngineMessageDelegate handler)
        {
            if (instance != null)
            {
                instance._UnregisterHandler(msgType, handler);
            }
        }

        /// <summary>
        /// Removing the last handler stores null under the key instead of deleting the key;
        /// SendMessage tolerates that.
        /// </summary>
        private void _UnregisterHandler(short msgType, EngineMessageDelegate handler)
        {
            EngineMessageDelegate existingHandler;
            if (handlers_.TryGetValue(msgType, out existingHandler))
            {
                existingHandler -= handler;
                handlers_[msgType] = existingHandler;
            }
        }

        // Abstract functions
        protected abstract void _MatchmakerCreateParty(int controllerId, MassPartyManager.PartyType partyType, int crossplay);
        /// <summary>
        /// Each request has a Cancel partner with the same arguments, except that FindParty's
        /// cancel drops countMax. Implementations report outcomes only through SendMessage.
        /// </summary>
        protected abstract void _CancelMatchmakerCreateParty(int controllerId, MassPartyManager.PartyType partyType, int crossplay);

        protected abstract void _MatchmakerFindParty(int countMax, int controllerId, MassPartyManager.PartyType partyType, int crossplay, MassPartyManager.PartyFilter partyFilter);
        protected abstract void _CancelMatchmakerFindParty(int controllerId, MassPartyManager.PartyType partyType, int crossplay, MassPartyManager.PartyFilter partyFilter);

        protected abstract void _MatchmakerStartPartyLobby(int controllerId, MassPartyManager.PartyType partyType, int crossplay);
        protected abstract void _CancelMatchmakerStartPartyLobby(int controllerId, MassPartyManager.PartyType partyType, int crossplay);

        protected abstract void _MatchmakerStartPartyLevel(int controllerId, MassPartyManager.PartyType partyType, int crossplay, string levelID);
        protected abstract void _CancelMatchmakerStartPartyLevel(int controllerId, MassPartyManager.PartyType partyType, int crossplay, string levelID);

        protected abstract void _MatchmakerUpdatePartyType(int controllerId, MassPartyManager.PartyType partyType, int crossplay);
        protected abstract void _CancelMatchmakerUpdatePartyType(int controllerId, MassPartyManager.PartyType partyType, int crossplay);

        protected abstract void _MatchmakerRefreshPartyState();
        protected abstract void _CancelMatchmakerRefreshPartyState();

        protected abstract void _MatchmakerFinishParty(int controllerId, MassPartyManager.PartyType partyType, int crossplay);
        protected abstract void _CancelMatchmakerFinishParty(int controllerId, MassPartyManager.PartyType partyType, int crossplay);

        protected abstract void _MatchmakerJoinParty(int controllerId, string key_id);
        protected abstract void _CancelMatchmakerJoinParty(int controllerId, string key_id);

        protected abstract void _MatchmakerLeaveParty(int controllerId);
        protected abstract void _CancelMatchmakerLeaveParty(int controllerId);

        protected abstract void _MatchmakerInviteFriendsToParty(int controllerId);
        protected abstract void _CancelMatchmakerInviteFriendsToParty(int controllerId);

        protected abstract void _MatchmakerRefreshServerConnection();
        protected abstract void _CancelMatchmakerRefreshServerConnection();

        protected abstract void _MatchmakerStartNatTraversal();
        protected abstract void _CancelMatchmakerStartNatTraversal();

        protected abstract void _MatchmakerStopNatTraversal();
        protected abstract void _CancelMatchmakerStopNatTraversal();

        protected abstract void _MatchmakerGetNatTraversalData();
        protected abstract void _CancelMatchmakerGetNatTraversalData();

        protected abstract void _MatchmakerCheckNatTraversalRequired();
        protected abstract void _CancelMatchmakerCheckNatTraversalRequired();

        /// <summary>
        /// Dispatch is synchronous on the caller's thread. With no entry or a null chain, the
        /// message is dropped without any error. Handlers run in registration order, and an
        /// exception in one stops the rest.
        /// </summary>
        protected void SendMessage(short msgType, EngineMessage netMsg)
        {
            EngineMessageDelegate handler;
            if (handlers_.TryGetValue(msgType, out handler))
            {
                if (handler != null)
                {
                    handler(netMsg);
                }
            }
        }

        public static void OnNetworkClientShutdown()
        {
            if (instance != null)
            {
                instance._OnNetworkClientShutdown();
            }
        }

        /// <summary>
        /// Empty hook; OnNetworkClientShutdown reaches it only when a manager is registered.
        /// </summary>
        protected virtual void _OnNetworkClientShutdown()
        {
            
        }

        /// <summary>
        /// An invalid pair is rejected without touching the existing entry, so an earlier good
        /// value for that controller survives a bad update.
        /// </summary>
        protected bool SetUserPlatformData(int controllerId, string id, string name)
        {
            UserPlatformData dataForCache = new UserPlatformData(id, name);
            if (dataForCache.IsValid())
            {
                userPlatformData[controllerId] = dataForCache;
                return true;
            }
            return false;
        }

        /// <summary>
        /// Returns null both when the controller was never cached and when its entry has since
        /// become invalid.
        /// </summary>
        protected UserPlatformData GetUserPlatformData(int controllerId)
        {
            UserPlatformData data;
            if (userPlatformData.TryGetValue(controllerId, out data))
            {
                if (data.IsValid())
                {
                    return data;
                }
                else
                {
                    return null;
                }
            }
            return null;
        }

        public static void FindUserPlatformData(int controllerId, bool refresh)
        {
            if (instance != null)
            {
                instance._FindUserPlatformData(controllerId, refresh);
            }
        }

        /// <summary>
        /// A valid cached entry with refresh false answers success on type 17 at once. Otherwise
        /// the local user for the controller's pad is queried, and the reply is 17 on success or an
        /// error on 16.
        /// </summary>
        protected virtual void _FindUserPlatformData(int controllerId, bool refresh)
        {
            if (GetUserPlatformData(controllerId) != null && refresh == false)
            {
                SendMessage(17, new EmptyEngineMessage());
                return;
            }

            string id;
            string name;

            // A result of -1 is replaced by pad 0 before the lookup.
            int inputControllerId = InputModuleManager.GetActivePadId(controllerId);
            if (inputControllerId == -1)
            {
                inputControllerId = 0;
            }

            if (MassPack.GetLocalUserData(inputControllerId, out id, out name))
            {
                SetUserPlatformData(controllerId, id, name);
                SendMessage(17, new EmptyEngineMessage());
            }
            else
            {
                SendMessage(16, new ErrorEngineMessage(10000));
            }
        }

        /// <summary>
        /// Lets other code push an id and name directly. The default implementation ignores
        /// inputControllerId.
        /// </summary>
        public static void RefreshUserPlatformData(int controllerId, int inputControllerId, string platformId, string platformName)
        {
            if (instance != null)
            {
                instance._RefreshUserPlatformData(controllerId, inputControllerId, platformId, platformName);
            }
        }

        protected virtual void _RefreshUserPlatformData(int controllerId, int inputControllerId, string platformId, string platformName)
        {
            SetUserPlatformData(controllerId, platformId, platformName);
        }

        public static void LoginUser(int controllerId)
        {
            if (instance != null)
            {
                instance._LoginUser(controllerId);
            }
        }

        /// <summary>
        /// The reply comes from MassPack callbacks, so it may arrive after this call returns. The
        /// id and name given to the success callback are not cached here.
        /// </summary>
        protected virtual void _LoginUser(int controllerId)
        {
            MassPack.GameCenterInitialize(
            (_id, _name) =>
            {
                SendMessage(19, new EmptyEngineMessage());
            },
            (_error) =>
            {
                SendMessage(18, new ErrorEngineMessage(1000));
            });
        }

        public static void CancelLoginUser(int controllerId)
        {
            if (instance != null)
            {
                instance._CancelLoginUser(controllerId);
            }
        }

        /// <summary>
        /// Reports cancellation with the same type and code as a failed login, so handlers on type
        /// 18 cannot tell the two apart.
        /// </summary>
        protected virtual void _CancelLoginUser(int controllerId)
        {
            SendMessage(18, new ErrorEngineMessage(1000));
        }

        public static void EnterMultiplayerArea()
        {
            if (instance != null)
            {
                instance._EnterMultiplayerArea();
            }
        }

        /// <summary>
        /// Empty hooks that implementations may override; the static wrappers skip them when no
        /// manager is registered.
        /// </summary>
        public virtual void _EnterMultiplayerArea()
        {
        }

        public static void ExitMultiplayerArea()
        {
            if (instance != null)
            {
                instance._ExitMultiplayerArea();
            }
        }

        public virtual void _ExitMultiplayerArea()
        {
        }

        public static void CheckFeatureAvaliable(int controllerId)
        {
            if (instance != null)
            {
                instance._CheckFeatureAvaliable(controllerId);
            }
        }

        /// <summary>
        /// By default reports availability at once on type 51; overrides can reply later.
        /// </summary>
        protected virtual void _CheckFeatureAvaliable(int controllerId)
        {
            SendMessage(51, new EmptyEngineMessage());
        }

        public static void CancelCheckFeatureAvaliable(int controllerId)
        {
            if (instance != null)
            {
                instance._CancelCheckFeatureAvaliable(controllerId);
            }
        }

        /// <summary>
        /// Cancelling answers with an error on type 50 carrying -110.
        /// </summary>
        protected virtual void _CancelCheckFeatureAvaliable(int controllerId)
        {
            SendMessage(50, new ErrorEngineMessage(-110));
        }

        public static void MatchmakerCreateParty(int controllerId, MassPartyManager.PartyType partyType, int crossplay)
        {
            // The reset happens before the instance check, so the flag clears even when no manager
            // handles the request.
            SetNetworkDisconnected(false);

            if (instance != null)
            {
                instance._MatchmakerCreateParty(controllerId, partyType, crossplay);
            }
        }

        public static void CancelMatchmakerCreateParty(int controllerId, MassPartyManager.PartyType partyType, int crossplay)
        {
            if (instance != null)
            {
                instance._CancelMatchmakerCreateParty(controllerId, partyType, crossplay);
            }
        }

        /// <summary>
        /// Reads Instance directly, so a manager must be registered before calling. The returned
        /// object is the live cache, not a copy.
        /// </summary>
        public static FindPartyListCache GetFindPartyListCache()
        {
            return Instance.findPartyListCache;
        }

        public static void MatchmakerFindParty(int countMax, int controllerId, MassPartyManager.PartyType partyType, int crossplay, MassPartyManager.PartyFilter partyFilter)
        {
            if (instance != null)
            {
                instance._MatchmakerFindParty(countMax, controllerId, partyType, crossplay, partyFilter);
            }
        }

        public static void CancelMatchmakerFindParty(int controllerId, MassPartyManager.PartyType partyType, int crossplay, MassPartyManager.PartyFilter partyFilter)
        {
            if (instance != null)
            {
                instance._CancelMatchmakerFindParty(controllerId, partyType, crossplay, partyFilter);
            }
        }

        public static void MatchmakerStartPartyLobby(int controllerId, MassPartyManager.PartyType partyType, int crossplay)
        {
            if (instance != null)
            {
                instance._MatchmakerStartPartyLobby(controllerId, partyType, crossplay);
            }
        }

        public static void CancelMatchmakerStartPartyLobby(int controllerId, MassPartyManager.PartyType partyType, int crossplay)
        {
            if (instance != null)
            {
                instance._CancelMatchmakerStartPartyLobby(controllerId, partyType, crossplay);
            }
        }

        public static void MatchmakerStartPartyLevel(int controllerId, MassPartyManager.PartyType partyType, int crossplay, string levelID)
        {
            if (instance != null)
            {
                instance._MatchmakerStartPartyLevel(controllerId, partyType, crossplay, levelID);
            }
        }

        public static void CancelMatchmakerStartPartyLevel(int controllerId, MassPartyManager.PartyType partyType, int crossplay, string levelID)
        {
            if (instance != null)
            {
                instance._CancelMatchmakerStartPartyLevel(controllerId, partyType, crossplay, levelID);
            }
        }

        public static void MatchmakerUpdatePartyType(int controllerId, MassPartyManager.PartyType partyType, int crossplay)
        {
            if (instance != null)
            {
                instance._MatchmakerUpdatePartyType(controllerId, partyType, crossplay);
            }
        }

        public static void CancelMatchmakerUpdatePartyType(int controllerId, MassPartyManager.PartyType partyType, int crossplay)
        {
            if (instance != null)
            {
                instance._CancelMatchmakerUpdatePartyType(controllerId, partyType, crossplay);
            }
        }

        public static void MatchmakerRefreshPartyState()
        {
            if (instance != null)
            {
                instance._MatchmakerRefreshPartyState();
            }
        }

        public static void CancelMatchmakerRefreshPartyState()
        {
            if (instance != null)
            {
                instance._CancelMatchmakerRefreshPartyState();
            }
        }

        public static void MatchmakerFinishParty(int controllerId, MassPartyManager.PartyType partyType, int crossplay)
        {
            if (instance != null)
            {
                instance._MatchmakerFinishParty(controllerId, partyType, crossplay);
            }
        }

        public static void CancelMatchmakerFinishParty(int controllerId, MassPartyManager.PartyType partyType, int crossplay)
        {
            if (instance != null)
            {
                instance._CancelMatchmakerFinishParty(controllerId, partyType, crossplay);
            }
        }

        public static void MatchmakerJoinParty(int controllerId, string key_id)
        {
            // Cleared here as in MatchmakerCreateParty, the only other request that resets the
            // flag.
            SetNetworkDisconnected(false);

            if (instance != null)
            {
                instance._MatchmakerJoinParty(controllerId, key_id);
            }
        }

        public static void CancelMatchmakerJoinParty(int controllerId, string key_id)
        {
            if (instance != null)
            {
                instance._CancelMatchmakerJoinParty(controllerId, key_id);
            }
        }

        public static void MatchmakerLeaveParty(int controllerId)
        {
            if (instance != null)
            {
                instance._MatchmakerLeaveParty(controllerId);
            }
        }

        public static void CancelMatchmakerLeaveParty(int controllerId)
        {
            if (instance != null)
            {
                instance._CancelMatchmakerLeaveParty(controllerId);
            }
        }

        public static void MatchmakerInviteFriendsToParty(int controllerId)
        {
            if (instance != null)
            {
                instance._MatchmakerInviteFriendsToParty(controllerId);
            }
        }

        public static void CancelMatchmakerInviteFriendsToParty(int controllerId)
        {
            if (instance != null)
            {
                instance._CancelMatchmakerInviteFriendsToParty(controllerId);
            }
        }

        public static void MatchmakerRefreshServerConnection()
        {
            if (instance != null)
            {
                instance._MatchmakerRefreshServerConnection();
            }
        }

        public static void CancelMatchmakerRefreshServerConnection()
        {
            if (instance != null)
            {
                instance._CancelMatchmakerRefreshServerConnection();
            }
        }

        public static void MatchmakerStartNatTraversal()
        {
            if (instance != null)
            {
                instance._MatchmakerStartNatTraversal();
            }
        }

        public static void CancelMatchmakerStartNatTraversal()
        {
            if (instance != null)
            {
                instance._CancelMatchmakerStartNatTraversal();
            }
        }

        public static void MatchmakerStopNatTraversal()
        {
            if (instance != null)
            {
                instance._MatchmakerStopNatTraversal();
            }
        }

        public static void CancelMatchmakerStopNatTraversal()
        {
            if (instance != null)
            {
                instance._CancelMatchmakerStopNatTraversal();
            }
        }

        public static void MatchmakerGetNatTraversalData()
        {
            if (instance != null)
            {
                instance._MatchmakerGetNatTraversalData();
            }
        }

        public static void CancelMatchmakerGetNatTraversalData()
        {
            if (instance != null)
            {
                instance._CancelMatchmakerGetNatTraversalData();
            }
        }

        public static void MatchmakerCheckNatTraversalRequired()
        {
            if (instance != null)
            {
                instance._MatchmakerCheckNatTraversalRequired();
            }
        }

        public static void CancelMatchmakerCheckNatTraversalRequired()
        {
            if (instance != null)
            {
                instance._CancelMatchmakerCheckNatTraversalRequired();
            }
        }
        
        protected abstract string _GetCurrentPartyIp();

        /// <summary>
        /// Like the port accessors below, this needs a registered manager, because Instance is
        /// dereferenced directly.
        /// </summary>
        public static string GetCurrentPartyIp()
        {
            return Instance._GetCurrentPartyIp();
        }

        protected abstract int _GetCurrentPartyPort();

        public static int GetCurrentPartyPort()
        {
            return Instance._GetCurrentPartyPort();
        }

        public static int GetCurrentPartyVPort()
        {
            return Instance._GetCurrentPartyVPort();
        }

        /// <summary>
        /// Not abstract, so implementations that do not override it report 0.
        /// </summary>
        protected virtual int _GetCurrentPartyVPort()
        {
            return 0;
        }
    }
}
