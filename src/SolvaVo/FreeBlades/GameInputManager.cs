using System;
using UnityEngine;
using UnityEngine.EventSystems;
using BrataDor.InputControl;
using SolvaVo.Collections;
using SolvaVo.Networking;

namespace SolvaVo.FreeBlades
{
	/// <summary>
	/// Binds each member of the local party to a player input: the game input reading its devices,
	/// the hero it controls and its score. Heroes sit in character slots (controllableCharacters);
	/// a player switches to a free slot, asks the owner of a taken one, and two players asking for
	/// each other's slot swap. Also keeps the group score, damage taken and time.
	/// </summary>
	public class GameInputManager : SingletonDestroyable<GameInputManager>
	{
		public enum PlayerInputType
		{
			None,
			Pad,
			KeyboardAndMouse,
			Network,
		}

		public enum SwitchRequestState
		{
			START,
			STOP,
			UPDATE,
		}

		/// <summary>
		/// One player; id is the party member number.
		/// </summary>
		public class PlayerInput
		{
			public int id;
			/// <summary>
			/// Character slot this player asked its owner for, or -1.
			/// </summary>
			public int requestId = -1;
			public float requestTimer;
			public GameCharacter controlledCharacter;
			public GameInput gameInput;
			public GamePlayerScore gamePlayerScore;
			public PlayerInputType type;
			public bool showInfoAlways;
		}

		/// <summary>
		/// The heroes by character slot.
		/// </summary>
		public GameCharacter[] controllableCharacters = new GameCharacter[0];
		public GamePlayerScoreConfig gamePlayerScoreConfig;
		public PersonalStyleConfig personalStyleConfig;
		[SerializeField]
		private float skipTimerMax = 1f;
		[SerializeField]
		private float switchRequestTime = 3f;

		private readonly PlayerInput[] playerInputs = new PlayerInput[Party.PARTY_MEMBER_NUMBER_MAX];
		private GameGroupScore groupScore;
		private bool hideNotControlled = true;
		private float groupTime;

		private static Action<PlayerInput> eventAddPlayer;
		private static Action<PlayerInput> eventRemovePlayer;
		private static Action<PlayerInput> eventSwitchPlayer;
		private static Action<PlayerInput> eventShowPlayerInfo;
		private static Action<SwitchRequestState, PlayerInput> eventSwitchRequest;

		public override void Awake()
		{
			base.Awake();
			groupScore = new GameGroupScore(this);
		}

		private void Start()
		{
			Party.RegisterUpdateAction(RefreshPlayers);
			InputModuleManager.RegisterActionPlayerInputChange(ActionPlayerInputChange);
			Party party = MassPartyManager.GetLocalPartyWithoutInit();
			if (party != null)
			{
				RefreshPlayers(party);
			}
		}

		public override void OnDestroy()
		{
			Party.UnregisterUpdateAction(RefreshPlayers);
			InputModuleManager.UnregisterActionPlayerInputChange(ActionPlayerInputChange);
			for (int i = 0; i < playerInputs.Length; i++)
			{
				RemovePlayer(i);
			}
			base.OnDestroy();
		}

		/// <summary>
		/// Runs the scores, expires switch requests, toggles player info on its button and sends
		/// the played time once a second.
		/// </summary>
		private void Update()
		{
			float time = GameTimer.DeltaTime();
			Party party = MassPartyManager.GetLocalPartyWithoutInit();
			bool anyPlayer = false;

			foreach (PlayerInput playerInput in playerInputs)
			{
				if (playerInput == null)
				{
					continue;
				}

				anyPlayer = true;
				playerInput.gamePlayerScore.DoUpdate(time);

				if (playerInput.controlledCharacter == null && party != null)
				{
					SetControlledCharacter(playerInput, GamePlayer.FindPlayerByName(party.members[playerInput.id].playerName));
				}

				if (playerInput.requestId >= 0)
				{
					playerInput.requestTimer -= time;
					if (playerInput.requestTimer <= 0f)
					{
						StopSwitchRequest(playerInput);
					}
				}

				if (playerInput.gameInput != null && InputModuleManager.ButtonPressed(ButtonInputType.PlayerInfo, playerInput.gameInput.PadId))
				{
					eventShowPlayerInfo?.Invoke(playerInput);
				}
			}

			if (anyPlayer)
			{
				groupTime += time;
				if (groupTime >= 1f)
				{
					groupScore.AddTime(groupTime);
					groupTime = 0f;
				}
			}
		}

		public PlayerInput GetPlayerInput(int id)
		{
			return id >= 0 && id < playerInputs.Length ? playerInputs[id] : null;
		}

		public float GetSkipTimerMax()
		{
			return skipTimerMax;
		}

		#region Players

		/// <summary>
		/// Adds, updates or removes the player of every party member. A member's player name is
		/// the hero it controls.
		/// </summary>
		private void RefreshPlayers(Party party)
		{
			for (int i = 0; i < playerInputs.Length; i++)
			{
				PartyMember member = party.members[i];
				PlayerInputType type = PlayerInputType.None;
				if (member != null && member.IsControllerTypeRemote())
				{
					type = PlayerInputType.Network;
				}
				else if (member != null && member.IsControllerTypeLocal())
				{
					type = InputModuleManager.GetInputModuleType(member.controllerId) == InputModuleType.KeyboardAndMouse ? PlayerInputType.KeyboardAndMouse : PlayerInputType.Pad;
				}

				if (type == PlayerInputType.None)
				{
					RemovePlayer(i);
					continue;
				}

				PlayerInput playerInput = playerInputs[i];
				if (playerInput == null)
				{
					playerInput = new PlayerInput { id = i, type = type };
					playerInputs[i] = playerInput;
					playerInput.gamePlayerScore = new GamePlayerScore(playerInput, this);
					SetGameInput(playerInput, type, member.controllerId);
					SetControlledCharacter(playerInput, GamePlayer.FindPlayerByName(member.playerName));
					eventAddPlayer?.Invoke(playerInput);
				}
				else
				{
					SetGameInput(playerInput, type, member.controllerId);
					GamePlayer hero = GamePlayer.FindPlayerByName(member.playerName);
					if (hero != null && GetPlayerInputForGameCharacter(hero) == null)
					{
						SwitchCharacter(playerInput, hero, true);
					}
				}
			}
		}

		private void RemovePlayer(int id)
		{
			PlayerInput playerInput = playerInputs[id];
			if (playerInput == null)
			{
				return;
			}

			StopSwitchRequest(playerInput);
			SetControlledCharacter(playerInput, null);
			playerInput.gamePlayerScore.Destructor();
			if (playerInput.gameInput != null)
			{
				Destroy(playerInput.gameInput);
			}
			playerInputs[id] = null;
			eventRemovePlayer?.Invoke(playerInput);
		}

		/// <summary>
		/// A local player whose last used device changed between pad and keyboard gets the
		/// matching game input.
		/// </summary>
		private void ActionPlayerInputChange(int playerNumber, InputModuleType inputModuleType)
		{
			foreach (PlayerInput playerInput in playerInputs)
			{
				if (playerInput != null && playerInput.gameInput != null && playerInput.gameInput.PadId == playerNumber && inputModuleType != InputModuleType.None)
				{
					SetGameInput(playerInput, inputModuleType == InputModuleType.KeyboardAndMouse ? PlayerInputType.KeyboardAndMouse : PlayerInputType.Pad, playerNumber);
				}
			}
		}

		/// <summary>
		/// Local players get a game input component on this object reading the devices of their
		/// InputModuleManager player number; network players get none.
		/// </summary>
		private void SetGameInput(PlayerInput playerInput, PlayerInputType type, int padId)
		{
			playerInput.type = type;
			Type inputType = type == PlayerInputType.Pad ? typeof(GameInputPad) : type == PlayerInputType.KeyboardAndMouse ? typeof(GameInputKeyboardAndMouse) : null;
			if (playerInput.gameInput != null && playerInput.gameInput.GetType() != inputType)
			{
				Destroy(playerInput.gameInput);
				playerInput.gameInput = null;
			}

			if (playerInput.gameInput == null && inputType != null)
			{
				playerInput.gameInput = (GameInput)gameObject.AddComponent(inputType);
			}

			if (playerInput.gameInput != null)
			{
				playerInput.gameInput.PadId = padId;
				playerInput.gameInput.Player = playerInput.controlledCharacter;
			}
		}

		private static void SetControlledCharacter(PlayerInput playerInput, GameCharacter gameCharacter)
		{
			GameCharacter previous = playerInput.controlledCharacter;
			if (previous == gameCharacter)
			{
				return;
			}

			playerInput.controlledCharacter = gameCharacter;
			if (playerInput.gameInput != null)
			{
				playerInput.gameInput.Player = gameCharacter;
			}
			playerInput.gamePlayerScore.ChangeGameCharacter(previous, gameCharacter);
		}

		/// <summary>
		/// Moves the player to another hero. With showHide the old hero leaves the screen and the
		/// new one drops in at its place; a swap between two players keeps both heroes in play. The
		/// party member of a local player takes the hero's name, which the party sends on.
		/// </summary>
		private void SwitchCharacter(PlayerInput playerInput, GameCharacter gameCharacter, bool showHide)
		{
			GamePlayer previous = playerInput.controlledCharacter as GamePlayer;
			SetControlledCharacter(playerInput, gameCharacter);

			GamePlayer next = gameCharacter as GamePlayer;
			if (showHide && hideNotControlled)
			{
				if (previous != null && previous.CanSwitchHideStart())
				{
					CutsceneBase.StartCutscene(previous.switchHideCutscene, previous.gameObject);
				}
				if (next != null && next.CanSwitchShowStart())
				{
					CutsceneBase.StartCutscene(next.switchShowCutscene, next.gameObject, previous != null ? previous.gameObject : null);
				}
			}

			Party party = MassPartyManager.GetLocalPartyWithoutInit();
			if (next != null && party != null && party.members[playerInput.id].IsControllerTypeLocal() && party.members[playerInput.id].playerName != next.playerName)
			{
				party.ChangePlayerName(playerInput.id, next.playerName);
			}

			SynchronizeGamePlayerAuthority();
			eventSwitchPlayer?.Invoke(playerInput);
		}

		private int GetCharacterSlot(GameCharacter gameCharacter)
		{
			return gameCharacter == null ? -1 : Array.IndexOf(controllableCharacters, gameCharacter);
		}

		/// <summary>
		/// The first living hero after slot that no player controls, or -1.
		/// </summary>
		private int GetAvailableGameCharacterPosition(int slot)
		{
			for (int i = 1; i <= controllableCharacters.Length; i++)
			{
				int position = (slot + i) % controllableCharacters.Length;
				GameCharacter gameCharacter = controllableCharacters[position];
				if (gameCharacter != null && gameCharacter.IsAlive() && GetPlayerInputForGameCharacter(gameCharacter) == null)
				{
					return position;
				}
			}
			return -1;
		}

		#endregion

		#region Queries

		public static GameCharacter GetGameCharacter(int slot)
		{
			GameInputManager manager = InstanceOnDisable;
			if (manager == null || slot < 0 || slot >= manager.controllableCharacters.Length)
			{
				return null;
			}
			return manager.controllableCharacters[slot];
		}

		public static PlayerInput GetPlayerInputForGameCharacter(GameCharacter gameCharacter)
		{
			GameInputManager manager = InstanceOnDisable;
			if (manager == null || gameCharacter == null)
			{
				return null;
			}

			foreach (PlayerInput playerInput in manager.playerInputs)
			{
				if (playerInput != null && playerInput.controlledCharacter == gameCharacter)
				{
					return playerInput;
				}
			}
			return null;
		}

		public static PlayerInput GetPlayerInputForGameCharacter(int slot)
		{
			return GetPlayerInputForGameCharacter(GetGameCharacter(slot));
		}

		/// <summary>
		/// The game input of the player controlling the character; null for network players and
		/// characters nobody controls.
		/// </summary>
		public static GameInput GetGameCharacterController(GameCharacter gameCharacter)
		{
			PlayerInput playerInput = GetPlayerInputForGameCharacter(gameCharacter);
			return playerInput != null ? playerInput.gameInput : null;
		}

		public static bool IsUsedByController(GamePlayer gamePlayer)
		{
			return GetPlayerInputForGameCharacter(gamePlayer) != null;
		}

		/// <summary>
		/// Gameplay cutscenes turn the global game input off while they run.
		/// </summary>
		public static bool IsGameplayCutsceneActive()
		{
			return !GameConfig.IsGlobalGameInputEnabled();
		}

		#endregion

		#region Switching

		/// <summary>
		/// Switches the player to the hero in slot. A client sends the request to the server, which
		/// decides and tells every client how it was resolved: a free living hero is taken (type
		/// 0), a dead one is passed over for the next free one (type 3), a hero whose player asked
		/// for ours is swapped (type 1), and any other taken hero is asked for (type 2).
		/// </summary>
		public static void ChangeGameCharacterToSlot(int playerInputId, int slot, bool request)
		{
			GameInputManager manager = InstanceOnDisable;
			PlayerInput playerInput = manager != null ? manager.GetPlayerInput(playerInputId) : null;
			GameCharacter target = GetGameCharacter(slot);
			if (playerInput == null || target == null || target == playerInput.controlledCharacter)
			{
				return;
			}

			GamePlayer current = playerInput.controlledCharacter as GamePlayer;
			if (current != null && !current.CanStartSwitchGameCharacter())
			{
				return;
			}

			if (request && MassPartyManager.IsClientOnly())
			{
				FreeBladesNetworkPlayer.ChangeGameCharacterToSlot(SynchronizationType.FromLocalPlayer, playerInputId, slot);
				return;
			}

			PlayerInput owner = GetPlayerInputForGameCharacter(target);
			if (owner == null && target.IsAlive())
			{
				ChangeGameCharacterToSlotType0(playerInputId, slot);
				FreeBladesNetworkPlayer.ChangeGameCharacterToSlotType0(SynchronizationType.FromServerOnly, playerInputId, slot);
			}
			else if (owner == null)
			{
				int position = manager.GetAvailableGameCharacterPosition(slot);
				if (position >= 0)
				{
					ChangeGameCharacterToSlotType3(playerInputId, position);
					FreeBladesNetworkPlayer.ChangeGameCharacterToSlotType3(SynchronizationType.FromServerOnly, playerInputId, position);
				}
			}
			else if (owner.requestId >= 0 && owner.requestId == manager.GetCharacterSlot(playerInput.controlledCharacter))
			{
				ChangeGameCharacterToSlotType1(playerInputId, owner.id);
				FreeBladesNetworkPlayer.ChangeGameCharacterToSlotType1(SynchronizationType.FromServerOnly, playerInputId, owner.id);
			}
			else
			{
				ChangeGameCharacterToSlotType2(playerInputId, slot);
				FreeBladesNetworkPlayer.ChangeGameCharacterToSlotType2(SynchronizationType.FromServerOnly, playerInputId, slot);
			}
		}

		/// <summary>
		/// Takes the free hero in characterSlot.
		/// </summary>
		public static void ChangeGameCharacterToSlotType0(int playerInputId, int characterSlot)
		{
			TakeFreeCharacter(playerInputId, characterSlot);
		}

		/// <summary>
		/// Swaps heroes with the player nextCharacterSlotPlayerId, ending both requests.
		/// </summary>
		public static void ChangeGameCharacterToSlotType1(int playerInputId, int nextCharacterSlotPlayerId)
		{
			GameInputManager manager = InstanceOnDisable;
			PlayerInput playerInput = manager != null ? manager.GetPlayerInput(playerInputId) : null;
			PlayerInput other = manager != null ? manager.GetPlayerInput(nextCharacterSlotPlayerId) : null;
			if (playerInput == null || other == null)
			{
				return;
			}

			StopSwitchRequest(playerInput);
			StopSwitchRequest(other);
			GameCharacter mine = playerInput.controlledCharacter;
			GameCharacter theirs = other.controlledCharacter;
			SetControlledCharacter(other, null);
			manager.SwitchCharacter(playerInput, theirs, false);
			manager.SwitchCharacter(other, mine, false);
		}

		/// <summary>
		/// Asks the owner of the hero in nextCharacterSlot for it; asking again refreshes the
		/// request.
		/// </summary>
		public static void ChangeGameCharacterToSlotType2(int playerInputId, int nextCharacterSlot)
		{
			GameInputManager manager = InstanceOnDisable;
			PlayerInput playerInput = manager != null ? manager.GetPlayerInput(playerInputId) : null;
			if (playerInput == null)
			{
				return;
			}

			playerInput.requestTimer = manager.switchRequestTime;
			if (playerInput.requestId == nextCharacterSlot)
			{
				eventSwitchRequest?.Invoke(SwitchRequestState.UPDATE, playerInput);
				return;
			}

			StopSwitchRequest(playerInput);
			playerInput.requestId = nextCharacterSlot;
			eventSwitchRequest?.Invoke(SwitchRequestState.START, playerInput);
		}

		/// <summary>
		/// Takes the free hero at availableGameCharacterPosition, found in place of a dead one.
		/// </summary>
		public static void ChangeGameCharacterToSlotType3(int playerInputId, int availableGameCharacterPosition)
		{
			TakeFreeCharacter(playerInputId, availableGameCharacterPosition);
		}

		private static void TakeFreeCharacter(int playerInputId, int slot)
		{
			GameInputManager manager = InstanceOnDisable;
			PlayerInput playerInput = manager != null ? manager.GetPlayerInput(playerInputId) : null;
			GameCharacter gameCharacter = GetGameCharacter(slot);
			if (playerInput != null && gameCharacter != null)
			{
				StopSwitchRequest(playerInput);
				manager.SwitchCharacter(playerInput, gameCharacter, true);
			}
		}

		private static void StopSwitchRequest(PlayerInput playerInput)
		{
			if (playerInput.requestId >= 0)
			{
				eventSwitchRequest?.Invoke(SwitchRequestState.STOP, playerInput);
				playerInput.requestId = -1;
			}
		}

		/// <summary>
		/// While on, a hero that loses its player leaves the screen and a hero that gains one drops
		/// in; turning it on sends the idle heroes away at once.
		/// </summary>
		public static void EnableHideNotControlled(bool enable)
		{
			GameInputManager manager = InstanceOnDisable;
			if (manager == null)
			{
				return;
			}

			manager.hideNotControlled = enable;
			if (enable)
			{
				foreach (GameCharacter gameCharacter in manager.controllableCharacters)
				{
					GamePlayer gamePlayer = gameCharacter as GamePlayer;
					if (gamePlayer != null && !IsUsedByController(gamePlayer) && gamePlayer.CanHideGameCharacterWithoutController())
					{
						CutsceneBase.StartCutscene(gamePlayer.switchHideCutscene, gamePlayer.gameObject);
					}
				}
			}
		}

		/// <summary>
		/// Brings a player's hero back on screen next to another player's hero; the server decides
		/// and every client does it.
		/// </summary>
		public static void ForceShowPlayerOnScreen(ITargetable playerCharacter)
		{
			GamePlayer gamePlayer = playerCharacter as GamePlayer;
			PlayerInput playerInput = GetPlayerInputForGameCharacter(gamePlayer);
			if (playerInput == null)
			{
				return;
			}

			if (!FreeBladesNetworkPlayer.NetworkGameInputManagerForceShowPlayerOnScreen(SynchronizationType.FromServerOnly, gamePlayer, (short)playerInput.id))
			{
				SynchronizeForceShowPlayerOnScreen(gamePlayer, (short)playerInput.id);
			}
		}

		public static void SynchronizeForceShowPlayerOnScreen(GamePlayer nextGamePlayer, short playerInputId)
		{
			GameInputManager manager = InstanceOnDisable;
			if (manager == null || nextGamePlayer == null)
			{
				return;
			}

			GameObject target = null;
			foreach (PlayerInput playerInput in manager.playerInputs)
			{
				if (playerInput != null && playerInput.id != playerInputId && playerInput.controlledCharacter != null && playerInput.controlledCharacter.IsActive() && playerInput.controlledCharacter.IsAlive())
				{
					target = playerInput.controlledCharacter.gameObject;
					break;
				}
			}

			nextGamePlayer.SwitchHideStart();
			nextGamePlayer.SwitchHideEnd();
			CutsceneBase.StartCutscene(nextGamePlayer.switchShowCutscene, nextGamePlayer.gameObject, target);
		}

		/// <summary>
		/// Claims network authority over the heroes that this machine's players control.
		/// </summary>
		public static void SynchronizeGamePlayerAuthority()
		{
			GameInputManager manager = InstanceOnDisable;
			if (manager == null)
			{
				return;
			}

			foreach (PlayerInput playerInput in manager.playerInputs)
			{
				if (playerInput != null && playerInput.gameInput != null && playerInput.controlledCharacter != null)
				{
					FreeBladesNetworkPlayer.AssignLocalGamePlayerAuthority(SynchronizationType.FromLocalPlayer, playerInput.controlledCharacter.gameObject);
				}
			}
		}

		#endregion

		#region Group score

		public static void AddGroupScore(int score)
		{
			InstanceOnDisable?.groupScore.AddScore(score);
		}

		public static int GetGroupScore()
		{
			return InstanceOnDisable != null ? InstanceOnDisable.groupScore.Score() : 0;
		}

		public static void AddDamageTaken(int damageTaken)
		{
			InstanceOnDisable?.groupScore.AddDamageTaken(damageTaken);
		}

		public static int GetDamageTaken()
		{
			return InstanceOnDisable != null ? InstanceOnDisable.groupScore.DamageTaken() : 0;
		}

		public static int GetTime()
		{
			return InstanceOnDisable != null ? InstanceOnDisable.groupScore.Time() : 0;
		}

		public static void LoadCheckpointGroupScore(int score)
		{
			InstanceOnDisable?.groupScore.LoadCheckpointScore(score);
		}

		public static void LoadCheckpointDamageTaken(int damageTaken)
		{
			InstanceOnDisable?.groupScore.LoadCheckpointDamageTaken(damageTaken);
		}

		public static void LoadCheckpointTime(int time)
		{
			InstanceOnDisable?.groupScore.LoadCheckpointTime(time);
		}

		public static void GroupScoreSynchronizeAddScore(int score)
		{
			InstanceOnDisable?.groupScore.SynchronizeAddScore(score);
		}

		public static void GroupScoreSynchronizeAddDamageTaken(int damageTaken)
		{
			InstanceOnDisable?.groupScore.SynchronizeAddDamageTaken(damageTaken);
		}

		public static void GroupScoreSynchronizeAddTime(float time)
		{
			InstanceOnDisable?.groupScore.SynchronizeAddTime(time);
		}

		#endregion

		#region Player score

		private static GamePlayerScore GetScore(GameInput gameInput)
		{
			GameInputManager manager = InstanceOnDisable;
			if (manager != null && gameInput != null)
			{
				foreach (PlayerInput playerInput in manager.playerInputs)
				{
					if (playerInput != null && playerInput.gameInput == gameInput)
					{
						return playerInput.gamePlayerScore;
					}
				}
			}
			return null;
		}

		private static GamePlayerScore GetScore(int playerId)
		{
			PlayerInput playerInput = InstanceOnDisable != null ? InstanceOnDisable.GetPlayerInput(playerId) : null;
			return playerInput != null ? playerInput.gamePlayerScore : null;
		}

		public static void AddRageDamageConstant(GameInput gameInput, IWeaponHitboxOwner target, float damage)
		{
			GetScore(gameInput)?.AddRageDamageConstant(target, damage);
		}

		public static void AddRageDamagePercent(GameInput gameInput, IWeaponHitboxOwner target, float ragePercent)
		{
			GetScore(gameInput)?.AddRageDamagePercent(target, ragePercent);
		}

		public static void NetworkSetScore(int playerId, int score)
		{
			GetScore(playerId)?.NetworkSetScore(score);
		}

		public static void NetworkSetRage(int playerId, float rage)
		{
			GetScore(playerId)?.NetworkSetRage(rage);
		}

		public static void NetworkSetComboCounter(int playerId, int comboCounter)
		{
			GetScore(playerId)?.NetworkSetComboCounter(comboCounter);
		}

		public static void NetworkSetContinueCount(int playerId, int continueCount)
		{
			GetScore(playerId)?.NetworkSetContinueCount(continueCount);
		}

		public static void NetworkSetDamageTaken(int playerId, float damageTaken)
		{
			GetScore(playerId)?.NetworkSetDamageTaken(damageTaken);
		}

		public static void NetworkSetPersonalStylePoints(int playerId, float stylePoints, int scorePoints)
		{
			GetScore(playerId)?.NetworkSetPersonalStylePoints(stylePoints, scorePoints);
		}

		public static void NetworkSetPersonalStyleMultiplier(int playerId, float styleMultiplier)
		{
			GetScore(playerId)?.NetworkSetPersonalStyleMultiplier(styleMultiplier);
		}

		public static void NetworkResetRageTime(int playerId)
		{
			GetScore(playerId)?.NetworkResetRageTime();
		}

		#endregion

		#region Events

		public static void RegisterEventAddPlayer(Action<PlayerInput> _event)
		{
			eventAddPlayer -= _event;
			eventAddPlayer += _event;
		}

		public static void UnregisterEventAddPlayer(Action<PlayerInput> _event)
		{
			eventAddPlayer -= _event;
		}

		public static void RegisterEventRemovePlayer(Action<PlayerInput> _event)
		{
			eventRemovePlayer -= _event;
			eventRemovePlayer += _event;
		}

		public static void UnregisterEventRemovePlayer(Action<PlayerInput> _event)
		{
			eventRemovePlayer -= _event;
		}

		public static void RegisterEventSwitchPlayer(Action<PlayerInput> _event)
		{
			eventSwitchPlayer -= _event;
			eventSwitchPlayer += _event;
		}

		public static void UnregisterEventSwitchPlayer(Action<PlayerInput> _event)
		{
			eventSwitchPlayer -= _event;
		}

		public static void RegisterEventSwitchRequest(Action<SwitchRequestState, PlayerInput> _event)
		{
			eventSwitchRequest -= _event;
			eventSwitchRequest += _event;
		}

		public static void UnregisterEventSwitchRequest(Action<SwitchRequestState, PlayerInput> _event)
		{
			eventSwitchRequest -= _event;
		}

		public static void RegisterEventShowPlayerInfo(Action<PlayerInput> _event)
		{
			eventShowPlayerInfo -= _event;
			eventShowPlayerInfo += _event;
		}

		public static void UnregisterEventShowPlayerInfo(Action<PlayerInput> _event)
		{
			eventShowPlayerInfo -= _event;
		}

		#endregion
	}
}
