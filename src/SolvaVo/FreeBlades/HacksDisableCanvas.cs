/*
 * Adds no behaviour, but requires a Canvas on its GameObject.
 */
using UnityEngine;

namespace SolvaVo.FreeBlades
{
    [RequireComponent(typeof(Canvas))]
    public class HacksDisableCanvas : MonoBehaviour
    {

    }
}
