/*
 * Local two-player character-select lobby. On enable, slot 0 is bound to input 0 on field 0, and
 * other inputs claim the next free slot with Join. Each player moves a highlight across two fields
 * and selects one. Once every assigned player has selected, a five-second countdown runs, and
 * Submit on input 0 cuts a second off it. StartLevel makes the canvas non-interactive, which stops
 * Update. The PlayerPositions slot index is the player id passed to the fields.
 */
using System;
using SolvaVo.Collections;
using SolvaVo.Networking;
using ProjectBrataDor.Utils;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace SolvaVo.FreeBlades
{
	public class OfflineMatchLobbyMenu : StandardMenuView
	{
		[Serializable]
		public class PlayerPosition
		{
			public int Input;

			public int Position;

			public bool Assigned;

			private float AnalogRawLeft;

			private float AnalogRawRight;

			/// <summary>
			/// Edge detection with hysteresis on a negated stick X. Returns true once when the
			/// reading crosses 0.5 from a stored value of 0.2 or less, and re-arms only after it
			/// drops to 0.2 or less. Example: readings 0.1, 0.6, 0.7, 0.3, 0.1, 0.6 return true
			/// only at the first and last 0.6.
			/// </summary>
			public bool AnalogLeftDown()
			{
				float leftStickX = -InputModuleManager.GetLeftStickX(Input);
				if (AnalogRawLeft <= 0.2f && leftStickX >= 0.5f)
				{
					AnalogRawLeft = leftStickX;
					return true;
				}
				if (AnalogRawLeft >= 0.5f && leftStickX <= 0.2f)
				{
					AnalogRawLeft = leftStickX;
				}
				return false;
			}

			/// <summary>
			/// Same hysteresis as AnalogLeftDown, but on the positive stick X.
			/// </summary>
			public bool AnalogRightDown()
			{
				float leftStickX = InputModuleManager.GetLeftStickX(Input);
				if (AnalogRawRight <= 0.2f && leftStickX >= 0.5f)
				{
					AnalogRawRight = leftStickX;
					return true;
				}
				if (AnalogRawRight >= 0.5f && leftStickX <= 0.2f)
				{
					AnalogRawRight = leftStickX;
				}
				return false;
			}
		}

		[Serializable]
		public class JoinInfo
		{
			[Tooltip("obiekt główny tekstu disablowany i enablowany w zależności czy są dodatkowe controllery")]
			public GameObject parent;

			[Tooltip("keyImage aby zmieniać w zależności od pada image")]
			public KeyImage keyImage;
		}

		private const int MaxAllowedPlayers = 2;

		private const int MaxAllowedInputs = 2;

		public static string offlineLevelNameLoaded;

		private const int TimerCountTime = 5;

		private float timer;

		private int TimmerLastSecound;

		public PlayerPosition[] PlayerPositions;

		public PlayerSelectField[] Fields;

		public GameObject Timer;

		public GameObject NoTimer;

		public TextMeshProUGUI TimerText;

		private const int ExamplePlayerId = 0;

		private bool LevelStarted;

		private IngameLoadingMenu.LoadingAction BeginStartAction;

		private CustomMenu StargGameLoadingMenu;

		[Tooltip("tekst join jak jest jakiś pad, który może być podłączony")]
		public JoinInfo joinInfo;

		/// <summary>
		/// Device whose join hint is shown; -1 means none. It lets EnableJoinInfo skip repeat
		/// updates for the same pad.
		/// </summary>
		private int joinPlayerNumber = -1;

		public override void RefreshMenu()
		{
		}

		private void OnEnable()
		{
			DisableJoinInfo();
			LevelStarted = false;
			timer = 5f;
			Timer.SetActive(value: false);
			NoTimer.SetActive(value: true);
			// Loops over Fields.Length, so PlayerPositions must be at least as long as Fields.
			// Fields beyond the first two are hidden.
			for (int i = 0; i < Fields.Length; i++)
			{
				PlayerPositions[i].Position = 0;
				PlayerPositions[i].Input = 0;
				PlayerPositions[i].Assigned = false;
				if (i < 2)
				{
					Fields[i].gameObject.SetActive(value: true);
					Fields[i].RemoveAllHighlights();
					Fields[i].Unselect();
				}
				else
				{
					Fields[i].gameObject.SetActive(value: false);
				}
			}
			PlayerPositions[0].Input = 0;
			PlayerPositions[0].Assigned = true;
			Highlight(0, 0);
			SingletonDestroyable<InputModuleManager>.Instance.RegisterActionHitTarget(AxisEvent);
		}

		public override void ShowMenuEnd()
		{
			base.ShowMenuEnd();
			for (int i = 0; i < Fields.Length; i++)
			{
				if (Fields[i].gameObject.activeSelf)
				{
					Fields[i].Refresh();
				}
			}
		}

		private void Update()
		{
			// Once StartLevel disables interaction, no input, join or countdown is processed.
			if (!AllowUpdate() || !canvasGroup.interactable || LevelStarted)
			{
				return;
			}
			UpdateJoinInfo();
			for (int i = 0; i < 2; i++)
			{
				if (PlayerPositions[i].Assigned)
				{
					PlayerInputUpdate(i);
				}
			}
			// Any device not already bound to an assigned slot can join by pressing Join.
			for (int j = 0; j < SingletonDestroyable<InputModuleManager>.Instance.playerNumberMax; j++)
			{
				if (!InputModuleManager.ButtonPressed("Join", j))
				{
					continue;
				}
				bool alreadyJoined = false;
				for (int k = 0; k < 2; k++)
				{
					if (PlayerPositions[k].Assigned && PlayerPositions[k].Input == j)
					{
						alreadyJoined = true;
						break;
					}
				}
				if (!alreadyJoined)
				{
					AssignNextPlayer(j);
				}
			}
			if (AllSelected)
			{
				// A freshly shown timer starts at 5, with the last second set to 6 so that the
				// first displayed 5 plays the tick.
				if (!Timer.activeSelf)
				{
					timer = 5f;
					Timer.SetActive(value: true);
					NoTimer.SetActive(value: false);
					TimmerLastSecound = 6;
				}
				if (InputModuleManager.ButtonPressed("Submit", 0))
				{
					timer -= 1f;
				}
				timer -= Time.unscaledDeltaTime;
				// Example: timer 4.98 gives 5, which is below 6, so the tick plays once. Later
				// 3.99 gives 4 and ticks again. 0 never ticks.
				int secondsLeft = Mathf.CeilToInt(Mathf.Clamp(timer, 0f, 5f));
				if (secondsLeft < TimmerLastSecound && secondsLeft > 0)
				{
					TimmerLastSecound = secondsLeft;
					MenuSounds.PlaySound("CharacterSelectCounter");
				}
				TimerText.text = secondsLeft.ToString();
				// Returning here skips the Cancel check in the same frame.
				if (timer <= 0f)
				{
					StartLevel();
					return;
				}
			}
			else if (Timer.activeSelf)
			{
				Timer.SetActive(value: false);
				NoTimer.SetActive(value: true);
			}
			if (InputModuleManager.ButtonPressed("Cancel", 0))
			{
				Back();
			}
		}

		/// <summary>
		/// Fills the first unassigned slot and places it on the first field with no player, falling
		/// back to field 0. Hiding the timer forces a fresh countdown. Returns false when both
		/// slots are taken.
		/// </summary>
		public bool AssignNextPlayer(int InputId)
		{
			for (int i = 0; i < 2; i++)
			{
				if (PlayerPositions[i].Assigned)
				{
					continue;
				}
				PlayerPositions[i].Assigned = true;
				PlayerPositions[i].Input = InputId;
				int freeField = 0;
				for (int j = 0; j < 2; j++)
				{
					if (!Fields[j].HasAnyPlayer)
					{
						freeField = j;
						break;
					}
				}
				PlayerPositions[i].Position = freeField;
				Highlight(PlayerPositions[i].Position, i);
				Timer.SetActive(value: false);
				NoTimer.SetActive(value: true);
				return true;
			}
			return false;
		}

		public void RemovePlayer(int playerId)
		{
			PlayerPositions[playerId].Assigned = false;
			PlayerPositions[playerId].Position = 0;
			PlayerPositions[playerId].Input = 0;
		}

		/// <summary>
		/// Submit selects an unselected field. Cancel for players other than 0 toggles their
		/// selection, while player 0's Cancel goes through Back. A player who has selected their
		/// field cannot move. Left wins over right in the same frame, and Position stays between 0
		/// and 1.
		/// </summary>
		private void PlayerInputUpdate(int playerId)
		{
			if (InputModuleManager.ButtonPressed("Submit", PlayerPositions[playerId].Input) && !Fields[PlayerPositions[playerId].Position].isSelected)
			{
				Select(playerId);
				return;
			}
			if (playerId != 0 && InputModuleManager.ButtonPressed("Cancel", PlayerPositions[playerId].Input) && Fields[PlayerPositions[playerId].Position].isSelected)
			{
				Select(playerId);
				return;
			}
			if (Fields[PlayerPositions[playerId].Position].PlayerSelected == playerId)
			{
				return;
			}
			if (InputModuleManager.ButtonPressed("Move Left", PlayerPositions[playerId].Input) || PlayerPositions[playerId].AnalogLeftDown())
			{
				if (PlayerPositions[playerId].Position > 0)
				{
					PlayerPositions[playerId].Position--;
					Highlight(PlayerPositions[playerId].Position, playerId);
				}
			}
			else if ((InputModuleManager.ButtonPressed("Move Right", PlayerPositions[playerId].Input) || PlayerPositions[playerId].AnalogRightDown()) && PlayerPositions[playerId].Position < 1)
			{
				PlayerPositions[playerId].Position++;
				Highlight(PlayerPositions[playerId].Position, playerId);
			}
		}

		/// <summary>
		/// Toggles a selection: selects the field if it is free, unselects it if this player holds
		/// it, and does nothing if another player holds it.
		/// </summary>
		public void Select(int playerId)
		{
			int position = PlayerPositions[playerId].Position;
			if (!Fields[position].isSelected)
			{
				MenuSounds.PlaySound("CharacterSelect");
				Fields[position].Select(playerId, PlayerPositions[playerId].Input);
			}
			else if (Fields[position].PlayerSelected == playerId)
			{
				MenuSounds.PlaySound("ButtonBack");
				Fields[position].Unselect();
			}
		}

		/// <summary>
		/// Clears this player's highlight from every other field, so each player highlights exactly
		/// one field.
		/// </summary>
		public void Highlight(int id, int playerId)
		{
			for (int i = 0; i < Fields.Length; i++)
			{
				if (i != id)
				{
					Fields[i].RemovePlayerHighlight(playerId);
				}
			}
			Fields[id].AddPlayerHighlight(playerId);
		}

		/// <summary>
		/// Mouse input drives player 0. A click on a taken field is ignored while player 0 holds no
		/// selection, and clicking player 0's own selected field does nothing. Otherwise player 0
		/// releases any current selection, moves to the clicked field and selects it, which only
		/// succeeds if that field is free.
		/// </summary>
		public void OnMouseClick(int id)
		{
			if (Fields[id].isSelected && Fields[PlayerPositions[0].Position].PlayerSelected != 0)
			{
				return;
			}
			if (Fields[PlayerPositions[0].Position].PlayerSelected == 0)
			{
				if (id == PlayerPositions[0].Position)
				{
					return;
				}
				Select(0);
			}
			PlayerPositions[0].Position = id;
			Highlight(PlayerPositions[0].Position, 0);
			Select(0);
		}

		/// <summary>
		/// True when at least one slot is assigned and every assigned slot's field reports that
		/// slot as its selecting player.
		/// </summary>
		private bool AllSelected
		{
			get
			{
				bool allSelected = true;
				bool anyAssigned = false;
				for (int i = 0; i < PlayerPositions.Length; i++)
				{
					if (PlayerPositions[i].Assigned)
					{
						anyAssigned = true;
						if (Fields[PlayerPositions[i].Position].PlayerSelected != i)
						{
							allSelected = false;
						}
					}
				}
				return anyAssigned && allSelected;
			}
		}

		private void AxisEvent(AxisEventData axisEventData)
		{
		}

		public void StartLevel()
		{
			canvasGroup.interactable = false;
		}

		/// <summary>
		/// With a selection held, player 0's Back only releases it, and Select plays the back
		/// sound. Without one, only the sound plays.
		/// </summary>
		public void Back()
		{
			if (Fields[PlayerPositions[0].Position].PlayerSelected == 0)
			{
				Select(0);
			}
			else
			{
				MenuSounds.PlaySound("ButtonBack");
			}
		}

		private void BeginStartAnimation()
		{
			BeginStartAction = new IngameLoadingMenu.LoadingAction(0f);
			IngameLoadingMenu.BeginLoading(BeginStartAction);
		}

		private void StargGameLoadingFinished(CustomMenu _menu)
		{
			StargGameLoadingMenu = _menu;
		}

		private void StartHost()
		{
		}

		public void DisableJoinInfo()
		{
			joinPlayerNumber = -1;
			MassUtils.SetActive(joinInfo.parent, value: false);
		}

		public void EnableJoinInfo(int padId)
		{
			if (joinPlayerNumber != padId)
			{
				joinPlayerNumber = padId;
				MassUtils.SetActive(joinInfo.parent, value: true);
				if (joinInfo.keyImage != null)
				{
					joinInfo.keyImage.SetPlayerNumber(padId);
				}
			}
		}

		/// <summary>
		/// Shows the join hint for the first device that is not bound to an assigned slot and whose
		/// input module type is nonzero; otherwise hides the hint.
		/// </summary>
		public void UpdateJoinInfo()
		{
			for (int i = 0; i < SingletonDestroyable<InputModuleManager>.Instance.playerNumberMax; i++)
			{
				bool isAssigned = false;
				for (int j = 0; j < 2; j++)
				{
					if (PlayerPositions[j].Assigned && PlayerPositions[j].Input == i)
					{
						isAssigned = true;
						break;
					}
				}
				if (!isAssigned && InputModuleManager.GetInputModuleType(i) != 0)
				{
					EnableJoinInfo(i);
					return;
				}
			}
			DisableJoinInfo();
		}

		private void OnDisable()
		{
			SingletonDestroyable<InputModuleManager>.Instance.UnregisterActionHitTarget(AxisEvent);
			RemoveStartOfflineLevelListeners();
		}

		/// <summary>
		/// Handlers are registered by message id and removed on disable or after either handler
		/// runs, so each fires at most once per registration.
		/// </summary>
		private void AddStartOfflineLevelListeners()
		{
			MassNetworkManager.RegisterHandler(25, StartOfflineLevelSuccess);
			MassNetworkManager.RegisterHandler(24, StartOfflineLevelError);
		}

		private void RemoveStartOfflineLevelListeners()
		{
			MassNetworkManager.UnregisterHandler(25, StartOfflineLevelSuccess);
			MassNetworkManager.UnregisterHandler(24, StartOfflineLevelError);
		}

		/// <summary>
		/// Shows the HUD, hides the background and the stored loading menu, then ends the loading
		/// action started in BeginStartAnimation.
		/// </summary>
		private void StartOfflineLevelSuccess(EngineMessage msg)
		{
			DeveloperLog.LogWarning("StartOfflineLevelSuccess");
			MainMenuCanvas.ShowHudMenu();
			MainMenuCanvas.HideMenu(MenuBackground.Instance);
			MainMenuCanvas.HideMenu(StargGameLoadingMenu);
			IngameLoadingMenu.FinishLoading(BeginStartAction);
			RemoveStartOfflineLevelListeners();
		}

		private void StartOfflineLevelError(EngineMessage msg)
		{
			// The message must be an ErrorEngineMessage; its code and text are logged before
			// loading is ended.
			ErrorEngineMessage errorEngineMessage = msg as ErrorEngineMessage;
			int errorCode = errorEngineMessage.errorCode;
			string errorText = errorEngineMessage.errorText;
			DeveloperLog.LogError("StartOfflineLevelError errorCode: " + errorCode + " errorText: " + errorText);
			IngameLoadingMenu.FinishLoading(BeginStartAction);
			RemoveStartOfflineLevelListeners();
		}
	}
}
