using UnityEngine;

namespace SolvaVo.FreeBlades {

// Stany postaci GameCharacter, jak isDeath, isControlEnabled
public class GameCharacterBasicState : GameCharacterState {

    // MARK: Public Methods

    public virtual bool Death() {
        // Only the death states override this to return true.
        return false;
    }

    public virtual void OnGUI() {
    }
}

}
