/*
 * Declares an empty ScriptableObject type with no fields or methods.
 */
using UnityEngine;

namespace SolvaVo.FreeBlades
{
    public class GroupStyleConfig : ScriptableObject
    {
    }
}
