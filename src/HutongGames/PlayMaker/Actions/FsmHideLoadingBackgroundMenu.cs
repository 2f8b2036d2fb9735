/*
 * Ends a loading phase by setting level gameplay state, hiding the loading background and stopping
 * loading, all in one frame.
 */
using SolvaVo.FreeBlades;

namespace HutongGames.PlayMaker.Actions {
    /// <summary>
    /// Schowanie Loading Background
    /// </summary>
    [ActionCategory("Level Flow")]
    [Tooltip("Ukrywa Loading Background Menu np. po zakończeniu loadingu gry")]
    public class FsmHideLoadingBackgroundMenu : FsmStateAction {
        public override void OnEnter() {
            // Gameplay activity is set from the current hudMenuShowed flag before the background
            // is hidden.
            MainMenuCanvas.SetLevelGameplayActive(MainMenuCanvas.hudMenuShowed);
            LoadingBackground.HideLoadingBackgroundMenu();
            MainMenuCanvas.StopLoading();
            this.Finish();
        }
    }
}
