using UnityEngine;
using Mirror;

namespace SolvaVo.FreeBlades {
// Reprezentuje stan podczas oczekiwania na animację podczas externalAction
// Podczas tego stanu postacią można kontrolować tylko kierunek patrzenia
public class ActionStateExternalAction : GameCharacterActionState {

    // MARK: Dynamic values

    public IExternalAction activeExternalAction {
        // The external action that is being waited on while this state is active.
        get; set;
    }

    // MARK: Override methods

    public override bool CanBeControlled() {
        // Blocks movement and new actions. Returning true keeps the current action controlling the
        // facing direction.
        return true;
    }

    public override bool CanStartExternalAction(IExternalAction externalAction) {
        return false;
    }

    public override bool ControlExternalActionUsingInput(GameInput gameInput) {
        return true;
    }
}

}
