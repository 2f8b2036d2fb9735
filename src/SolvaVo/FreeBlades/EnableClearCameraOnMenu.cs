/*
 * Calls RefreshCameraStatus each time the component is enabled; both that method and OnDisable
 * have empty bodies.
 */
using UnityEngine;

namespace SolvaVo.FreeBlades
{
    public class EnableClearCameraOnMenu : MonoBehaviour
    {
        private void OnEnable()
        {
            RefreshCameraStatus();
        }

        private void OnDisable()
        {
        }

        private void RefreshCameraStatus()
        {
        }
    }
}
