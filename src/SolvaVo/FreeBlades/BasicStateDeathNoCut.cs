using UnityEngine;

namespace SolvaVo.FreeBlades {

// Stan nie wyswietla exit cut
public class BasicStateDeathNoCut : GameCharacterBasicState {

    // MARK: Override Methods

    public override bool Death() {
        return true;
    }

    /// <summary>
    /// Same entry as BasicStateDeath, but it has no timer and never moves to the finished state by
    /// itself.
    /// </summary>
    public override void OnEnter() {
        Owner.SetWeapons(true);
        Owner.RemoveCharacterFromCommitment();
        Owner.StartStateDead();
        Owner.StartFsmStateDead();
    }
}

}
