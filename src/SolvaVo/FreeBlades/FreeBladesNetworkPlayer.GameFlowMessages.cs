/*
 * Routes game-flow events and per-player stats through one pattern: each public static method asks
 * GetSynchronizationAction what to do with the given SynchronizationType, then sends a message
 * through the static instance (OnlineSend), runs the local game call directly (Offline), or does
 * nothing (OnlineNone). Each message id has a private static handler ending in Deserialize that
 * reads the payload in the order the sender wrote it and runs the matching local call on the
 * receiving peer. Payloads are built in the writer returned by CachedSerializeWriter, which is
 * reset to zero length first. The small serialize helpers produce empty, one-int, two-int or
 * NetworkChild payloads. Per-player messages use four separate message ids for players 0 to 3, so
 * the player index travels as the message id rather than in the payload.
 */
using SolvaVo.Networking;
using Mirror;
using System;
using UnityEngine;

namespace SolvaVo.FreeBlades
{
    public partial class FreeBladesNetworkPlayer : MassDontDestroyOnLoadNetworkBehaviour
    {
        /// <summary>
        /// Handles a remote request to show a menu. The payload is a sender connection id, then a
        /// GameObjectArray resolved through NetworkChild, then one byte that indexes its
        /// gameObjects.
        /// </summary>
        private static void MainMenuCanvasShowMenuDeserialize(NetworkReader onDeserializeReader)
        {
            // The id is the first value in the payload, so it has to be read before anything else
            // or every later field would be misaligned.
            uint connectionId = onDeserializeReader.ReadUInt32();
            // A message stamped with this peer's own connection id is not acted on here.
            if (connectionId == GetConnectionId())
            {
                return;
            }

            // A null result means the referenced object did not resolve on this peer; the index
            // byte is then left unread and nothing is shown.
            GameObjectArray menuCanvasChildObjectArray = NetworkChild.NetworkReadComponent<GameObjectArray>(onDeserializeReader);
            if (menuCanvasChildObjectArray != null)
            {
                // ReadByte limits the index to 0..255, so it can never be negative and only the
                // upper bound needs checking.
                int menuArrayIndex = onDeserializeReader.ReadByte();
                // Guards against a missing array or an index past its end. For example, with three
                // entries index 2 is the last usable slot and index 3 returns here.
                if (menuCanvasChildObjectArray.gameObjects == null || menuArrayIndex >= menuCanvasChildObjectArray.gameObjects.Length)
                {
                    return;
                }
                // A slot that exists but holds null is skipped without error.
                if (menuCanvasChildObjectArray.gameObjects[menuArrayIndex] != null)
                {
                    MainMenuCanvas.ShowMenu(menuCanvasChildObjectArray.gameObjects[menuArrayIndex], null, false, null);
                }
            }
        }

        /// <summary>
        /// Uses an ExternalUseObject for a trigger cutscene, chosen by the synchronization action,
        /// and returns whether the use went ahead. Online, it returns true as soon as useObject and
        /// externalActionUser are both non-null, even when instance is null and no message goes
        /// out. The use itself then happens where the message is received. Offline, and for any
        /// action not listed, it calls Use directly and returns that call's result.
        /// </summary>
        public static bool PressTriggerCutsceneUseSynchronize(SynchronizationType synchronization, BaseEnterTriggerCutscene owner, ExternalUseObject useObject, ExternalActionUser externalActionUser)
        {
            switch (GetSynchronizationAction(synchronization))
            {
                case SynchronizationAction.OnlineSend:
                    if (useObject != null && externalActionUser != null)
                    {
                        GameObject networkChild = useObject.gameObject;
                        // The user's external GameObject is what gets identified on the wire. The
                        // receiver turns it back into a user through
                        // NetworkReadExternalActionUser.
                        GameObject playerShowInput = externalActionUser.GetExternalGameObject();
                        if (instance != null)
                        {
                            // The three NetworkChild components are written as owner, use object,
                            // user. owner is dereferenced here, so it has to be non-null on this
                            // path even though only useObject and externalActionUser are checked
                            // above.
                            instance._ArraySendData(MessageId.PressTriggerCutsceneUseSynchronizeId, PressTriggerCutsceneUseSynchronizeSerialize(owner.GetComponent<NetworkChild>(), networkChild.GetComponent<NetworkChild>(), playerShowInput.GetComponent<NetworkChild>()));
                        }
                        return true;
                    }
                    return false;
                // OnlineNone reports false: there is no local use and no message.
                case SynchronizationAction.OnlineNone:
                    return false;
                // The default label shares the Offline branch, so an unrecognised action falls
                // back to a direct local use.
                default:
                case SynchronizationAction.Offline:
                    return useObject.Use(externalActionUser);
            }
        }

        /// <summary>
        /// Builds the payload for the cutscene-use message. The write order owner, use object, user
        /// is the read order in PressTriggerCutsceneUseSynchronizeDeserialize and must stay in step
        /// with it.
        /// </summary>
        public static ArraySegment<byte> PressTriggerCutsceneUseSynchronizeSerialize(NetworkChild ownerNetworkChild, NetworkChild useObjectNetworkChild, NetworkChild externalActionUserNetworkChild)
        {
            NetworkWriter writer = CachedSerializeWriter();
            // Clearing the length first keeps bytes left in the cached writer by an earlier
            // message out of this one.
            writer.SetLength(0);
            NetworkChild.NetworkWrite(writer, ownerNetworkChild);
            NetworkChild.NetworkWrite(writer, useObjectNetworkChild);
            NetworkChild.NetworkWrite(writer, externalActionUserNetworkChild);
            // Mirror's ToArraySegment views the writer's own buffer. If CachedSerializeWriter
            // hands back the same writer each time, the segment must be sent before the next
            // serialize call overwrites it.
            return writer.ToArraySegment();
        }

        /// <summary>
        /// Reads the three values written by PressTriggerCutsceneUseSynchronizeSerialize, in order.
        /// The first, the owner, comes back as a GameObject held in the local named useObject; the
        /// second is the ExternalUseObject component; the third is the acting user. The use runs
        /// only when all three resolve and that first object is active in the hierarchy, so a
        /// message for an inactive or unresolved owner is dropped.
        /// </summary>
        private static void PressTriggerCutsceneUseSynchronizeDeserialize(NetworkReader onDeserializeReader)
        {
            GameObject useObject = NetworkChild.NetworkReadGameObject(onDeserializeReader);
            ExternalUseObject useObjectComponent = NetworkChild.NetworkReadComponent<ExternalUseObject>(onDeserializeReader);
            ExternalActionUser externalActionUser = NetworkChild.NetworkReadExternalActionUser(onDeserializeReader);

            if ((useObject != null) && useObject.activeInHierarchy && (useObjectComponent != null) && (externalActionUser != null))
            {
                // The result of Use is discarded, since the receiver has no caller to report it
                // to.
                useObjectComponent.Use(externalActionUser);
            }
        }

        /// <summary>
        /// Online, sends the local connection id and the owner's NetworkChild so that other peers
        /// act on the same object. Offline and OnlineNone do nothing, and with no default label any
        /// other action also does nothing.
        /// </summary>
        public static void SynchronizeEnablePlayerComboStateHit(SynchronizationType synchronization, GameObject owner)
        {
            switch (GetSynchronizationAction(synchronization))
            {
                case SynchronizationAction.OnlineSend:
                    if ((owner != null) && (instance != null))
                    {
                        // The connection id goes first so the receiving handler can recognise and
                        // skip a message stamped with its own id.
                        instance._ArraySendData(MessageId.SynchronizeEnablePlayerComboStateHitId, NetworkSerializerNetworkChildSerialize(GetConnectionId(), owner.GetComponent<NetworkChild>()));
                    }
                    break;
                case SynchronizationAction.Offline:
                case SynchronizationAction.OnlineNone:
                    break;
            }
        }

        /// <summary>
        /// Reverses the send path: it reads the connection id, ignores the message if the id
        /// matches this peer's, and then resolves the owner as an IWeaponHitboxOwner.
        /// </summary>
        private static void SynchronizeEnablePlayerComboStateHitDeserialize(NetworkReader onDeserializeReader)
        {
            // Read before the owner because the sender wrote it first.
            uint connectionId = onDeserializeReader.ReadUInt32();
            if (connectionId == GetConnectionId())
            {
                return;
            }

            IWeaponHitboxOwner iweaponHitboxOwner = NetworkChild.NetworkReadIWeaponHitboxOwner(onDeserializeReader);
            // An owner that resolves to null is ignored.
            if (iweaponHitboxOwner != null)
            {
                iweaponHitboxOwner.SynchronizeEnablePlayerComboStateHit();
            }
        }

        /// <summary>
        /// Shares its shape with the void game-flow toggles below. OnlineSend sends a payload-free
        /// message; Offline and any unlisted action apply GameConfig directly; OnlineNone does
        /// nothing. The sending path does not call GameConfig itself, only the receiving handler
        /// does.
        /// </summary>
        public static void EnableGlobalGameInput(SynchronizationType synchronization)
        {
            switch (GetSynchronizationAction(synchronization))
            {
                case SynchronizationAction.OnlineSend:
                    if (instance != null)
                    {
                        // _VoidSynchronized sends an empty payload because the message id alone
                        // says what to do.
                        instance._VoidSynchronized(MessageId.EnableGlobalGameInputId);
                    }
                    break;
                default:
                case SynchronizationAction.Offline:
                    GameConfig.EnableGlobalGameInput();
                    break;
                case SynchronizationAction.OnlineNone:
                    break;
            }
        }

        /// <summary>
        /// There is no connection id check, so every peer that receives this message applies it.
        /// </summary>
        private static void EnableGlobalGameInputDeserialize(NetworkReader onDeserializeReader)
        {
            GameConfig.EnableGlobalGameInput();
        }

        /// <summary>
        /// Counterpart of EnableGlobalGameInput, with the same three-way choice.
        /// </summary>
        public static void DisableGlobalGameInput(SynchronizationType synchronization)
        {
            switch (GetSynchronizationAction(synchronization))
            {
                case SynchronizationAction.OnlineSend:
                    if (instance != null)
                    {
                        instance._VoidSynchronized(MessageId.DisableGlobalGameInputId);
                    }
                    break;
                default:
                case SynchronizationAction.Offline:
                    GameConfig.DisableGlobalGameInput();
                    break;
                case SynchronizationAction.OnlineNone:
                    break;
            }
        }

        /// <summary>
        /// Applied on receipt with no sender check, like the enable handler.
        /// </summary>
        private static void DisableGlobalGameInputDeserialize(NetworkReader onDeserializeReader)
        {
            GameConfig.DisableGlobalGameInput();
        }

        /// <summary>
        /// Offline, fighting starts locally. Online, the start happens only through
        /// StartFightingDeserialize on the receiving peers.
        /// </summary>
        public static void StartFighting(SynchronizationType synchronization)
        {
            switch (GetSynchronizationAction(synchronization))
            {
                case SynchronizationAction.OnlineSend:
                    if (instance != null)
                    {
                        instance._VoidSynchronized(MessageId.StartFightingId);
                    }
                    break;
                default:
                case SynchronizationAction.Offline:
                    GameManager.StartFighting();
                    break;
                case SynchronizationAction.OnlineNone:
                    break;
            }
        }

        private static void StartFightingDeserialize(NetworkReader onDeserializeReader)
        {
            GameManager.StartFighting();
        }

        /// <summary>
        /// Mirrors StartFighting: the local stop runs only for Offline or an unlisted action.
        /// </summary>
        public static void StopFighting(SynchronizationType synchronization)
        {
            switch (GetSynchronizationAction(synchronization))
            {
                case SynchronizationAction.OnlineSend:
                    if (instance != null)
                    {
                        instance._VoidSynchronized(MessageId.StopFightingId);
                    }
                    break;
                default:
                case SynchronizationAction.Offline:
                    GameManager.StopFighting();
                    break;
                case SynchronizationAction.OnlineNone:
                    break;
            }
        }

        private static void StopFightingDeserialize(NetworkReader onDeserializeReader)
        {
            GameManager.StopFighting();
        }

        /// <summary>
        /// Online, the checkpoint save is carried out by each peer that receives the message rather
        /// than by this call.
        /// </summary>
        public static void SaveGameStoryCheckpoint(SynchronizationType synchronization)
        {
            switch (GetSynchronizationAction(synchronization))
            {
                case SynchronizationAction.OnlineSend:
                    if (instance != null)
                    {
                        instance._VoidSynchronized(MessageId.SaveGameStoryCheckpointId);
                    }
                    break;
                default:
                case SynchronizationAction.Offline:
                    StoryData.SaveGameStoryCheckpoint();
                    break;
                case SynchronizationAction.OnlineNone:
                    break;
            }
        }

        private static void SaveGameStoryCheckpointDeserialize(NetworkReader onDeserializeReader)
        {
            StoryData.SaveGameStoryCheckpoint();
        }

        /// <summary>
        /// Online, only StartGameOverId is sent; the game-over state change runs in
        /// StartGameOverDeserialize on receipt.
        /// </summary>
        public static void StartGameOver(SynchronizationType synchronization)
        {
            switch (GetSynchronizationAction(synchronization))
            {
                case SynchronizationAction.OnlineSend:
                    if (instance != null)
                    {
                        instance._VoidSynchronized(MessageId.StartGameOverId);
                    }
                    break;
                default:
                case SynchronizationAction.Offline:
                    GameFlowFsm.StartGameOver();
                    break;
                case SynchronizationAction.OnlineNone:
                    break;
            }
        }

        private static void StartGameOverDeserialize(NetworkReader onDeserializeReader)
        {
            GameFlowFsm.StartGameOver();
        }

        /// <summary>
        /// Same pattern; the local call opens the game-over HUD menu.
        /// </summary>
        public static void StartGameOverMenuSynchronized(SynchronizationType synchronization)
        {
            switch (GetSynchronizationAction(synchronization))
            {
                case SynchronizationAction.OnlineSend:
                    if (instance != null)
                    {
                        instance._VoidSynchronized(MessageId.StartGameOverMenuId);
                    }
                    break;
                default:
                case SynchronizationAction.Offline:
                    GameHudMenu.StartGameOverMenu();
                    break;
                case SynchronizationAction.OnlineNone:
                    break;
            }
        }

        private static void StartGameOverMenuDeserialize(NetworkReader onDeserializeReader)
        {
            GameHudMenu.StartGameOverMenu();
        }

        /// <summary>
        /// Same pattern for the summary HUD menu.
        /// </summary>
        public static void StartGameSummaryMenuSynchronized(SynchronizationType synchronization)
        {
            switch (GetSynchronizationAction(synchronization))
            {
                case SynchronizationAction.OnlineSend:
                    if (instance != null)
                    {
                        instance._VoidSynchronized(MessageId.StartGameSummaryMenuId);
                    }
                    break;
                default:
                case SynchronizationAction.Offline:
                    GameHudMenu.StartGameSummaryMenu();
                    break;
                case SynchronizationAction.OnlineNone:
                    break;
            }
        }

        private static void StartGameSummaryMenuDeserialize(NetworkReader onDeserializeReader)
        {
            GameHudMenu.StartGameSummaryMenu();
        }

        /// <summary>
        /// Only the online path does anything. There is no local authority refresh for Offline, and
        /// without a default label unknown actions are ignored as well.
        /// </summary>
        public static void RefreshGamePlayerAuthority(SynchronizationType synchronization)
        {
            switch (GetSynchronizationAction(synchronization))
            {
                case SynchronizationAction.OnlineSend:
                    if (instance != null)
                    {
                        instance._VoidSynchronized(MessageId.RefreshGamePlayerAuthorityId);
                    }
                    break;
                case SynchronizationAction.Offline:
                case SynchronizationAction.OnlineNone:
                    break;
            }
        }

        /// <summary>
        /// Receiving peers re-synchronise game player authority through GameInputManager.
        /// </summary>
        private static void RefreshGamePlayerAuthorityDeserialize(NetworkReader onDeserializeReader)
        {
            GameInputManager.SynchronizeGamePlayerAuthority();
        }

        /// <summary>
        /// Offline, and for unlisted actions, restarts the level from the checkpoint through the
        /// loading menu. Online, each receiving peer does this instead.
        /// </summary>
        public static void RestartStoryCheckpoint(SynchronizationType synchronization)
        {
            switch (GetSynchronizationAction(synchronization))
            {
                case SynchronizationAction.OnlineSend:
                    if (instance != null)
                    {
                        instance._VoidSynchronized(MessageId.RestartStoryCheckpointId);
                    }
                    break;
                default:
                case SynchronizationAction.Offline:
                    MainMenuCanvas.StartLoadingMenuRestartLevelFromGameplay(null);
                    break;
                case SynchronizationAction.OnlineNone:
                    break;
            }
        }

        private static void RestartStoryCheckpointDeserialize(NetworkReader onDeserializeReader)
        {
            MainMenuCanvas.StartLoadingMenuRestartLevelFromGameplay(null);
        }

        /// <summary>
        /// Like RestartStoryCheckpoint, but loads the level from its beginning.
        /// </summary>
        public static void RestartStoryLevel(SynchronizationType synchronization)
        {
            switch (GetSynchronizationAction(synchronization))
            {
                case SynchronizationAction.OnlineSend:
                    if (instance != null)
                    {
                        instance._VoidSynchronized(MessageId.RestartStoryLevelId);
                    }
                    break;
                default:
                case SynchronizationAction.Offline:
                    MainMenuCanvas.StartLoadingMenuRestartLevelFromBeginFromGameplay(null);
                    break;
                case SynchronizationAction.OnlineNone:
                    break;
            }
        }

        private static void RestartStoryLevelDeserialize(NetworkReader onDeserializeReader)
        {
            MainMenuCanvas.StartLoadingMenuRestartLevelFromBeginFromGameplay(null);
        }

        /// <summary>
        /// Maps a player index 0..3 to one of four message ids, and the index is not put in the
        /// payload. Offline and OnlineNone do nothing. Example: id 2 sends PlayerResetRageTime2Id,
        /// whose handler calls GameInputManager.NetworkResetRageTime(2).
        /// </summary>
        public static void NetworkGamePlayerResetRageTime(SynchronizationType synchronization, int id)
        {
            switch (GetSynchronizationAction(synchronization))
            {
                case SynchronizationAction.OnlineSend:
                    switch (id)
                    {
                        case 0:
                            if (instance != null)
                            {
                                instance._VoidSynchronized(MessageId.PlayerResetRageTime0Id);
                            }
                            break;
                        case 1:
                            if (instance != null)
                            {
                                instance._VoidSynchronized(MessageId.PlayerResetRageTime1Id);
                            }
                            break;
                        case 2:
                            if (instance != null)
                            {
                                instance._VoidSynchronized(MessageId.PlayerResetRageTime2Id);
                            }
                            break;
                        case 3:
                            if (instance != null)
                            {
                                instance._VoidSynchronized(MessageId.PlayerResetRageTime3Id);
                            }
                            break;
                        // Indices outside 0..3 have no message id and are dropped without sending.
                        default:
                            break;
                    }
                    break;
                case SynchronizationAction.Offline:
                case SynchronizationAction.OnlineNone:
                    break;
            }
        }

        /// <summary>
        /// Each of the four reset handlers fixes the player index its message id stands for, and
        /// the payload is empty.
        /// </summary>
        private static void PlayerResetRageTime0Deserialize(NetworkReader onDeserializeReader)
        {
            GameInputManager.NetworkResetRageTime(0);
        }

        private static void PlayerResetRageTime1Deserialize(NetworkReader onDeserializeReader)
        {
            GameInputManager.NetworkResetRageTime(1);
        }

        private static void PlayerResetRageTime2Deserialize(NetworkReader onDeserializeReader)
        {
            GameInputManager.NetworkResetRageTime(2);
        }

        private static void PlayerResetRageTime3Deserialize(NetworkReader onDeserializeReader)
        {
            GameInputManager.NetworkResetRageTime(3);
        }

        public static void EnableControlForAllGameCharacters(SynchronizationType synchronization)
        {
            switch (GetSynchronizationAction(synchronization))
            {
                case SynchronizationAction.OnlineSend:
                    if (instance != null)
                    {
                        instance._VoidSynchronized(MessageId.EnableControlForAllGameCharactersId);
                    }
                    break;
                default:
                case SynchronizationAction.Offline:
                    GameManager.EnableControlForAllGameCharacters();
                    break;
                case SynchronizationAction.OnlineNone:
                    break;
            }
        }

        private static void EnableControlForAllGameCharactersDeserialize(NetworkReader onDeserializeReader)
        {
            GameManager.EnableControlForAllGameCharacters();
        }

        public static void DisableControlForAllGameCharacters(SynchronizationType synchronization)
        {
            switch (GetSynchronizationAction(synchronization))
            {
                case SynchronizationAction.OnlineSend:
                    if (instance != null)
                    {
                        instance._VoidSynchronized(MessageId.DisableControlForAllGameCharactersId);
                    }
                    break;
                default:
                case SynchronizationAction.Offline:
                    GameManager.DisableControlForAllGameCharacters();
                    break;
                case SynchronizationAction.OnlineNone:
                    break;
            }
        }

        private static void DisableControlForAllGameCharactersDeserialize(NetworkReader onDeserializeReader)
        {
            GameManager.DisableControlForAllGameCharacters();
        }

        /// <summary>
        /// Returns an empty payload for messages whose id carries all the meaning. The length reset
        /// keeps leftover bytes of the cached writer out of it.
        /// </summary>
        public static ArraySegment<byte> NullArraySerialize()
        {
            NetworkWriter writer = CachedSerializeWriter();
            writer.SetLength(0);
            return writer.ToArraySegment();
        }

        /// <summary>
        /// Sends an id-only message through _ArraySendData.
        /// </summary>
        private void _VoidSynchronized(MessageId commandId)
        {
            _ArraySendData(commandId, NullArraySerialize());
        }

        /// <summary>
        /// Sends the same empty payload through _ArraySendDataOnlyForServer instead.
        /// </summary>
        private void _VoidSynchronizedOnlyForServer(MessageId commandId)
        {
            _ArraySendDataOnlyForServer(commandId, NullArraySerialize());
        }


        /// <summary>
        /// Sends a player's combo counter as a single Int32 under one of four message ids chosen by
        /// id 0..3. Other ids, and the Offline and OnlineNone actions, neither send anything nor
        /// change anything locally.
        /// </summary>
        public static void NetworkGamePlayerComboCounter(SynchronizationType synchronization, int id, int comboCounter)
        {
            switch (GetSynchronizationAction(synchronization))
            {
                case SynchronizationAction.OnlineSend:
                    switch (id)
                    {
                        case 0:
                            if (instance != null)
                            {
                                instance._IntSynchronized(MessageId.PlayerSetComboCounter0Id, comboCounter);
                            }
                            break;
                        case 1:
                            if (instance != null)
                            {
                                instance._IntSynchronized(MessageId.PlayerSetComboCounter1Id, comboCounter);
                            }
                            break;
                        case 2:
                            if (instance != null)
                            {
                                instance._IntSynchronized(MessageId.PlayerSetComboCounter2Id, comboCounter);
                            }
                            break;
                        case 3:
                            if (instance != null)
                            {
                                instance._IntSynchronized(MessageId.PlayerSetComboCounter3Id, comboCounter);
                            }
                            break;
                        default:
                            break;
                    }
                    break;
                case SynchronizationAction.Offline:
                case SynchronizationAction.OnlineNone:
                    break;
            }
        }

        /// <summary>
        /// Shared reader for the four combo-counter handlers. It reads the one Int32 written by
        /// IntSerialize and passes it on with the player index fixed by the calling handler.
        /// </summary>
        private static void PlayerSetComboCounterDeserialize(int playerId, NetworkReader onDeserializeReader)
        {
            int value = onDeserializeReader.ReadInt32();
            GameInputManager.NetworkSetComboCounter(playerId, value);
        }

        /// <summary>
        /// The handlers for ids 0..3 differ only in the index they pass.
        /// </summary>
        private static void PlayerSetComboCounter0Deserialize(NetworkReader onDeserializeReader)
        {
            PlayerSetComboCounterDeserialize(0, onDeserializeReader);
        }

        private static void PlayerSetComboCounter1Deserialize(NetworkReader onDeserializeReader)
        {
            PlayerSetComboCounterDeserialize(1, onDeserializeReader);
        }

        private static void PlayerSetComboCounter2Deserialize(NetworkReader onDeserializeReader)
        {
            PlayerSetComboCounterDeserialize(2, onDeserializeReader);
        }

        private static void PlayerSetComboCounter3Deserialize(NetworkReader onDeserializeReader)
        {
            PlayerSetComboCounterDeserialize(3, onDeserializeReader);
        }

        /// <summary>
        /// Same shape as NetworkGamePlayerComboCounter, but for score. For example, id 1 with score
        /// 1500 sends PlayerSetScore1Id with a four-byte payload, and the receiver calls
        /// GameInputManager.NetworkSetScore(1, 1500).
        /// </summary>
        public static void NetworkGamePlayerSetScore(SynchronizationType synchronization, int id, int score)
        {
            switch (GetSynchronizationAction(synchronization))
            {
                case SynchronizationAction.OnlineSend:
                    switch (id)
                    {
                        case 0:
                            if (instance != null)
                            {
                                instance._IntSynchronized(MessageId.PlayerSetScore0Id, score);
                            }
                            break;
                        case 1:
                            if (instance != null)
                            {
                                instance._IntSynchronized(MessageId.PlayerSetScore1Id, score);
                            }
                            break;
                        case 2:
                            if (instance != null)
                            {
                                instance._IntSynchronized(MessageId.PlayerSetScore2Id, score);
                            }
                            break;
                        case 3:
                            if (instance != null)
                            {
                                instance._IntSynchronized(MessageId.PlayerSetScore3Id, score);
                            }
                            break;
                        default:
                            break;
                    }
                    break;
                case SynchronizationAction.Offline:
                case SynchronizationAction.OnlineNone:
                    break;
            }
        }

        /// <summary>
        /// Reads exactly one Int32, matching the single value IntSerialize writes.
        /// </summary>
        private static void PlayerSetScoreDeserialize(int playerId, NetworkReader onDeserializeReader)
        {
            int value = onDeserializeReader.ReadInt32();
            GameInputManager.NetworkSetScore(playerId, value);
        }

        /// <summary>
        /// The player index comes from which of the four handlers the message id selected.
        /// </summary>
        private static void PlayerSetScore0Deserialize(NetworkReader onDeserializeReader)
        {
            PlayerSetScoreDeserialize(0, onDeserializeReader);
        }

        private static void PlayerSetScore1Deserialize(NetworkReader onDeserializeReader)
        {
            PlayerSetScoreDeserialize(1, onDeserializeReader);
        }

        private static void PlayerSetScore2Deserialize(NetworkReader onDeserializeReader)
        {
            PlayerSetScoreDeserialize(2, onDeserializeReader);
        }

        private static void PlayerSetScore3Deserialize(NetworkReader onDeserializeReader)
        {
            PlayerSetScoreDeserialize(3, onDeserializeReader);
        }

        /// <summary>
        /// Continue count follows the same four-id scheme, and only OnlineSend with id 0..3 sends
        /// anything.
        /// </summary>
        public static void NetworkGamePlayerSetContinueCount(SynchronizationType synchronization, int id, int continueCount)
        {
            switch (GetSynchronizationAction(synchronization))
            {
                case SynchronizationAction.OnlineSend:
                    switch (id)
                    {
                        case 0:
                            if (instance != null)
                            {
                                instance._IntSynchronized(MessageId.PlayerSetContinueCount0Id, continueCount);
                            }
                            break;
                        case 1:
                            if (instance != null)
                            {
                                instance._IntSynchronized(MessageId.PlayerSetContinueCount1Id, continueCount);
                            }
                            break;
                        case 2:
                            if (instance != null)
                            {
                                instance._IntSynchronized(MessageId.PlayerSetContinueCount2Id, continueCount);
                            }
                            break;
                        case 3:
                            if (instance != null)
                            {
                                instance._IntSynchronized(MessageId.PlayerSetContinueCount3Id, continueCount);
                            }
                            break;
                        default:
                            break;
                    }
                    break;
                case SynchronizationAction.Offline:
                case SynchronizationAction.OnlineNone:
                    break;
            }
        }

        /// <summary>
        /// Reads the one Int32 sent for the continue count and applies it to the fixed player
        /// index.
        /// </summary>
        private static void PlayerSetContinueCountDeserialize(int playerId, NetworkReader onDeserializeReader)
        {
            int value = onDeserializeReader.ReadInt32();
            GameInputManager.NetworkSetContinueCount(playerId, value);
        }

        private static void PlayerSetContinueCount0Deserialize(NetworkReader onDeserializeReader)
        {
            PlayerSetContinueCountDeserialize(0, onDeserializeReader);
        }

        private static void PlayerSetContinueCount1Deserialize(NetworkReader onDeserializeReader)
        {
            PlayerSetContinueCountDeserialize(1, onDeserializeReader);
        }

        private static void PlayerSetContinueCount2Deserialize(NetworkReader onDeserializeReader)
        {
            PlayerSetContinueCountDeserialize(2, onDeserializeReader);
        }

        private static void PlayerSetContinueCount3Deserialize(NetworkReader onDeserializeReader)
        {
            PlayerSetContinueCountDeserialize(3, onDeserializeReader);
        }

        /// <summary>
        /// Wraps IntSerialize and sends the result through _ArraySendData.
        /// </summary>
        private void _IntSynchronized(MessageId commandId, int value)
        {
            _ArraySendData(commandId, IntSerialize(value));
        }

        /// <summary>
        /// Same one-int payload, sent through _ArraySendDataOnlyForServer.
        /// </summary>
        private void _IntSynchronizedOnlyForServer(MessageId commandId, int value)
        {
            _ArraySendDataOnlyForServer(commandId, IntSerialize(value));
        }

        /// <summary>
        /// Writes one four-byte Int32 after resetting the cached writer, so the payload holds
        /// exactly that value.
        /// </summary>
        public static ArraySegment<byte> IntSerialize(int value)
        {
            NetworkWriter writer = CachedSerializeWriter();
            writer.SetLength(0);
            writer.WriteInt32(value);
            return writer.ToArraySegment();
        }

        /// <summary>
        /// Overload for two ints; the first value is written first and has to be read first.
        /// </summary>
        private void _IntSynchronized(MessageId commandId, int value, int value2)
        {
            _ArraySendData(commandId, IntSerialize(value, value2));
        }

        private void _IntSynchronizedOnlyForServer(MessageId commandId, int value, int value2)
        {
            _ArraySendDataOnlyForServer(commandId, IntSerialize(value, value2));
        }

        /// <summary>
        /// Produces an eight-byte payload, value then value2, each as an Int32, to be read back in
        /// that order.
        /// </summary>
        public static ArraySegment<byte> IntSerialize(int value, int value2)
        {
            NetworkWriter writer = CachedSerializeWriter();
            writer.SetLength(0);
            writer.WriteInt32(value);
            writer.WriteInt32(value2);
            return writer.ToArraySegment();
        }

        /// <summary>
        /// Sends a player's rage as a float under one of four ids. Other ids send nothing, and
        /// nothing happens locally for Offline or OnlineNone.
        /// </summary>
        public static void NetworkGamePlayerSetRage(SynchronizationType synchronization, int id, float rage)
        {
            switch (GetSynchronizationAction(synchronization))
            {
                case SynchronizationAction.OnlineSend:
                    switch (id)
                    {
                        case 0:
                            if (instance != null)
                            {
                                instance._FloatSynchronized(MessageId.PlayerSetRage0Id, rage);
                            }
                            break;
                        case 1:
                            if (instance != null)
                            {
                                instance._FloatSynchronized(MessageId.PlayerSetRage1Id, rage);
                            }
                            break;
                        case 2:
                            if (instance != null)
                            {
                                instance._FloatSynchronized(MessageId.PlayerSetRage2Id, rage);
                            }
                            break;
                        case 3:
                            if (instance != null)
                            {
                                instance._FloatSynchronized(MessageId.PlayerSetRage3Id, rage);
                            }
                            break;
                        default:
                            break;
                    }
                    break;
                case SynchronizationAction.Offline:
                case SynchronizationAction.OnlineNone:
                    break;
            }
        }

        /// <summary>
        /// Reads one Single, so the payload _FloatSynchronized builds has to be a single float for
        /// these handlers to stay aligned.
        /// </summary>
        private static void PlayerSetRageDeserialize(int playerId, NetworkReader onDeserializeReader)
        {
            float value = onDeserializeReader.ReadSingle();
            GameInputManager.NetworkSetRage(playerId, value);
        }

        /// <summary>
        /// As with the other stats, the player index is fixed by the handler rather than read from
        /// the payload.
        /// </summary>
        private static void PlayerSetRage0Deserialize(NetworkReader onDeserializeReader)
        {
            PlayerSetRageDeserialize(0, onDeserializeReader);
        }

        private static void PlayerSetRage1Deserialize(NetworkReader onDeserializeReader)
        {
            PlayerSetRageDeserialize(1, onDeserializeReader);
        }

        private static void PlayerSetRage2Deserialize(NetworkReader onDeserializeReader)
        {
            PlayerSetRageDeserialize(2, onDeserializeReader);
        }

        private static void PlayerSetRage3Deserialize(NetworkReader onDeserializeReader)
        {
            PlayerSetRageDeserialize(3, onDeserializeReader);
        }

        /// <summary>
        /// Sends a player's damage taken as a float under one of four ids chosen by id 0..3. Any
        /// other id, and the Offline and OnlineNone actions, neither send nor apply anything.
        /// </summary>
        public static void NetworkGamePlayerSetDamageTaken(SynchronizationType synchronization, int id, float damageTaken)
        {
            switch (GetSynchronizationAction(synchronization))
            {
                case SynchronizationAction.OnlineSend:
                    switch (id)
                    {
                        case 0:
                            if (instance != null)
                            {
                                instance._FloatSynchronized(MessageId.PlayerSetDamageTaken0Id, damageTaken);
                            }
                            break;
                        case 1:
                            if (instance != null)
                            {
                                instance._FloatSynchronized(MessageId.PlayerSetDamageTaken1Id, damageTaken);
                            }
                            break;
                        case 2:
                            if (instance != null)
                            {
                                instance._FloatSynchronized(MessageId.PlayerSetDamageTaken2Id, damageTaken);
                            }
                            break;
                        case 3:
                            if (instance != null)
                            {
                                instance._FloatSynchronized(MessageId.PlayerSetDamageTaken3Id, damageTaken);
                            }
                            break;
                        default:
                            break;
                    }
                    break;
                case SynchronizationAction.Offline:
                case SynchronizationAction.OnlineNone:
                    break;
            }
        }
    }
}
