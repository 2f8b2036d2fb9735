/*
 * Defines the identifiers for this Mirror network player's messages and a three-state
 * synchronization mode. Both enums are nested in the partial class, so other code names them as
 * FreeBladesNetworkPlayer.MessageId and FreeBladesNetworkPlayer.SynchronizationAction. MessageId
 * members name networked events such as effects, damage, cutscenes, party changes, authority,
 * scores, objectives, quests and lore buttons, and each one's integer value is what tells it
 * apart. Nearly all members take implicit sequential values from 0, while the last three are
 * pinned to fixed high values. Neither enum carries any logic of its own.
 */
using UnityEngine;
using Mirror;
using TMPro;
using SolvaVo.Networking;

namespace SolvaVo.FreeBlades {
    /// <summary>
    /// A Mirror's Network Player (@see <a href="https://mirror-networking.com/docs/Components/NetworkIdentity.html">Mirror's Network Identity Network Player Component documentation</a>) that is used when the client player spawn in a party (multiplayer match)
    /// </summary>
    public partial class FreeBladesNetworkPlayer : MassDontDestroyOnLoadNetworkBehaviour {
        /// <summary>
        /// This message id is used as a message object inside Mirror.NetworkMessage, @see <a href="https://mirror-networking.com/docs/Guides/NetworkMessages.html">Mirror's network message documentation</a>
        /// </summary>
        public enum MessageId {
            /// <summary>
            /// Implicit numbering starts at 0 here and rises by one per member, so each member's
            /// value is its position in this list. Inserting, removing or reordering a member in
            /// this run shifts the value of every later implicit member. Anything that turns these
            /// numbers back into members therefore has to be built from the same ordering for a
            /// number to mean the same event.
            /// </summary>
            FxManagerPlayParticleGlobalId,
            NetworkGameCharacterAddDamageId,
            NetworkGameCharacterSendRecordHitId,
            NetworkGameCharacterShowFirstHittedHitFxId,
            NetworkGameCharacterShowFirstHittedNoHitFx,
            NetworkGameCharacterShowFirstHittedSlashFxId,
            SfxManagerPlaySfxId,
            SfxManagerPlaySfxAtPositionId,
            ChangeGameCharacterToSlotRequestId, 
            /// <summary>
            /// The four slot-type ids sit on consecutive values directly after the request id, so
            /// ChangeGameCharacterToSlotRequestId is 8 and the 0 to 3 variants are 9 through 12.
            /// </summary>
            ChangeGameCharacterToSlotType0Id,
            ChangeGameCharacterToSlotType1Id, 
            ChangeGameCharacterToSlotType2Id,
            ChangeGameCharacterToSlotType3Id,
            NetworkGameCharacterStartParryStandardId,
            NetworkGameCharacterStartParryFinisherId,
            NetworkGameCharacterStartGuardId,
            NetworkAiControllerPlayStaggerAnimationId,
            StartCutsceneSynchronization1Id,
            StartCutsceneSynchronizationWithTarget1Id,
            StartCutsceneSynchronizationWithTarget2Id,
            StartCutsceneSynchronizationWithTarget3Id,
            FinishCutsceneSynchronization1Id,
            ActivateGameObjectSynchronization1Id,
            DeactivateGameObjectSynchronization1Id,
            StartCutsceneSpawnNodeSynchronizationId,
            AddPartyMemberId,
            RemovePartyMemberId,
            AssignLocalPlayerAuthorityId,
            AssignServerAuthorityId,
            AssignLocalGamePlayerAuthorityId,
            EnableGlobalGameInputId,
            DisableGlobalGameInputId,
            StartFightingId,
            StopFightingId,
            SaveGameStoryCheckpointId,
            RefreshGamePlayerAuthorityId,
            StartGameOverId,
            StartGameOverMenuId,
            StartGameSummaryMenuId,
            RestartStoryCheckpointId,
            RestartStoryLevelId,
            /// <summary>
            /// Families suffixed 0 to 3 are declared back to back, so their values are consecutive.
            /// PlayerResetRageTime0Id through PlayerResetRageTime3Id are 41 to 44, and the score
            /// family that follows runs from 49 to 52.
            /// </summary>
            PlayerResetRageTime0Id,
            PlayerResetRageTime1Id,
            PlayerResetRageTime2Id,
            PlayerResetRageTime3Id,
            PlayerSetComboCounter0Id,
            PlayerSetComboCounter1Id,
            PlayerSetComboCounter2Id,
            PlayerSetComboCounter3Id,
            PlayerSetScore0Id,
            PlayerSetScore1Id,
            PlayerSetScore2Id,
            PlayerSetScore3Id,
            PlayerSetContinueCount0Id,
            PlayerSetContinueCount1Id,
            PlayerSetContinueCount2Id,
            PlayerSetContinueCount3Id,
            PlayerSetRage0Id,
            PlayerSetRage1Id,
            PlayerSetRage2Id,
            PlayerSetRage3Id,
            PlayerSetDamageTaken0Id,
            PlayerSetDamageTaken1Id,
            PlayerSetDamageTaken2Id,
            PlayerSetDamageTaken3Id,
            ResetObjectiveId,
            StartObjectiveId,
            CompleteObjectiveId,
            FinishObjectiveId,
            CancelObjectiveId,
            FailObjectiveId,
            EnableActionId,
            DisableActionId,
            SetQuestNotStartedId,
            SetQuestRestartingId,
            SetQuestRunningId,
            SetQuestFinishedId,
            PlayerReadyId,
            PlayerNotReadyId,
            MenuRoosterCommandId,
            NetworkDestroyGameObjectId,
            NetworkUnspawnGameObjectId,
            NetworkAddBuffCachedId,
            NetworkReplaceBuffCachedId,
            NetworkRemoveBuffCachedId,
            ChangePartyMemberNameId,
            NetworkGameCharacterForceKillId,
            NetworkGameInputManagerForceShowPlayerOnScreenId,
            NetworkDestroyAndUnspawnGameObjectId,
            NetworkGameCharacterActionHitDamageId,
            NetworkCollectableShowCollisionWithWallFxId,
            SkipCutsceneId,
            MainMenuCanvasShowMenuId,
            EnableControlForAllGameCharactersId,
            DisableControlForAllGameCharactersId,
            PressTriggerCutsceneUseSynchronizeId,
            SynchronizeEnablePlayerComboStateHitId,
            FsmStartGameStoryExtraLevelActionId,
            AiControllerSetCameraFocusedId,
            GameCharacterCustomActionId,
            ShieldBearerDestroyShieldsId,
            ShieldBearerEnableShieldId,
            ReviveGamePlayerStartStateId,
            GameManagerProvokeEnemiesId,
            HazardCheckHitId,
            WeaponHitboxOwnerEventHitTargetId,
            ShieldSyncId,
            SiegeGateSyncId,
            TenguStartSetCrossbowRayValueId,
            IAimingStartAimingId,
            IAimingStartAngleAimingId,
            IAimingStopAimingId,
            GameEnemyFlyerAiControllerSetFlyHeightId,
            HazardSynchronizeHpId,
            HazardSynchronizeStartStateId,
            RooterVinesStartStrugleStateId,
            RooterVinesStartCatchGamePlayerId,
            AiControllerSetMoveSpeedId,
            AiControllerStopId,
            DrillbotSynchronizeStartStateId,
            TransformSetPositionId,
            GameCharacterPartCheckHitId,
            DrillbotLegSynchronizeAddDamageId,
            ZalteVioSetStringId,
            ZalteVioSetIntId,
            FinalTerraformerLegSynchronizeAddDamageId,
            ElroTroStopMovieId,
            GameCharacterStartParryStaggerAttackId,
            NetworkGamePlayerSetPersonalStylePointsId,
            NetworkGamePlayerSendPersonalStyleMultiplierId,
            NetworkGroupScoreAddScoreId,
            NetworkGroupScoreAddDamageTakenId,
            NetworkGroupScoreAddTimeId,
            GroupStyleListenerActionCompleteId,
            KickPartyMemberId,
            StartNextLevelActionOnlineClientId,
            ExitToMenuActionOnlineClientId, 
            MatchLobbyMenuStartLevelFasterFromClientId,
            MapCategorySetServerDataId,
            MapCategoryGetServerDataId,
            ChickenCounterOnChickenDeathId,
            RefreshRandomPartyMemberId,
            SetPositionId,
            FsmStartDynamicLoreButtonId,
            FsmStopDynamicLoreButtonId,
            FsmSetDynamicLoreButtonNavigationId,
            FsmSelectDynamicLoreButtonId,
            LoreButtonManagerRefreshCurrentButtonId,
            /// <summary>
            /// The implicit run holds 149 members, so this last one has the value 148. That leaves
            /// 149 through 251 unassigned before the explicit block.
            /// </summary>
            LoreButtonManagerGetRefreshCurrentButtonId,

            /// <summary>
            /// Explicit values fix these three at 252, 253 and 254, so they stay put whatever is
            /// added to or removed from the implicit run above. If that run ever grew past 251
            /// members, an implicit member would share a value with one of these. C# accepts
            /// duplicate enum values without error, so nothing would flag it.
            /// </summary>
            NetworkSerializerStartSynchronizationId = 252,
            NetworkSerializerStopSynchronizationId = 253,
            NetworkSerializerSendSynchronizationDataId = 254,
        }

        /// <summary>
        /// Holds three states with implicit values Offline = 0, OnlineSend = 1 and OnlineNone = 2.
        /// Because Offline is 0, it is what default(SynchronizationAction) and any unassigned field
        /// of this type hold.
        /// </summary>
        public enum SynchronizationAction {
            Offline,
            OnlineSend,
            OnlineNone
        }
    }
}
