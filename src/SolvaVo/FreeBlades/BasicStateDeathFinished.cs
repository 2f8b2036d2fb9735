using UnityEngine;
using UnityEngine.AI;
using Mirror;

namespace SolvaVo.FreeBlades {

// Po wykonaniu exit cut, stan mowiący że animacja sie skonczyła
public class BasicStateDeathFinished : GameCharacterBasicState {

    // MARK: Protected Fields

    protected float timer;
    protected float timerMax = 4;

    // MARK: Override Methods

    public override bool Death() {
        return true;
    }

    public override void OnEnter() {
        // The final kill runs once, on entering this state.
        Owner.CoreKill();
    }
}

}
