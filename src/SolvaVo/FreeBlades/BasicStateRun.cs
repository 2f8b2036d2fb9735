/*
 * Basic state whose per-frame update is overridden to do nothing.
 */
using UnityEngine;

namespace SolvaVo.FreeBlades {

public class BasicStateRun : GameCharacterBasicState {

    // MARK: Override methods

    public override void OnUpdate(float time) {
    }
}

}
