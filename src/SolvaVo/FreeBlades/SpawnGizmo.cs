/*
 * Declares a component type with no fields or methods of its own.
 */
using UnityEngine;

namespace SolvaVo.FreeBlades
{
    public class SpawnGizmo : MonoBehaviour
    {
    }
}
