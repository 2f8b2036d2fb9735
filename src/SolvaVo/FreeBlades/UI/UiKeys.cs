/*
 * Picks a button sprite for a named input from one of three key sets, PC, PS4 or Xbox, depending
 * on the active input module. A single scene instance is reached through Instance, which Awake
 * sets and which otherwise falls back to a scene search.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using BrataDor.InputControl;
using TMPro;
using UnityEngine.Events;
using UnityEngine.UI;

namespace SolvaVo.FreeBlades.UI
{
    public class UiKeys : MonoBehaviour
    {
        static UiKeys instance;
        public KeySet PC;
        public KeySet PS4;
        public KeySet Xbox;
        public string inputType;

        public static UiKeys Instance {
            get
            {
                // Falls back to searching the scene when Awake has not run yet, and stays null if
                // no instance exists.
                if (instance == null)
                {
                    instance = FindObjectOfType<UiKeys>();
                }
                return instance;
            }
        }

        void Awake()
        {
            instance = this;
        }

        /// <summary>
        /// Uses the global input module type: unknown gamepads and both Xbox types use the Xbox
        /// set, while PS4 and any unlisted type use the PS4 set. Returns null when no instance is
        /// found.
        /// </summary>
        public static Sprite GetKey(string key)
        {
            if (Instance == null)
            {
                return null;
            }

            switch (InputModuleManager.GetInputModuleType())
            {
                case InputModuleType.KeyboardAndMouse:
                    return Instance.PC.GetKey(key);
                case InputModuleType.GamePadPs4:
                    return Instance.PS4.GetKey(key);
                case InputModuleType.GamePadUnknown:
                    return Instance.Xbox.GetKey(key);
                case InputModuleType.GamePadXbox360:
                    return Instance.Xbox.GetKey(key);
                case InputModuleType.GamePadXboxOne:
                    return Instance.Xbox.GetKey(key);
                default:
                    return Instance.PS4.GetKey(key);
            }
        }

        /// <summary>
        /// Same mapping, but the module type is taken for the given player.
        /// </summary>
        public static Sprite GetKey(string key, int playerNumber)
        {
            if (Instance == null)
            {
                return null;
            }

            switch (InputModuleManager.GetInputModuleType(playerNumber, true, true))
            {
                case InputModuleType.KeyboardAndMouse:
                    return Instance.PC.GetKey(key);
                case InputModuleType.GamePadPs4:
                    return Instance.PS4.GetKey(key);
                case InputModuleType.GamePadUnknown:
                    return Instance.Xbox.GetKey(key);
                case InputModuleType.GamePadXbox360:
                    return Instance.Xbox.GetKey(key);
                case InputModuleType.GamePadXboxOne:
                    return Instance.Xbox.GetKey(key);
                default:
                    return Instance.PS4.GetKey(key);
            }
        }

        /// <summary>
        /// Builds one GUIContent label per entry in the PC set, using each entry's Key text in the
        /// same order.
        /// </summary>
        public static GUIContent[] AvaiableKeys()
        {
            GUIContent[] options = new GUIContent[Instance.PC.Keys.Length];

            for (int i = 0; i < options.Length; i++)
            {
                options[i] = new UnityEngine.GUIContent(Instance.PC.Keys[i].Key);
            }
            return options;
        }
    }
}
