/*
 * Basic state that overrides none of the inherited GameCharacterBasicState members.
 */
using UnityEngine;

namespace SolvaVo.FreeBlades {

public class BasicStateNone : GameCharacterBasicState {
}

}
