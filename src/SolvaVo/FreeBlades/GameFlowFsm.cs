/*
 * Serves as the central switch for game-flow transitions such as load, restart, menu, pause, game
 * over and summary. Each static entry point first invokes its static callback list, then, if an
 * enabled instance exists, calls a private method that may set a named state on the PlayMakerFSM
 * on the same object. Because the callbacks are static, listeners still run when no instance is
 * present; only the FSM step is skipped. Registration removes a handler before adding it, so
 * registering twice still means a single call. Some transitions also update
 * FreeBladesNetworkManager's current or target menu state before anything else.
 */
using System;
using UnityEngine;
using SolvaVo.Collections;

namespace SolvaVo.FreeBlades
{
	[RequireComponent(typeof(PlayMakerFSM))]
	public class GameFlowFsm : SingletonDestroyable<GameFlowFsm>
	{
		
		/// <summary>
		/// Claims the shared instance only if no other one holds it. OnDisable releases it only if
		/// this object is the holder, so disabling a duplicate leaves the active one in place.
		/// </summary>
		public void OnEnable()
		{
			if (instance == null) instance = this;
		}

		public void OnDisable()
		{
			if (this == instance)
			{
				instance = null;
			}
		}
		

		private PlayMakerFSM fsm;


		/// <summary>
		/// Caches the PlayMakerFSM on first access. If the component cannot be found, the getter
		/// keeps trying on later accesses.
		/// </summary>
		public PlayMakerFSM Fsm
		{
			get
			{
				if(fsm == null) fsm = GetComponent<PlayMakerFSM>();
				return fsm;
			}
		}

		/// <summary>
		/// Changing state is skipped quietly when no PlayMakerFSM is available.
		/// </summary>
		private void StartGameFlowFsmState(string state)
		{
			if (Fsm != null)
            {
				Fsm.SetState(state);
			}
        }


		// FSM STATES ---------------------------

		public const string FSM_STATE_CHOOSE_GAME_MODE = "Choose Game Mode"; // ! not in use now

		// transitions
		public const string FSM_STATE_RESTART_GAME = "Restart Game";
		/// <summary>
		/// These strings are passed to Fsm.SetState as state names, so they must match the state
		/// names defined in that FSM exactly.
		/// </summary>
		public const string FSM_STATE_LOAD_GAME = "Load Game";
		public const string FSM_STATE_MENU = "Menu";
		public const string FSM_STATE_GAME_OVER = "Game Over";


		private static System.Action<bool> actionLoadGame_;
		
		/// <summary>
		/// Runs only the load-game listeners with the given restart flag, without changing the FSM
		/// state.
		/// </summary>
		public static void ForceActionLoadGame(bool restart)
		{
			ActionLoadGame(restart);
		}

		private static void ActionLoadGame(bool restart)
		{
			actionLoadGame_?.Invoke(restart);
		}

		/// <summary>
		/// Removing the handler before adding it makes registration idempotent: calling this twice
		/// with the same delegate still yields one invocation per event.
		/// </summary>
		public static void RegisterActionLoadGame(System.Action<bool> _event)
		{
			actionLoadGame_ -= _event;
			actionLoadGame_ += _event;
		}

		public static void UnregisterActionLoadGame(System.Action<bool> _event)
		{
			actionLoadGame_ -= _event;
		}

		private static System.Action actionLoadingStarted_;

		public static void ActionLoadingStarted()
		{
			actionLoadingStarted_?.Invoke();
		}

		public static void RegisterActionLoadingStarted(System.Action _event)
		{
			actionLoadingStarted_ -= _event;
			actionLoadingStarted_ += _event;
		}

		public static void UnregisterActionLoadingStarted(System.Action _event)
		{
			actionLoadingStarted_ -= _event;
		}

		private static System.Action<bool> actionLoadingFinished_;

		public static void ActionLoadingFinished(bool restart)
		{
			actionLoadingFinished_?.Invoke(restart);
		}

		public static void RegisterActionLoadingFinished(System.Action<bool> _event)
		{
			actionLoadingFinished_ -= _event;
			actionLoadingFinished_ += _event;
		}

		public static void UnregisterActionLoadingFinished(System.Action<bool> _event)
		{
			actionLoadingFinished_ -= _event;
		}


		// restart game
		// ----------------------------------------------------------------------------
		public static void RestartGame()
		{
			// Listeners get restart = true before the instance check, so they run even when no
			// instance exists to switch the FSM.
			ActionLoadGame(true);
			if (Instance == null) return;

			Instance._RestartGame();
		}

		private void _RestartGame()
		{
			
			StartGameFlowFsmState(FSM_STATE_RESTART_GAME);
		}


		// load game
		// ----------------------------------------------------------------------------
		public static void LoadGame()
		{
			// Same sequence as RestartGame, but listeners get restart = false and the FSM goes to
			// the load state.
			ActionLoadGame(false);
			if (Instance == null) return;

			Instance._LoadGame();
		}

		private void _LoadGame()
		{
			
			StartGameFlowFsmState(FSM_STATE_LOAD_GAME);
		}


		// start menu
		// ----------------------------------------------------------------------------
		
		private static System.Action actionStartMenu_;
		public static void ForceActionStartMenu()
		{
			ActionStartMenu();
		}

		private static void ActionStartMenu()
		{
			actionStartMenu_?.Invoke();
		}

		public static void RegisterActionStartMenu(System.Action _event)
		{
			actionStartMenu_ -= _event;
			actionStartMenu_ += _event;
		}

		public static void UnregisterActionStartMenu(System.Action _event)
		{
			actionStartMenu_ -= _event;
		}

		public static void StartMenu()
		{
			// Menu listeners run first; the FSM switches to the menu state only if an instance
			// exists.
			ActionStartMenu();
			if (Instance == null) return;

			Instance._StartMenu();
		}

		private void _StartMenu()
		{
			
			StartGameFlowFsmState(FSM_STATE_MENU);
		}

		// start start menu
		// ----------------------------------------------------------------------------
		private static System.Action actionStartStartMenu_;
		private static void ActionStartStartMenu()
		{
			actionStartStartMenu_?.Invoke();
		}

		public static void RegisterActionStartStartMenu(System.Action _event)
		{
			actionStartStartMenu_ -= _event;
			actionStartStartMenu_ += _event;
		}

		public static void UnregisterActionStartStartMenu(System.Action _event)
		{
			actionStartStartMenu_ -= _event;
		}

		public static void StartStartMenu()
		{
			ActionStartStartMenu();
			if (Instance == null) return;

			Instance._StartStartMenu();
		}
        
		private void _StartStartMenu() {
		}

		/// <summary>
		/// No callback list is invoked here. Everything happens on the instance, so without one
		/// this call does nothing.
		/// </summary>
		public static void StartGameOver() {

			if (Instance == null) return;
			Instance._StartGameOver();
		}

        private void _StartGameOver() {
			// Sets the network target state to game over before the FSM enters its game-over
			// state.
			FreeBladesNetworkManager.SetTargetStateMenuGameOver();
			StartGameFlowFsmState(FSM_STATE_GAME_OVER);
        }

		// resume game
		// ----------------------------------------------------------------------------
		private static System.Action actionResumeGame_;
		private static void ActionResumeGame()
		{
			actionResumeGame_?.Invoke();
		}

		public static void RegisterActionResumeGame(System.Action _event)
		{
			actionResumeGame_ -= _event;
			actionResumeGame_ += _event;
		}

		public static void UnregisterActionResumeGame(System.Action _event)
		{
			actionResumeGame_ -= _event;
		}

		public static void ResumeGame()
		{
			ActionResumeGame();
			if (Instance == null) return;

			Instance._ResumeGame();
		}
        
		private void _ResumeGame() {
		}

		// pause game
		// ----------------------------------------------------------------------------
		private static System.Action actionPauseGame_;
		private static void ActionPauseGame()
		{
			actionPauseGame_?.Invoke();
		}

		public static void RegisterActionPauseGame(System.Action _event)
		{
			actionPauseGame_ -= _event;
			actionPauseGame_ += _event;
		}

		public static void UnregisterActionPauseGame(System.Action _event)
		{
			actionPauseGame_ -= _event;
		}

		public static void PauseGame()
		{
			ActionPauseGame();
			if (Instance == null) return;

			Instance._PauseGame();
		}
        
		private void _PauseGame() {
			// Listeners run before the menu time scale drops to 0, and only an existing instance
			// applies the time scale.
			TimeScaleManager.SetMenuTimeScale(0f);
		}



		// start game over menu
		// ----------------------------------------------------------------------------
		private static System.Action actionStartGameOverMenu_;
		private static void ActionStartGameOverMenu()
		{
			actionStartGameOverMenu_?.Invoke();
		}

		public static void RegisterActionStartGameOverMenu(System.Action _event)
		{
			actionStartGameOverMenu_ -= _event;
			actionStartGameOverMenu_ += _event;
		}

		public static void UnregisterActionStartGameOverMenu(System.Action _event)
		{
			actionStartGameOverMenu_ -= _event;
		}

		public static void StartGameOverMenu() {
			// Marks game over as the current network state before listeners run, and does so even
			// when no instance exists.
			FreeBladesNetworkManager.SetCurrentStateMenuGameOver();

			ActionStartGameOverMenu();
			if (Instance == null) return;

			Instance._StartGameOverMenu();
		}


		private void _StartGameOverMenu() {
		}

		// start summary menu
		// ----------------------------------------------------------------------------
		private static System.Action actionStartSummaryMenu_;
		private static void ActionStartSummaryMenu()
		{
			actionStartSummaryMenu_?.Invoke();
		}

		public static void RegisterActionStartSummaryMenu(System.Action _event)
		{
			actionStartSummaryMenu_ -= _event;
			actionStartSummaryMenu_ += _event;
		}

		public static void UnregisterActionStartSummaryMenu(System.Action _event)
		{
			actionStartSummaryMenu_ -= _event;
		}

		public static void StartSummaryMenu()
		{
			// Sets both the current and target network states to summary, then notifies listeners.
			FreeBladesNetworkManager.SetCurrentStateMenuSummary();
			FreeBladesNetworkManager.SetTargetStateMenuSummary();

			ActionStartSummaryMenu();
			if (Instance == null) return;

			Instance._StartSummaryMenu();
		}

		private void _StartSummaryMenu()
		{
		}
	}

}
