/*
 * Declares a gate commitment buffer that inherits everything from
 * RectangleTargetableCommitmentBuffer.
 */
using UnityEngine;

namespace SolvaVo.FreeBlades
{
    public class SiegeGateCommitmentBuffer : RectangleTargetableCommitmentBuffer
    {

    }
}
