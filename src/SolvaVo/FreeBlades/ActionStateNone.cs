/*
 * Action state with no external action running: on input it offers the input to each registered
 * external action in order and stops at the first one that starts.
 */
using UnityEngine;
using System.Collections.Generic;
using Mirror;

using UnityEngine.InputSystem;
using UnityEngine.InputSystem.XInput;

namespace SolvaVo.FreeBlades {

public class ActionStateNone : GameCharacterActionState {

    // MARK: Override methods

    public override bool ControlExternalActionUsingInput(GameInput gameInput) { // If action button pressed
        List<IExternalAction> externalActions = GameManager.GetAllExternalAction();
        // No registered actions means nothing can start, so false is returned.
        if (externalActions == null || externalActions.Count == 0) {
            return false;
        }

        for (int i = 0; i < externalActions.Count; ++i) {
            // Null entries are skipped rather than ending the loop.
            if (externalActions[i] != null && externalActions[i].StartExternalActionUsingInput(gameInput, this.Owner)) {
                return true;
            }
        }

        return false;
    }
}

}
