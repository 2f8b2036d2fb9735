/*
 * Exposes CustomConfig behaviour on the module. Per-pad methods turn padId into a device with
 * GetActiveDevice and forward to customConfigs[configId]. Parameterless methods loop over every
 * main active pad with its default config and report whether any pad matches. Pressed queries also
 * stamp the matching pad's last input time, while hold, release and Inactive* queries do not.
 * Parameterless stick getters return the values that MenuInput gathered during the current
 * UpdateModule.
 */
using BrataDor.InputControl;

using UnityEngine.UI;

using SolvaVo.FreeBlades;
using UnityEngine.EventSystems;
using BrataDor.Utils;
using SolvaVo.Collections;

namespace UnityEngine.EventSystems
{
    public partial class GamePadInputModule
    {
        /// <summary>
        /// Every pad currently uses customConfigs[0].
        /// </summary>
        public const int CUSTOM_CONFIG_DEFAULT = 0;

        /// <summary>
        /// padId is ignored, so all pads share config 0.
        /// </summary>
        public int GetCustomConfigDefault(int padId)
        {
            return CUSTOM_CONFIG_DEFAULT;
        }

        /// <summary>
        /// Always reads config 0.
        /// </summary>
        public InputControlType GetKeyCode(string inputKey, int inputKeyNumber)
        {
            return customConfigs[CUSTOM_CONFIG_DEFAULT].GetKeyCode(inputKey, inputKeyNumber);
        }

        public InputControlType GetKeyCode(string inputKey, int inputKeyNumber, int configId)
        {
            return customConfigs[configId].GetKeyCode(inputKey, inputKeyNumber);
        }

        /// <summary>
        /// Only configId chooses the config; padId is not read.
        /// </summary>
        public bool ResetConfigToDefault(int padId, int configId, bool onlyMapping = false)
        {
            return customConfigs[configId].ResetConfigToDefault(onlyMapping);
        }

        /// <summary>
        /// The device must report the new control as pressed during this call for the remap to
        /// succeed.
        /// </summary>
        public bool SetKeyCode(string inputKey, int inputKeyNumber, int padId, int configId)
        {
            return customConfigs[configId].SetKeyCode(inputKey, inputKeyNumber, GetActiveDevice(padId));
        }

        /// <summary>
        /// padId is not read; the change is saved at once by the config.
        /// </summary>
        public bool SetBoolGameParameter(GamePadInputConfig.BoolGameParameter boolGameParameter, bool value, int padId, int configId)
        {
            return customConfigs[configId].SetBoolGameParameter(boolGameParameter, value);
        }

        /// <summary>
        /// padId is needed only so VibrationSupported can ask the device.
        /// </summary>
        public bool GetBoolGameParameter(GamePadInputConfig.BoolGameParameter boolGameParameter, int padId, int configId)
        {
            return customConfigs[configId].GetBoolGameParameter(boolGameParameter, GetActiveDevice(padId));
        }

        public bool SetFloatGameParameter(GamePadInputConfig.FloatGameParameter floatGameParameter, float value, int padId, int configId)
        {
            return customConfigs[configId].SetFloatGameParameter(floatGameParameter, value);
        }

        public float GetFloatGameParameter(GamePadInputConfig.FloatGameParameter floatGameParameter, int padId, int configId)
        {
            return customConfigs[configId].GetFloatGameParameter(floatGameParameter);
        }

        public bool SetControlsType(GamePadInputConfig.PadControlTypes value, int padId, int configId)
        {
            return customConfigs[configId].SetControlsType(value);
        }

        public GamePadInputConfig.PadControlTypes GetControlsType(int padId, int configId)
        {
            return customConfigs[configId].GetControlsType();
        }

        //State

        void InitDefaultInput()
        {
        }

        public void RestoreDefaultInput()
        {
        }

        public void LoadInput()
        {
        }

        public void SaveInput()
        {
        }

        /// <summary>
        /// Baking also loads each config's defaults and save, so Initialization runs it before
        /// anything reads a binding.
        /// </summary>
        void BakeButtonDictionary()
        {
            for (int i = 0; i < customConfigs.Length; i++)
            {
                customConfigs[i].BakeButtonDictionary();
            }
        }

        // input - Button

        public bool ButtonHold(string buttonInputType)
        {
            // Returns at the first active pad holding the action; pads are checked in list order.
            for (int i = 0; i < mainActiveDeviceJoystickIdNumber; i++)
            {
                if (customConfigs[GetCustomConfigDefault(mainActiveDeviceJoystickIds[i])].ButtonHold(GetActiveDevice(mainActiveDeviceJoystickIds[i]), buttonInputType))
                {
                    return true;
                }
            }

            return false;
        }

        public bool ButtonHold(string buttonInputType, int padId, int configId)
        {
            return customConfigs[configId].ButtonHold(GetActiveDevice(padId), buttonInputType);
        }

        public bool ButtonPressed(string buttonInputType)
        {
            for (int i = 0; i < mainActiveDeviceJoystickIdNumber; i++)
            {
                if (customConfigs[GetCustomConfigDefault(mainActiveDeviceJoystickIds[i])].ButtonPressed(GetActiveDevice(mainActiveDeviceJoystickIds[i]), buttonInputType))
                {
                    // Only the first matching pad is stamped, which moves GetInputModuleType and
                    // the change notification to that pad.
                    RefreshLastInputTime(mainActiveDeviceJoystickIds[i]);
                    return true;
                }
            }

            return false;
        }

        public bool ButtonPressed(string buttonInputType, int padId, int configId)
        {
            if (customConfigs[configId].ButtonPressed(GetActiveDevice(padId), buttonInputType))
            {
                // The stamp is made only when the press is found.
                RefreshLastInputTime(padId);
                return true;
            }

            return false;
        }

        public bool InactiveButtonPressed(string buttonInputType, int padId, int configId)
        {
            // Same test without stamping, so polling a pad does not make it the latest.
            if (customConfigs[configId].ButtonPressed(GetActiveDevice(padId), buttonInputType))
            {
                return true;
            }

            return false;
        }

        public bool InactiveButtonHold(string buttonInputType, int padId, int configId)
        {
            if (customConfigs[configId].ButtonHold(GetActiveDevice(padId), buttonInputType) == true)
            {
                return true;
            }

            return false;
        }

        public bool ButtonReleased(string buttonInputType)
        {
            for (int i = 0; i < mainActiveDeviceJoystickIdNumber; i++)
            {
                // Unlike ButtonPressed, a release does not stamp the pad.
                if (customConfigs[GetCustomConfigDefault(mainActiveDeviceJoystickIds[i])].ButtonReleased(GetActiveDevice(mainActiveDeviceJoystickIds[i]), buttonInputType))
                {
                    return true;
                }
            }

            return false;
        }

        public bool ButtonReleased(string buttonInputType, int padId, int configId)
        {
            return customConfigs[configId].ButtonReleased(GetActiveDevice(padId), buttonInputType);
        }

        // Axis - Stick

        public float GetLeftStickX()
        {
            // Comes from the last MenuInput pass: the last active pad with a non-zero reading
            // wins, and swap and invert are not applied.
            return leftStickHorizontalAxisRaw;
        }

        public float GetLeftStickY()
        {
            return leftStickVerticalAxisRaw;
        }

        /// <summary>
        /// Raw device value with no swap or invert, unlike GetGameLeftStickX.
        /// </summary>
        public float GetLeftStickX(int padId, int configId)
        {
            return customConfigs[configId].GetLeftStickX(GetActiveDevice(padId));
        }

        public float GetGameLeftStickX(int padId, int configId)
        {
            return customConfigs[configId].GetGameLeftStickX(GetActiveDevice(padId));
        }

        public float GetLeftStickY(int padId, int configId)
        {
            return customConfigs[configId].GetLeftStickY(GetActiveDevice(padId));
        }

        public float GetGameLeftStickY(int padId, int configId)
        {
            return customConfigs[configId].GetGameLeftStickY(GetActiveDevice(padId));
        }

        public Vector2 GetLeftStick()
        {
            // Both parts come from the current frame's MenuInput pass.
            return new Vector2(leftStickHorizontalAxisRaw, leftStickVerticalAxisRaw);
        }

        public float GetRightStickX()
        {
            return rightStickHorizontalAxisRaw;
        }

        public float GetRightStickY()
        {
            return rightStickVerticalAxisRaw;
        }

        public float GetRightStickX(int padId, int configId)
        {
            return customConfigs[configId].GetRightStickX(GetActiveDevice(padId));
        }

        public float GetGameRightStickX(int padId, int configId)
        {
            return customConfigs[configId].GetGameRightStickX(GetActiveDevice(padId));
        }

        public float GetRightStickY(int padId, int configId)
        {
            return customConfigs[configId].GetRightStickY(GetActiveDevice(padId));
        }

        public float GetGameRightStickY(int padId, int configId)
        {
            return customConfigs[configId].GetGameRightStickY(GetActiveDevice(padId));
        }

        public Vector2 GetRightStick()
        {
            return new Vector2(rightStickHorizontalAxisRaw, rightStickVerticalAxisRaw);
        }

        public void UpdateInputCache(int padId, int configId, GameInputPad gameInputPad)
        {
            // Fills the per-frame game caches for one pad from its chosen config.
            customConfigs[configId].UpdateInputCache(GetActiveDevice(padId), gameInputPad);
        }
    }
}
