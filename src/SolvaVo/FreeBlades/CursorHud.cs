/*
 * Each LateUpdate, decides from the input mode, the menu state and any lore buttons whether the
 * hardware cursor should be shown. The cursor's visibility and lock state are always changed
 * together: hidden means locked, and shown means unlocked.
 */
using UnityEngine;
using BrataDor;
using UnityEngine.EventSystems;

namespace SolvaVo.FreeBlades
{
    public class CursorHud : MonoBehaviour
    {
        public bool LockInEditor = false;

        public void HideCursor(bool hide)
        {
            // Returns early only when the cursor is already in the requested state on both counts:
            // hidden and locked, or visible and unlocked. Any mixed state falls through and both
            // values are rewritten.
            if (hide == !Cursor.visible)
            {
                if (hide)
                {
                    if (Cursor.lockState == CursorLockMode.Locked)
                    {
                        return;
                    }
                }
                else
                {
                    if (Cursor.lockState == CursorLockMode.None)
                    {
                        return;
                    }
                }
            }
            if (hide)
            {
                Cursor.lockState = CursorLockMode.Locked;
                Cursor.visible = false;
            }
            else
            {
                Cursor.lockState = CursorLockMode.None;
                Cursor.visible = true;
            }
        }

        private void LateUpdate()
        {
            bool lore_buttons = (LoreButtonManager.GetButtonsCount() > 0) && LoreButtonManager.IsInputActivated();
            // The cursor counts as needed when mouse controls are active or the input module is
            // keyboard and mouse.
            bool virtualCursor = MouseControlsHud.MouseControlsActive || InputModuleManager.GetInputModuleType() == BrataDor.InputControl.InputModuleType.KeyboardAndMouse;
            // The cursor is hidden if no cursor is needed, if game input is active and no lore
            // buttons take input, or while a video plays.
            HideCursor(
                !virtualCursor ||
                (MainMenuCanvas.IsGameInput() && !lore_buttons) ||
                MainMenuCanvas.videoIsPlaying);
        }
    }
}
