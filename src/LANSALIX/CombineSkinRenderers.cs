/*
 * Declares a component with no members, so attaching it adds no behaviour.
 */
using UnityEngine;
using UnityEngine.Rendering;

namespace LANSALIX
{
    public class CombineSkinRenderers : MonoBehaviour
    {
    }
}
