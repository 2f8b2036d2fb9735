/*
 * Finds the prompt sprite for a named button on a given device. For keyboard and mouse, the lookup
 * is left to the keyboard set. For a pad, InputModuleManager gives the bound control, and its enum
 * name is looked up in the pad family's KeySet. Every key set is loaded once in Awake, so GetKey
 * returns null for a family whose asset did not load.
 */
using BrataDor.InputControl;
using SolvaVo.Collections;
using UnityEngine;
using UnityEngine.EventSystems;

namespace SolvaVo.FreeBlades.UI
{
    /// <summary>
    /// Finds the sprite of the key or pad control currently bound to a named button, following
    /// the player's remapping. The key sets are loaded from Resources/InputKeys.
    /// </summary>
    public class InputKeys : Singleton<InputKeys>
    {
        /// <summary>
        /// Folder under a Resources directory; each asset name is appended to it, as in
        /// "InputKeys/PS4".
        /// </summary>
        const string RESOURCES_PATH = "InputKeys/";

        KeyboardKeySet keyboard;
        KeySet ps4;
        KeySet ps5;
        KeySet xbox;
        KeySet nintendoSwitch;

        void Awake()
        {
            // Resources.Load gives null when no asset of that type is at the path, and GetKey then
            // treats that device as having no sprites.
            keyboard = Resources.Load<KeyboardKeySet>(RESOURCES_PATH + "Keyboard");
            ps4 = Resources.Load<KeySet>(RESOURCES_PATH + "PS4");
            ps5 = Resources.Load<KeySet>(RESOURCES_PATH + "PS5");
            xbox = Resources.Load<KeySet>(RESOURCES_PATH + "Xbox");
            nintendoSwitch = Resources.Load<KeySet>(RESOURCES_PATH + "NintendoSwitch");
        }

        /// <summary>
        /// A negative player number reads the shared binding instead of a player's own config.
        /// </summary>
        public Sprite GetKey(string inputKey, int inputKeyNumber, string optionalKey, InputModuleType inputModuleType, int playerNumber)
        {
            if (inputModuleType == InputModuleType.KeyboardAndMouse)
            {
                if (keyboard == null)
                {
                    return null;
                }
                // A negative player number takes the shared binding; zero or more reads that
                // player's own mapping.
                return playerNumber >= 0 ? keyboard.GetKey(inputKey, inputKeyNumber, optionalKey, playerNumber) : keyboard.GetKey(inputKey, inputKeyNumber, optionalKey);
            }

            KeySet keySet = GetPadKeySet(inputModuleType);
            if (keySet == null)
            {
                return null;
            }

            // A negative player number again selects the shared binding instead of a player's
            // mapping.
            InputControlType control = playerNumber >= 0 ? InputModuleManager.GetGamePadKeyCode(inputKey, inputKeyNumber, playerNumber) : InputModuleManager.GetGamePadKeyCode(inputKey, inputKeyNumber);
            // The control's enum name, for example "Action1" for InputControlType.Action1, must
            // match a KeySprite key exactly; None means nothing is bound.
            return control == InputControlType.None ? null : keySet.GetKey(control.ToString());
        }

        KeySet GetPadKeySet(InputModuleType inputModuleType)
        {
            switch (inputModuleType)
            {
                // No pad sprites exist for these types, so GetKey returns null and the prompt
                // image hides.
                case InputModuleType.None:
                case InputModuleType.Touch:
                    return null;
                case InputModuleType.GamePadPs4:
                    return ps4;
                case InputModuleType.GamePadPs5:
                    return ps5;
                case InputModuleType.GamePadNintendoSwitch:
                    return nintendoSwitch;
                // Any other type falls back to the Xbox sprites.
                default:
                    return xbox;
            }
        }
    }
}
