using UnityEngine;
using UnityEngine.AI;

using Random = UnityEngine.Random;

namespace SolvaVo.FreeBlades {

// Podczas wejscia na plansze, podczas load lvl
public class BasicStateSpawn : GameCharacterBasicState {

    // MARK: Override Methods

    public override void OnEnter() {
        // Spawn moves to Run at once when it is entered.
        this.Owner.StartBasicStateRun();
    }
}

}
