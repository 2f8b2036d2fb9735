/*
 * Shows at most one of three prompt objects to match the input device: keyboard and mouse turns on
 * PC, a PS4 pad turns on PS4, and any Xbox or unknown pad turns on XBOX. It applies the current
 * type on enable, then follows both global input changes and per-player last-input changes, and
 * unsubscribes on disable.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using BrataDor.InputControl;

namespace SolvaVo.FreeBlades.UI
{
    public class SwitchByInputType : MonoBehaviour
    {
        public GameObject PC;
        public GameObject PS4;
        public GameObject XBOX;

        private void OnEnable()
        {
            ActionInputChange(InputModuleManager.GetInputModuleType());
            InputModuleManager.RegisterActionInputChange(ActionInputChange);
            InputModuleManager.RegisterActionLastPlayerInputChange(ActionLastPlayerInputChange);
        }

        private void OnDisable()
        {
            InputModuleManager.UnregisterActionInputChange(ActionInputChange);
            InputModuleManager.UnregisterActionLastPlayerInputChange(ActionLastPlayerInputChange);
        }

        private void ActionInputChange(InputModuleType inputModuleType)
        {
            // A type that matches none of these lists hides all three objects.
            PC.SetActive(inputModuleType == InputModuleType.KeyboardAndMouse);
            PS4.SetActive(inputModuleType == InputModuleType.GamePadPs4);
            XBOX.SetActive(
                inputModuleType == InputModuleType.GamePadXbox360 ||
                inputModuleType == InputModuleType.GamePadXboxOne ||
                inputModuleType == InputModuleType.GamePadUnknown);
        }

        /// <summary>
        /// The player number is ignored, so the last input of any player switches the prompts.
        /// </summary>
        private void ActionLastPlayerInputChange(int playerNumber, InputModuleType inputModuleType)
        {
            ActionInputChange(inputModuleType);
        }
    }
}
