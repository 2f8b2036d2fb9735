/*
 * An empty MonoBehaviour: it declares no fields or methods and adds no behaviour to its
 * GameObject.
 */
using UnityEngine;

namespace SolvaVo.FreeBlades
{
    public class GameCharacterController : MonoBehaviour
    {

    } 
}
