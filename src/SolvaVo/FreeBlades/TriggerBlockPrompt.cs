/*
 * Shows a block prompt by running a start cutscene on the named player while that player is inside
 * this trigger and not guarding. It hides the prompt with a stop cutscene on exit, on guard start
 * or on disable. The player is looked up on enable, and its guard start and stop events are
 * subscribed so the prompt follows guarding while the player stays inside. triggered records
 * presence, and promptVisible keeps start and stop cutscenes paired.
 */
using UnityEngine;

namespace SolvaVo.FreeBlades
{
	public class TriggerBlockPrompt : MonoBehaviour
	{
		[Tooltip("Start Cutscene")]
		public CutsceneBase startCutscene;
		[Tooltip("Stop Cutscene")]
		public CutsceneBase stopCutscene;
		[Tooltip("Player name for parry spinner")]
		public GamePlayer.PlayerName playerName;

		private bool isGuardStateActive;
		private bool triggered;
		private GamePlayer gamePlayer;
		private bool promptVisible;

		private void OnEnable()
		{
			if (gamePlayer == null)
			{
				// The lookup happens only here or lazily in Show/HidePrompt; listeners attach only
				// if the player exists at enable time.
				gamePlayer = GamePlayer.FindPlayerByName(playerName);
			}

			promptVisible = false;

			AddListeners();
		}

		private void OnDisable()
		{
			if (promptVisible)
			{
				if (gamePlayer != null)
				{
					promptVisible = false;
					CutsceneBase.StopCutscene(startCutscene);
					CutsceneBase.StartCutscene(stopCutscene, gamePlayer.gameObject);
				}
			}

			RemoveListeners();

			promptVisible = false;
			// Cleared so the next OnEnable looks the player up again and subscribes afresh.
			gamePlayer = null;
		}

		private void OnTriggerEnter(Collider other)
		{
			// Only the named player's collider counts.
			if (other.GetComponent<GamePlayer>() != gamePlayer)
			{
				return;
			}

			triggered = true;

			if (isGuardStateActive == false)
			{
				ShowPrompt();
			}
		}

		private void OnTriggerExit(Collider other)
		{
			if (other.GetComponent<GamePlayer>() != gamePlayer)
			{
				return;
			}

			HidePrompt();
			triggered = false;
		}

		private void HidePrompt()
		{
			if (promptVisible)
			{
				if (gamePlayer == null)
				{
					gamePlayer = GamePlayer.FindPlayerByName(playerName);
				}

				promptVisible = false;
				CutsceneBase.StopCutscene(startCutscene);
				CutsceneBase.StartCutscene(stopCutscene, gamePlayer.gameObject);
			}
		}

		private void ShowPrompt()
		{
			if (!promptVisible)
			{
				if (gamePlayer == null)
				{
					gamePlayer = GamePlayer.FindPlayerByName(playerName);
				}

				// Remote players get no prompt, and promptVisible stays false for them.
				if (GamePlayer.IsRemotePlayer(gamePlayer))
				{
					return;
				}

				promptVisible = true;
				CutsceneBase.StartCutscene(startCutscene, gamePlayer.gameObject);
			}
		}

		private void AddListeners()
		{
			GamePlayer gp = gamePlayer;

			if (gp == null)
			{
				return;
			}

			gp.RegisterActionStartGuardBlock(OnGuardStateStart);
			gp.RegisterActionStopGuardBlock(OnGuardStateStop);
		}

		private void RemoveListeners()
		{
			GamePlayer gp = gamePlayer;

			if (gp == null)
			{
				return;
			}

			gp.UnregisterActionStartGuardBlock(OnGuardStateStart);
			gp.UnregisterActionStopGuardBlock(OnGuardStateStop);
		}

		private void OnGuardStateStart()
		{
			// Guarding hides the prompt only while the player is inside, and stopping the guard
			// shows it again under the same condition.
			isGuardStateActive = true;

			if (triggered)
			{
				HidePrompt();
			}
		}

		private void OnGuardStateStop()
		{
			isGuardStateActive = false;

			if (triggered)
			{
				ShowPrompt();
			}
		}
	}
}
