using UnityEngine;

namespace SolvaVo.FreeBlades
{
    /// <summary>
    /// On-screen mouse controls; while one is shown, CursorHud keeps the cursor visible.
    /// </summary>
    public class MouseControlsHud : MonoBehaviour
    {
        public static bool MouseControlsActive;

        private void OnEnable()
        {
            MouseControlsActive = true;
        }

        private void OnDisable()
        {
            MouseControlsActive = false;
        }
    }
}
