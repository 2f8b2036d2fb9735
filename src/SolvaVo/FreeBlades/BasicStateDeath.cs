using UnityEngine;

namespace SolvaVo.FreeBlades {

// Reprezentuje śmierć postaci
public class BasicStateDeath : GameCharacterBasicState {

    // MARK: Protected Fields

    protected float timer;
    /// <summary>
    /// The timer is reset on enter; death finishes once it passes DeadAfterTime.
    /// </summary>
    protected float timerMax;

    // MARK: Override Methods

    public override bool Death() {
        return true;
    }

    public override void OnEnter() {
        this.Owner.SetWeapons(true);
        this.Owner.RemoveCharacterFromCommitment();
        // Dead-state setup runs before the timer is read, so the owner's death handling is in
        // place first.
        this.Owner.StartStateDead();
        this.Owner.StartFsmStateDead();

        this.timer = 0;
        this.timerMax = this.Owner.DeadAfterTime;
    }

    public override void OnUpdate(float time) {
        this.timer += time;
        if (this.timer > this.timerMax) {
            this.Owner.StartBasicStateDeathFinished();
        }
    }
}

// Stan cut śmierci
public class BasicStateDeathCut : BasicStateDeath {
}

}
