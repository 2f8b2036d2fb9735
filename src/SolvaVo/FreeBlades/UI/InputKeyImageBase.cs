using BrataDor.InputControl;
using UnityEngine;
using UnityEngine.EventSystems;

namespace SolvaVo.FreeBlades.UI
{
    /// <summary>
    /// A button prompt for the named button inputKey. It shows the keys of a fixed device type,
    /// or of the device a player (or anyone) last used, and refreshes when inputs or mappings
    /// change.
    /// </summary>
    public abstract class InputKeyImageBase : MonoBehaviour
    {
        public string inputKey;

        protected InputModuleType inputModuleType = InputModuleType.None;
        protected int playerNumber = -1;

        /// <summary>
        /// None follows the device in use.
        /// </summary>
        public void SetInputModuleType(InputModuleType inputModuleType)
        {
            this.inputModuleType = inputModuleType;
            OnUpdate(true);
        }

        public void SetInputModuleType(InputModuleType inputModuleType, int playerNumber)
        {
            this.playerNumber = playerNumber;
            SetInputModuleType(inputModuleType);
        }

        public void SetPlayerNumber(int playerNumber)
        {
            this.playerNumber = playerNumber;
            OnUpdate(true);
        }

        protected virtual void OnEnable()
        {
            InputModuleManager.RegisterActionInputChange(ActionInputChange);
            InputModuleManager.RegisterActionPlayerInputChange(ActionPlayerInputChange);
            InputModuleManager.RegisterActionConfigChange(ActionConfigChange);
            OnUpdate(true);
        }

        protected virtual void OnDisable()
        {
            InputModuleManager.UnregisterActionInputChange(ActionInputChange);
            InputModuleManager.UnregisterActionPlayerInputChange(ActionPlayerInputChange);
            InputModuleManager.UnregisterActionConfigChange(ActionConfigChange);
        }

        void ActionInputChange(InputModuleType inputModuleType)
        {
            OnUpdate(false);
        }

        void ActionPlayerInputChange(int playerNumber, InputModuleType inputModuleType)
        {
            if (playerNumber == this.playerNumber)
            {
                OnUpdate(false);
            }
        }

        void ActionConfigChange()
        {
            OnUpdate(false);
        }

        /// <summary>
        /// The set type, else the player's or the current one; pads follow the prompt graphics
        /// chosen in the settings.
        /// </summary>
        protected InputModuleType GetInputModuleType()
        {
            InputModuleType type = inputModuleType;
            if (type == InputModuleType.None)
            {
                type = playerNumber >= 0 ? InputModuleManager.GetInputModuleType(playerNumber, true, true) : InputModuleManager.GetInputModuleType();
            }
            return InputModuleManager.GetGamePadInputGraphics(type);
        }

        public abstract void OnUpdate(bool Forced = false);
    }
}
