/*
 * Declares an empty abstract node type that adds nothing to what it inherits from COMNode.
 */
using UnityEngine;
using UnityEngine.Assertions;

namespace SolvaVo.COM
{
    public abstract class COMCapsule : COMNode
    {
    }
}
