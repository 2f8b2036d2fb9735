/*
 * A Mirror network behaviour whose only effect is to keep its game object alive across scene loads
 * each time it is enabled.
 */
using Mirror;
using UnityEngine;

namespace SolvaVo.FreeBlades
{
    public class NetworkPlayerController : NetworkBehaviour
    {
        private void OnEnable()
        {
            DontDestroyOnLoad(this.gameObject);
        }

        private void OnDisable()
        {
        }

        private void Update()
        {
        }
    }
}
