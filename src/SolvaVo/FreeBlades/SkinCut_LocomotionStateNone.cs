/*
 * Declares a state type that adds no members to SkinCut_PieceLocomotionState.
 */
using UnityEngine;
namespace SolvaVo.FreeBlades
{
    public class SkinCut_LocomotionStateNone : SkinCut_PieceLocomotionState
    {
    }

}
