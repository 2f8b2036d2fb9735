using UnityEngine;

namespace SolvaVo.FreeBlades {

public class GameCharacterActionState : GameCharacterState {

    // MARK: Public Methods

    /// <summary>
    /// Nie kontrolujemy postaci sterowaniem użytkownika, czyli jest NPCtrolowany
    /// </summary>
    public virtual bool CanBeControlled() {
        // By default the user's input controls the character. Override this to return false to
        // block it.
        return true;
    }

    public virtual bool CanStartExternalAction(IExternalAction externalAction) {
        return true;
    }

    /// <summary>
    /// Kontrola kierunku patrzenia postacią aktualnego externalAction
    /// </summary>
    /// <returns>false, jeżeli zakończony</returns>
    public virtual bool ControlExternalActionUsingInput(GameInput gameInput) {
        // The default returns false, meaning no external action is in progress.
        return false;
    }
}

}
