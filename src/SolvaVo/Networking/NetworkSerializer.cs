/*
 * A Unity component with two private synchronization methods, StartSynchronization and
 * StopSynchronization, whose bodies are empty.
 */
using SolvaVo.FreeBlades;
using UnityEngine;
using UnityEngine.EventSystems;
using Mirror;
using SolvaVo.Networking.Internal;

namespace SolvaVo.Networking
{
    public class NetworkSerializer : MonoBehaviour
    {
        private void StartSynchronization()
        {
        }
        
        private void StopSynchronization()
        {
        }
        
    }
}
