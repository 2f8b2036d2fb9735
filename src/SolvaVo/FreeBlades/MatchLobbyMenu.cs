/*
 * Runs the local character-select lobby: each frame Update reads the local party, pushes it to
 * networkMatchLobbyMenu, and turns each local member's stick and button input into hero changes,
 * skin changes, selection and cancel. PlayerPosition instances, one per party slot, convert raw
 * input into at most one throttled MoveDirection per frame. Lobby data callbacks registered in
 * OnEnable drive what is shown: highlights, selection marks, skins, the countdown timer and the
 * level start. Starting a level locks the menu via LevelStarted, runs a loading menu, removes the
 * listeners, starts the offline level and on success moves to the HUD. The static instance set in
 * Awake lets UnloadMenu find the live menu.
 */
using System;
using BrataDor.InputControl;
using SolvaVo.Collections;
using SolvaVo.Networking;
using Mirror;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace SolvaVo.FreeBlades {

	public class MatchLobbyMenu : StandardMenuView {

		/// <summary>
		/// Holds the live menu between Awake and OnDestroy; UnloadMenu checks it for null to decide
		/// whether there is anything to destroy.
		/// </summary>
		private static MatchLobbyMenu _Instance;

		/// <summary>
		/// Converts one player's left stick and directional buttons into a single MoveDirection per
		/// UpdateInput call. It keeps timers based on unscaled frame time, so UpdateInput must run
		/// exactly once per frame for the repeat timing to hold.
		/// </summary>
		public class PlayerMenuInput {

			/// <summary>
			/// The last vector that produced a move, and how many moves in a row went in a similar
			/// direction; a count of 1 marks the first move of a hold, which gets the longer repeat
			/// delay.
			/// </summary>
			private Vector2 m_LastMoveVector;
			private int m_ConsecutiveMoveCount;

			/// <summary>
			/// At 10 actions per second, stick repeats after the second move are spaced 0.1 s
			/// apart, while the second move of a hold waits 0.5 s.
			/// </summary>
			private float m_InputActionsPerSecond = 10;
			private float m_RepeatDelay = 0.5f;
			private float m_PrevActionTime;

			private bool horizontalAxisButtonDown;
			private bool verticalAxisButtonDown;

			private float horizontalAxisRaw;
			private float verticalAxisRaw;

			public MoveDirection moveDirection;

			/// <summary>
			/// Button-only hold gate used by GetRawMoveVector; stick input never sets InputHold, so
			/// it is throttled only by GetMoveDirection.
			/// </summary>
			private float InputHoldTimer;
			private bool InputHold;

			/// <summary>
			/// Axes and flags are cleared first, so a released input reads as zero this frame.
			/// Buttons override the stick, and the later check wins when both of a pair are held:
			/// Right beats Left and Down beats Up.
			/// </summary>
			public void UpdateInput(int playerNumber) {
				horizontalAxisRaw = 0f;
				verticalAxisRaw = 0f;
				horizontalAxisButtonDown = false;
				verticalAxisButtonDown = false;

				float tempHorizontal = InputModuleManager.GetLeftStickX(playerNumber);
				float tempVertical = InputModuleManager.GetLeftStickY(playerNumber);

				if (InputModuleManager.ButtonHold("Move Left", playerNumber)) {
					tempHorizontal = -1;
					horizontalAxisButtonDown = true;
				}
				if (InputModuleManager.ButtonHold("Move Right", playerNumber)) {
					tempHorizontal = 1;
					horizontalAxisButtonDown = true;
				}
				if (InputModuleManager.ButtonHold("Move Up", playerNumber)) {
					tempVertical = 1;
					verticalAxisButtonDown = true;
				}
				if (InputModuleManager.ButtonHold("Move Down", playerNumber)) {
					tempVertical = -1;
					verticalAxisButtonDown = true;
				}

				// Near-zero stick values leave the axis at 0, so slight drift does not count as
				// input.
				if (!MassUtils.FastApproximately(tempHorizontal,0f)) {
					horizontalAxisRaw = tempHorizontal;
				}

				if (!MassUtils.FastApproximately(tempVertical, 0f)) {
					verticalAxisRaw = tempVertical;
				}



				// Computed once here so the rest of the frame reads a single consistent result.
				moveDirection = this.GetMoveDirection();
			}
			public float GetHorizontalAxisRaw() {
				return horizontalAxisRaw;
            }
			public float GetVerticalAxisRaw() {
				return verticalAxisRaw;
            }

			public bool GetHorizontalAxisButtonDown() {
				return horizontalAxisButtonDown;
            }
			public bool GetVerticalAxisButtonDown() {
				return verticalAxisButtonDown;
            }

			/// <summary>
			/// Builds the move vector and applies the button hold gate. Trace with a button held:
			/// on the first frame the timer is 0, so the move passes and the timer is set to 0.5.
			/// While the timer is above 0 the move is zeroed and the timer drops by the frame time.
			/// Once it reaches 0 the move passes and the timer is reset to 0.2. This gives one
			/// move, a 0.5 s pause, then a move every 0.2 s. Releasing both button axes clears the
			/// hold.
			/// </summary>
			private Vector2 GetRawMoveVector() {
				Vector2 move = Vector2.zero;

				move.x = GetHorizontalAxisRaw();
				move.y = GetVerticalAxisRaw();


				if (GetHorizontalAxisButtonDown()) {
					if (move.x < 0)
						move.x = -1f;
					if (move.x > 0)
						move.x = 1f;
				}
				if (GetVerticalAxisButtonDown()) {
					if (move.y < 0)
						move.y = -1f;
					if (move.y > 0)
						move.y = 1f;
				}

				if (InputHoldTimer > 0f) {
					move = Vector2.zero;
				} else if (InputHold) {
					InputHoldTimer = 0.2f;
				}

				if (InputHold) {
					InputHoldTimer -= Time.unscaledDeltaTime;

					if (!GetHorizontalAxisButtonDown() && !GetVerticalAxisButtonDown()) {
						InputHold = false;
						InputHoldTimer = 0f;
					}
				} else if (GetHorizontalAxisButtonDown() || GetVerticalAxisButtonDown()) {
					InputHold = true;
					InputHoldTimer = 0.5f;
				}

				return move;
			}

			/// <summary>
			/// Turns the gated vector into a direction. Button input skips the time throttle
			/// because GetRawMoveVector already gated it. Stick input waits 0.5 s after the first
			/// move when it keeps a similar direction (positive dot product), and 0.1 s otherwise.
			/// Holding the stick right gives a move at once, the next one more than 0.5 s later,
			/// then one every 0.1 s.
			/// </summary>
			protected MoveDirection GetMoveDirection() {
				float time = Time.unscaledTime;

				var moveVector = GetRawMoveVector();

				// If user is not actively controlling the input we clear the flags.
				if (MassUtils.FastApproximately(moveVector.x, 0f) && MassUtils.FastApproximately(moveVector.y, 0f)) {
					m_ConsecutiveMoveCount = 0;
					return MoveDirection.None;
				}

				// If the user is spamming controls we bail out early.
				bool allow = GetHorizontalAxisButtonDown()
					|| GetVerticalAxisButtonDown();

				// The last vector starts at zero, so the dot product is 0 and the first move of
				// all is not treated as a repeat.
				var similarDir = Vector2.Dot(moveVector, m_LastMoveVector) > 0;
				if (!allow) {
					if (similarDir && m_ConsecutiveMoveCount == 1) {
						allow = time > m_PrevActionTime + m_RepeatDelay;
					} else {
						allow = time > m_PrevActionTime + 1f / m_InputActionsPerSecond;
					}
				}

				if (!allow) {
					return MoveDirection.None;
				}

				var moveDir = MoveDirection.None;

				// Each axis must reach 0.6. Vertical is checked last and overrides, so (0.7, 0.8)
				// gives Up.
				if (moveVector.x >= 0.6f)
					moveDir = MoveDirection.Right;
				else if (moveVector.x <= -0.6f)
					moveDir = MoveDirection.Left;

				if (moveVector.y >= 0.6f)
					moveDir = MoveDirection.Up;
				else if (moveVector.y <= -0.6f)
					moveDir = MoveDirection.Down;

				// A change of direction restarts the count, so the new direction gets its own
				// first move and the 0.5 s delay.
				if (moveDir != MoveDirection.None) {
					if (!similarDir) {
						m_ConsecutiveMoveCount = 0;
                    }

					++m_ConsecutiveMoveCount;
					m_PrevActionTime = time;
					m_LastMoveVector = moveVector;
				} else {
					// A non-zero vector under the 0.6 threshold also resets the count but leaves
					// the previous action time alone.
					m_ConsecutiveMoveCount = 0;
				}

				return moveDir;
			}
		}

		/// <summary>
		/// Adds nothing to PlayerMenuInput; PlayerPositions holds one per party slot, indexed by
		/// party member id.
		/// </summary>
		public class PlayerPosition : PlayerMenuInput {
		}


		public string levelName;

		public static string offlineLevelNameLoaded;

		public static MatchLobbyMenu Instance {
			get {
				return _Instance;
			}
		}

		public const int TimerCountTime = 5;

		/// <summary>
		/// The last whole second for which the countdown sound played, so the sound plays once per
		/// second dropped.
		/// </summary>
		private int TimmerLastSecound;
		private PlayerPosition[] PlayerPositions;

		public NetworkMatchLobbyMenu networkMatchLobbyMenu;
		public PlayerSelectField[] Fields;
		public GameObject Timer;
		public GameObject NoTimer;
		public TextMeshProUGUI TimerText;

		private const int ExamplePlayerId = 0;
		/// <summary>
		/// Once set, Update and both button handlers ignore input; only OnEnable clears it.
		/// </summary>
		private bool LevelStarted = false;

		private IngameLoadingMenu.LoadingAction BeginStartAction;

		private void Awake() {
			_Instance = this;
		}

		private void OnDestroy() {
			_Instance = null;
		}

		/// <summary>
		/// With no live menu the callback runs at once; otherwise the menu is destroyed and the
		/// callback is handed to the asynchronous asset unload.
		/// </summary>
		public static void UnloadMenu(Action actionOnUnload) {
			if (_Instance == null) {
				actionOnUnload?.Invoke();
				return;
			}

			_Instance.DestroyMenu();
			MainMenuCanvas.MatchLobbyMenuAsset.UnloadAsync(actionOnUnload);
		}

		public override void RefreshMenu() {
		}

		/// <summary>
		/// The timer stays hidden until lobby data reports a timer to show. Positions are built
		/// before the state changes, so PlayerPositions exists before the first Update.
		/// </summary>
		private void OnEnable() {
			AddMultiplayerListeners();
			LevelStarted = false;
			Timer.SetActive(false);
			NoTimer.SetActive(true);
			InitializePositions();
			// Registering a new delegate here works with the matching unregister in OnDisable,
			// because delegates built from the same instance and method compare equal.
			InputModuleManager.Instance.RegisterActionHitTarget(new System.Action<AxisEventData>(this.AxisEvent));
			FreeBladesNetworkManager.SetCurrentStateMenuRooster();
			FreeBladesNetworkManager.SetTargetStateMenuRooster();
		}

		public override void ShowMenuEnd() {
			base.ShowMenuEnd();
			for (int i = 0; i < Fields.Length; i++) {
				if (Fields[i].gameObject.activeSelf) {
					Fields[i].Refresh();
				}
			}
		}

		/// <summary>
		/// The loop indexes PlayerPositions by party member id, which only holds while the party
		/// length matches the array sized in InitializePositions.
		/// </summary>
		private void Update() {
			if (!AllowUpdate() || !canvasGroup.interactable || LevelStarted) {
				return;
			}
			Party party = MassPartyManager.GetLocalParty();
			int playerCount = party.members.Length;
			networkMatchLobbyMenu.UpdateFromParty(party);
			for (int i = 0; i < playerCount; i++) {
				PlayerInputUpdate(party, i);
			}
		}

		/// <summary>
		/// Only the keyboard-and-mouse module is mapped to a party member; clicks from other
		/// modules leave playerId at -1 and are ignored. If the skin now chosen is not unlocked for
		/// the new hero, SetPreviousSkin runs before the player is selected.
		/// </summary>
		public void OnHeroClick(EnchancedButton btn, BaseInputModule currentInputModule) {
			GamePlayer.PlayerName playerName = btn.GetComponent<PlayerSelectField>().PlayerId;
			Party party = MassPartyManager.GetLocalParty();
			int playerId = -1;
			if(currentInputModule is KeyboardAndMouseInputModule) {
				playerId = party.GetLocalPartyMemberIdFromInput(InputModuleType.KeyboardAndMouse);
            }
			if (playerId >= 0 && !networkMatchLobbyMenu.IsPartyPlayerSelected(playerId)) {
				party.ChangePlayerName(playerId, playerName);
				GameSkinConfig.SkinConfig skinConfig = GameConfigManager.GetSkinConfig(playerName);
				int skinId = networkMatchLobbyMenu.GetPartyPlayerSkinId(playerId);
				if (!skinConfig.IsUnlocked(skinId)) {
					networkMatchLobbyMenu.SetPreviousSkin(party.members[playerId].playerName);
					networkMatchLobbyMenu.UpdateFromParty(party);
					networkMatchLobbyMenu.SelectPartyPlayer(playerId);
				} else {
					networkMatchLobbyMenu.UpdateFromParty(party);
					networkMatchLobbyMenu.SelectPartyPlayer(playerId);
				}
			}
		}

		/// <summary>
		/// Hovering a hero changes the keyboard-and-mouse member's hero only while that member has
		/// not confirmed a choice.
		/// </summary>
		public void OnHeroHighlight(EnchancedButton btn, BaseInputModule inputModule) {
			GamePlayer.PlayerName playerName = btn.GetComponent<PlayerSelectField>().PlayerId;
			Party party = MassPartyManager.GetLocalParty();
			int playerId = -1;

			if (inputModule is KeyboardAndMouseInputModule) {
				playerId = party.GetLocalPartyMemberIdFromInput(InputModuleType.KeyboardAndMouse);
			}
			if (playerId >= 0 && !networkMatchLobbyMenu.IsPartyPlayerSelected(playerId)) {
				party.ChangePlayerName(playerId, playerName);
			}
		}

		public void SetSkin() {
		}

		/// <summary>
		/// playerId is the party slot while playerNumber is the controller id read by the input
		/// manager. The else-if chain handles at most one action per frame, in order: Submit,
		/// Cancel, Up or Down for skins once selected, and Left or Right to cycle heroes before
		/// selecting.
		/// </summary>
		private void PlayerInputUpdate(Party party, int playerId) {
			if (party.members[playerId].IsControllerTypeLocal()) {
				int playerNumber = party.members[playerId].controllerId;
				GamePlayer.PlayerName playerName = networkMatchLobbyMenu.GetPartyPlayerName(playerId);
				bool selected = networkMatchLobbyMenu.IsPartyPlayerSelected(playerId);
				PlayerPositions[playerId].UpdateInput(playerNumber);
				if (InputModuleManager.ButtonPressed("Submit", playerNumber) && !selected) {
					GameSkinConfig.SkinConfig skinConfig = GameConfigManager.GetSkinConfig(party.members[playerId].playerName);
					int skinId = networkMatchLobbyMenu.GetPartyPlayerSkinId(playerId);
					if (!skinConfig.IsUnlocked(skinId)) {
						networkMatchLobbyMenu.SetPreviousSkin(party.members[playerId].playerName);
						networkMatchLobbyMenu.SelectPartyPlayer(playerId);
					}else {
						networkMatchLobbyMenu.SelectPartyPlayer(playerId);
					}

				} else if (InputModuleManager.ButtonPressed("Cancel", playerNumber)) {
					if (selected) {
						networkMatchLobbyMenu.UnselectPartyPlayer(playerId);
					} else {
						// Cancel with nothing selected leaves the lobby for any local player,
						// unlike ButtonPressed_Back, which only lets member 0 leave.
						Back();
					}
				} else if (PlayerPositions[playerId].moveDirection == MoveDirection.Up && selected) {
					networkMatchLobbyMenu.SetNextSkin(party.members[playerId].playerName);
				} else if (PlayerPositions[playerId].moveDirection == MoveDirection.Down && selected) {
					networkMatchLobbyMenu.SetPreviousSkin(party.members[playerId].playerName);
				} else if (!selected) {
					if (PlayerPositions[playerId].moveDirection == MoveDirection.Left) {
						party.ChangePlayerName(playerId, GamePlayer.PreviousPlayerName(party.members[playerId].playerName));
					} else if (PlayerPositions[playerId].moveDirection == MoveDirection.Right) {
						party.ChangePlayerName(playerId, GamePlayer.NextPlayerName(party.members[playerId].playerName));
					}
				}
			}
		}

		/// <summary>
		/// Same gates as Update plus the click check from MatchMenu; a member who has already
		/// selected is left unchanged.
		/// </summary>
		public void ButtonPressed_Select(EnchancedButton btn, BaseInputModule currentInputModule) {
			if (!AllowUpdate() || !canvasGroup.interactable || LevelStarted) {
				return;
			}
			if (!MatchMenu.AllowInputFromButtonClick(currentInputModule, false)) {
				return;
			}
			Party party = MassPartyManager.GetLocalParty();
			int playerId = party.GetLocalPartyMemberIdFromInput(InputModuleType.KeyboardAndMouse);
			int playerNumber = party.members[playerId].controllerId;
			GamePlayer.PlayerName playerName = networkMatchLobbyMenu.GetPartyPlayerName(playerId);
			if (networkMatchLobbyMenu.IsPartyPlayerSelected(playerId)) {
				return;
			}
			GameSkinConfig.SkinConfig skinConfig = GameConfigManager.GetSkinConfig(party.members[playerId].playerName);
			int skinId = networkMatchLobbyMenu.GetPartyPlayerSkinId(playerId);
			if (!skinConfig.IsUnlocked(skinId)) {
				networkMatchLobbyMenu.SetPreviousSkin(party.members[playerId].playerName);
				networkMatchLobbyMenu.SelectPartyPlayer(playerId);
			} else {
				networkMatchLobbyMenu.SelectPartyPlayer(playerId);
			}
		}

		public void ButtonPressed_Back(EnchancedButton btn, BaseInputModule currentInputModule) {
			if (!AllowUpdate() || !canvasGroup.interactable || LevelStarted) {
				return;
			}
			if (!MatchMenu.AllowInputFromButtonClick(currentInputModule, false)) {
				return;
			}
			int playerId = MassPartyManager.GetLocalParty().GetLocalPartyMemberIdFromInput(InputModuleType.KeyboardAndMouse);
			if (networkMatchLobbyMenu.IsPartyPlayerSelected(playerId)) {
				networkMatchLobbyMenu.UnselectPartyPlayer(playerId);
			} else {
				// Only party member 0 can leave the lobby with the back button; other members can
				// only undo their selection.
				if (playerId == 0) {
					Back();
				}
			}
		}

		public void SynchronizeStartLevelFasterFromClient() {
			networkMatchLobbyMenu?.SynchronizeStartLevelFasterFromClient();
		}

		/// <summary>
		/// PlayerPositions is sized from the party on the first enable and reused afterwards;
		/// missing entries are filled in. As many fields are shown as there are party slots, and
		/// field i is set up for hero name i, so Fields is indexed by hero name.
		/// </summary>
		private void InitializePositions() {
			networkMatchLobbyMenu.Initialize(this);
			Party party = MassPartyManager.GetLocalParty();
			if (PlayerPositions == null) {
				PlayerPositions = new PlayerPosition[party.members.Length];
			}
			for (int i = 0, imax = PlayerPositions.Length; i < imax; i++) {
				if (PlayerPositions[i] == null) {
					PlayerPositions[i] = new PlayerPosition();
				}
			}
			party.SetUniquePlayerNames();
			SingletonDestroyable<GameConfigManager>.Instance.gameSkinConfig.RefreshSkins();
			int playerCount = PlayerPositions.Length;
			for (int i = 0; i < Fields.Length; i++) {
				if (i < playerCount) {
					Fields[i].gameObject.SetActive(true);
					Fields[i].SetPlayerSkins((GamePlayer.PlayerName)i);
					Fields[i].Unselect();
				} else {
					Fields[i].gameObject.SetActive(false);
				}
			}
			// Lobby data is initialized last, after names are made unique and skins refreshed.
			networkMatchLobbyMenu.lobbyData.Initialize(party);
		}

		/// <summary>
		/// The hero name is cast to an index into Fields.
		/// </summary>
		public void SetSkin(GamePlayer.PlayerName playerName, int skinId) {
			Fields[(int)playerName].RefreshSkinsOnSkinChange(skinId);
		}

		/// <summary>
		/// Moves the player's highlight to field id by removing it from every other field.
		/// </summary>
		private void Highlight(int id, int playerId) {
			for (int i = 0; i < Fields.Length; i++) {
				if (i != id) {
					Fields[i].RemovePlayerHighlight(playerId);
				}
			}
			Fields[id].AddPlayerHighlight(playerId);
		}

		/// <summary>
		/// A field counts as highlighted for a player when that player's marker object is active.
		/// </summary>
		private bool IsHighlighted(int id, int playerId) {
			return Fields[id].PlayerGraphics[playerId].PlayerId.activeSelf;
		}
		private bool IsHighlightedAny(int playerId) {
			for(int i = 0, imax = Fields.Length; i < imax; i++) {
				if (Fields[i].PlayerGraphics[playerId].PlayerId.activeSelf) {
					return true;
				}
			}
			return false;
		}

		public void HightlightExecute(int id, int playerId) {
		}

		/// <summary>
		/// A field that is already selected is left alone; the sound plays only when Select reports
		/// success.
		/// </summary>
		public void ShowSelect(int playerId, int playerPosition) {
			if (!Fields[playerPosition].isSelected) {
				if (Fields[playerPosition].Select(playerId, -1)) {
					MenuSounds.PlaySound("CharacterSelect");
				};
			}
		}

		/// <summary>
		/// playerPosition is not used; every field selected by this player is cleared and plays the
		/// back sound.
		/// </summary>
		public void ShowUnselect(int playerId, int playerPosition) {
			for (int i = 0, imax = Fields.Length; i < imax; i++) {
				if (Fields[i].isSelected && Fields[i].PlayerSelected == playerId) {
					MenuSounds.PlaySound("ButtonBack");
					Fields[i].Unselect();
				}
			}
		}

		private void AxisEvent(AxisEventData axisEventData) {
		}

		/// <summary>
		/// Locks the menu and asks the network side to sync the start; the loading itself starts in
		/// DesyncStartLevel.
		/// </summary>
		public void StartLevel() {
			canvasGroup.interactable = false;
			LevelStarted = true;
			MenuSounds.StopMusic();
			MenuSounds.PlaySound("GameStart");
			SyncStartLevel();
		}

		private void SyncStartLevel() {
			networkMatchLobbyMenu.SyncStartLevel();
		}

		/// <summary>
		/// Repeats the lock only if StartLevel did not already run, so the music stop and start
		/// sound happen once, then starts the loading animation.
		/// </summary>
		public void DesyncStartLevel() {
			if (!LevelStarted) {
				canvasGroup.interactable = false;
				LevelStarted = true;
				MenuSounds.StopMusic();
				MenuSounds.PlaySound("GameStart");
			}
			BeginStartAnimation();
		}

		/// <summary>
		/// The same method groups must be passed to the matching unregister calls in
		/// RemoveMultiplayerListeners.
		/// </summary>
		private void AddMultiplayerListeners() {
			if (networkMatchLobbyMenu != null) {
				networkMatchLobbyMenu.lobbyData.RegisterUpdatePartyPlayerDataName(UpdatePartyPlayerDataName);
				networkMatchLobbyMenu.lobbyData.RegisterUpdatePartyPlayerDataSelected(UpdatePartyPlayerDataSelected);
				networkMatchLobbyMenu.lobbyData.RegisterUpdatePartyPlayerDataAvailable(UpdatePartyPlayerDataAvailable);
				networkMatchLobbyMenu.lobbyData.RegisterUpdateSkinSelected(UpdateSkinSelected);
				networkMatchLobbyMenu.lobbyData.RegisterUpdateStartLevelTimer(UpdateStartLevelTimer);
				networkMatchLobbyMenu.lobbyData.RegisterUpdateStartingLevel(UpdateStartingLevel);
			}
			FreeBladesSynchronization.StartSynchronizationMatchLobbyMenu(this);
		}

		private void RemoveMultiplayerListeners() {
			if (networkMatchLobbyMenu != null) {
				networkMatchLobbyMenu.lobbyData.UnregisterUpdatePartyPlayerDataName(UpdatePartyPlayerDataName);
				networkMatchLobbyMenu.lobbyData.UnregisterUpdatePartyPlayerDataSelected(UpdatePartyPlayerDataSelected);
				networkMatchLobbyMenu.lobbyData.UnregisterUpdatePartyPlayerDataAvailable(UpdatePartyPlayerDataAvailable);
				networkMatchLobbyMenu.lobbyData.UnregisterUpdateSkinSelected(UpdateSkinSelected);
				networkMatchLobbyMenu.lobbyData.UnregisterUpdateStartLevelTimer(UpdateStartLevelTimer);
				networkMatchLobbyMenu.lobbyData.UnregisterUpdateStartingLevel(UpdateStartingLevel);
			}
			FreeBladesSynchronization.StopSynchronizationMatchLobbyMenu(this);
		}

		private void UpdatePartyPlayerData(byte partyMemberId, NetworkMatchLobbyMenu.LobbyPartyPlayerData partyPlayerData) {
		}

		/// <summary>
		/// The hero name arrives as a byte and is used directly as the Fields index.
		/// </summary>
		private void UpdatePartyPlayerDataName(byte partyMemberId, byte playerName) {
			Highlight(playerName, partyMemberId);
		}

		private void UpdatePartyPlayerDataSelected(byte partyMemberId, byte playerName, bool selected) {
			if (selected) {
				ShowSelect(partyMemberId, playerName);
			} else {
				ShowUnselect(partyMemberId, playerName);
			}
		}

		/// <summary>
		/// An unavailable member loses its highlight on every field; an available one is
		/// highlighted on its hero.
		/// </summary>
		private void UpdatePartyPlayerDataAvailable(byte partyMemberId, byte playerName, bool available) {
			if (!available) {
				for (int i = 0; i < Fields.Length; i++) {
					Fields[i].RemovePlayerHighlight(partyMemberId);
				}
			} else {
				Highlight(playerName, partyMemberId);
			}
		}

		private void UpdateSkinSelected(byte playerName, byte skinId) {
			Fields[playerName].RefreshSkinsOnSkinChange(skinId);
		}

		/// <summary>
		/// On first show, TimmerLastSecound is the timer plus 1, truncated. With 4.3 it is 5; ceil
		/// gives 5, which is not below 5, so there is no sound. At 3.9 ceil gives 4, the sound
		/// plays and the value becomes 4. The sound plays for each drop down to 1, never at 0.
		/// </summary>
		private void UpdateStartLevelTimer(float startLevelTimer, float startLevelTimerMax, bool showTimer) {
			if (showTimer) {
				if (!Timer.activeSelf) {
					Timer.SetActive(true);
					NoTimer.SetActive(false);
					TimmerLastSecound = (int)(startLevelTimer + 1f);
				}
				int setStartLevelTimer = Mathf.CeilToInt(Mathf.Clamp(startLevelTimer, 0f, startLevelTimerMax));
				if (setStartLevelTimer < TimmerLastSecound && setStartLevelTimer > 0) {
					TimmerLastSecound = setStartLevelTimer;
					MenuSounds.PlaySound("CharacterSelectCounter");
				}
				TimerText.text = setStartLevelTimer.ToString();
			} else {
				if (Timer.activeSelf) {
					Timer.SetActive(false);
					NoTimer.SetActive(true);
				}
			}
		}

		/// <summary>
		/// LevelStarted makes repeated start notices run StartLevel only once.
		/// </summary>
		private void UpdateStartingLevel(bool startingLevel) {
			if (startingLevel) {
				if (!LevelStarted) {
					StartLevel();
				}
			}
		}

		/// <summary>
		/// Copies the game mode and story level from the server target message unless the server is
		/// in Loading or OfflineLoading; checkpoint data is copied only in Story mode.
		/// </summary>
		public static void SetStoryDataFromServerData() {
			GameSynchronizationMessage serverTargetMessage = BasicNetworkManager.GetServerTargetMessage();
			if (serverTargetMessage.state != (int)GameSync.ConnectionState.Loading && serverTargetMessage.state != (int)GameSync.ConnectionState.OfflineLoading) {
				GameConfig.SetActiveGameMode(serverTargetMessage.activeGameMode);
				StoryData.SetStoryLevel(serverTargetMessage.activeStoryLevel);
				StoryData.SetStoryExtraLevel(serverTargetMessage.activeStoryExtraLevel, true);
				if (serverTargetMessage.activeGameMode == GameMode.Story) {
					StoryData.CopyCheckpointData(serverTargetMessage.activeStoryLevel, serverTargetMessage.activeCheckpointDataSave);
				}
			}
		}

		public void Back() {
			MenuSounds.PlaySound("ButtonBack");
			// Hands both exit paths to the party popup: the server-side sync and the local menu
			// exit.
			ShowPartyMenu.PartyActionPopup(ServerBackShowMenu, null, BackShowMenu);
		}

		public void ServerBackShowMenu() {
			// Asks the server to sync to the Offline state with the game menu as target.
			BasicNetworkManager.ServerGameSynchronization((int)GameSync.ConnectionState.Offline, (int)GameSync.ConnectionMenu.GameMenu);
		}

		public void BackShowMenu() {
			MainMenuCanvas.StartLoadingMenuExitFromGameplayToMenu(this);
		}

		private void BeginStartAnimation() {
			// Kept in a field so the success and error paths both finish the same loading action.
			BeginStartAction = new IngameLoadingMenu.LoadingAction(0.0f);
			IngameLoadingMenu.BeginLoading(BeginStartAction);
			MainMenuCanvas.LoadMenuPrefab(MainMenuCanvas.StartGameLoadingAsset, (GameObject _menuPrefab) => {
				MainMenuCanvas.ShowMenu(_menuPrefab, StartGameLoadingFinished);
			});
		}

		/// <summary>
		/// Listeners are removed before the level starts so lobby updates do not reach the menu
		/// during loading.
		/// </summary>
		private void StartGameLoadingFinished(CustomMenu _menu) {
			RemoveMultiplayerListeners();
			MassNetworkManager.StartOfflineGameLevel(false, StartOfflineLevelSuccess, StartOfflineLevelError);
		}

		private void StartHost() {
		}

		private void OnDisable() {
			InputModuleManager.Instance.UnregisterActionHitTarget(new System.Action<AxisEventData>(this.AxisEvent));
			RemoveMultiplayerListeners();
		}

		/// <summary>
		/// Hides the active menus behind the loading background, shows the HUD, then moves to the
		/// HUD prefab and unloads the map and lobby menu once the transition ends.
		/// </summary>
		private void StartOfflineLevelSuccess() {
			MainMenuCanvas.HideAllActiveMenus(this, LoadingBackground.LoadingBackgroundMenu());
			MainMenuCanvas.ShowHudMenu();
			MainMenuCanvas.LoadMenuPrefab(MainMenuCanvas.GameHudMenuAsset, (GameObject _menuPrefab) => {
				MainMenuCanvas.TransitBetweenMenus(this, _menuPrefab,()=> {
					MainMenuCanvas.UnloadMapAndLobbyMenu();
				});
				IngameLoadingMenu.FinishLoading(BeginStartAction);
			});
		}

		/// <summary>
		/// Only ends the loading screen; LevelStarted stays set and the menu stays
		/// non-interactable.
		/// </summary>
		private void StartOfflineLevelError(int errorCode) {
			IngameLoadingMenu.FinishLoading(BeginStartAction);
		}
	}
}
