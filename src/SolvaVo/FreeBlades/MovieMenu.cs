/*
 * Plays a full-screen movie through ElroTro while the menu is up. StartMovie sets menu time scale
 * to 1 and mutes music and the audio listener. Update polls the movie state and calls Back once
 * the movie stops, fails to initialize, or player 0 presses Cancel. Back restores listener volume,
 * shows the menu background, then moves to the menu in the static FromMenuAsset, which must be set
 * beforehand. HideMenuStart stops the movie, restores music volume and sets menu time scale back
 * to 0.
 */
using SolvaVo.AssetsManager;
using SolvaVo.Collections;
using SolvaVo.Networking;
using UnityEngine;
using UnityEngine.EventSystems;

namespace SolvaVo.FreeBlades
{
	public class MovieMenu : StandardMenuView
	{
		private string moviePath;

		/// <summary>
		/// Gates Update's polling; it is cleared in Back and HideMenuStart so a stopped movie does
		/// not trigger Back again.
		/// </summary>
		public bool movieStarted;

		public static string offlineLevelNameLoaded;

		private const int TimerCountTime = 5;

		public static GameObjectAssetReference FromMenuAsset;

		public override void RefreshMenu()
		{
		}

		private void OnEnable()
		{
			SingletonDestroyable<InputModuleManager>.Instance.RegisterActionHitTarget(AxisEvent);
		}

		public override void ShowMenuEnd()
		{
			base.ShowMenuEnd();
		}

		public override void HideMenuStart()
		{
			// Cleared before the movie stops so Update does not see the STOPPED state and call
			// Back a second time.
			movieStarted = false;
			base.HideMenuStart();
			StopMovie();
			TimeScaleManager.SetMenuTimeScale(0f);
		}

		public void StartMovie(string moviePath, bool loop = true)
		{
			TimeScaleManager.SetMenuTimeScale(1f);
			SFXManager.SetMusicVolume(0f);
			this.moviePath = moviePath;
			movieStarted = true;
			AudioListener.volume = 0f;
			ElroTro.StartMovie(moviePath, ElroTro.VideoAspectRadio.FitInside, true, MainMenuCanvas.MovieVolume());
		}

		public void StopMovie()
		{
			ElroTro.StopMovie();
			SFXManager.SetMusicVolume(1f);
		}

		private void Update()
		{
			if (!movieStarted)
			{
				return;
			}
			ElroTro.MovieState movieState = ElroTro.GetMovieState();
			if (movieState == ElroTro.MovieState.INITIALIZATION_FAILED || movieState == ElroTro.MovieState.STOPPED)
			{
				Back();
			}
			else if (InputModuleManager.ButtonPressed("Cancel", 0))
			{
				Back();
			}
		}

		public void OnMouseClick(int id)
		{
		}

		private void AxisEvent(AxisEventData axisEventData)
		{
		}

		public void Back()
		{
			movieStarted = false;
			AudioListener.volume = 1f;
			// The background prefab is loaded and shown before the target menu is loaded, so the
			// transition runs over the background.
			MainMenuCanvas.LoadMenuPrefab(MainMenuCanvas.MenuBackgroundAsset, delegate(GameObject _menuPrefab)
			{
				MainMenuCanvas.ShowMenu(_menuPrefab);
				MainMenuCanvas.LoadMenuPrefab(FromMenuAsset, delegate(GameObject _menuPrefab2)
				{
					MainMenuCanvas.TransitBetweenMenus(this, _menuPrefab2);
				});
			});
		}

		private void OnDisable()
		{
			SingletonDestroyable<InputModuleManager>.Instance.UnregisterActionHitTarget(AxisEvent);
			RemoveStartOfflineLevelListeners();
		}

		private void AddStartOfflineLevelListeners()
		{
		}

		private void RemoveStartOfflineLevelListeners()
		{
		}
	}
}
