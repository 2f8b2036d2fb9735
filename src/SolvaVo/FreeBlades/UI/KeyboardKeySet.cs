/*
 * Maps a keyboard binding, found from an input name and number, together with an extra key string,
 * to a sprite from a list set up on the asset. A lookup table from (KeyCode, key) to list index is
 * built on first use in play mode and is not serialized.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

namespace SolvaVo.FreeBlades.UI
{
    [CreateAssetMenu(menuName = "Gameplay/UI/Platform keyboard key set")]
    public class KeyboardKeySet : ScriptableObject
    {
        public KeySetSettings[] keys;

        /// <summary>
        /// Not serialized, so each load starts uninitialised and the table is rebuilt from keys.
        /// </summary>
        [System.NonSerialized]
        private bool initialised;
        [System.NonSerialized]
        private Dictionary<(KeyCode keyCode, string key), int> keysDictionary = 
            new Dictionary<(KeyCode keyCode, string key), int>();

        [System.Serializable]
        public struct KeySetSettings
        {
            public KeyCode keyCode;
            public string key;
            public Sprite image;
        }

        /// <summary>
        /// Finds the bound KeyCode for the given player, then looks up the pair; optionalKey must
        /// match an entry's key exactly, and a miss returns null.
        /// </summary>
        public Sprite GetKey(string inputKey, int inputKeyNumber, string optionalKey, int playerNumber)
        {
            Initialize();

            KeyCode keyCode = InputModuleManager.GetKeyboardAndMouseKeyCode(inputKey, inputKeyNumber, playerNumber);

            if (keysDictionary.TryGetValue((keyCode, optionalKey), out int keySetId))
            {
                return keys[keySetId].image;
            }
            return null;
        }

        public Sprite GetKey(string inputKey, int inputKeyNumber, string optionalKey)
        {
            Initialize();

            KeyCode keyCode = InputModuleManager.GetKeyboardAndMouseKeyCode(inputKey, inputKeyNumber);

            if (keysDictionary.TryGetValue((keyCode, optionalKey), out int keySetId))
            {
                return keys[keySetId].image;
            }
            return null;
        }

        void Initialize()
        {
            // Outside play mode this does nothing and the table is left as it is.
            if (!initialised && Application.isPlaying)
            {
                if(keysDictionary == null)
                {
                    keysDictionary = new Dictionary<(KeyCode keyCode, string key), int>();
                }
                else
                {
                    keysDictionary.Clear();
                }

                for (int i = 0, c = keys.Length; i < c; i++)
                {
                    // When two entries share a keyCode and key, the first one in the array wins.
                    if (!keysDictionary.ContainsKey((keys[i].keyCode, keys[i].key)))
                    {
                        keysDictionary.Add((keys[i].keyCode, keys[i].key), i);
                    }
                }
                initialised = true;
            }
        }
    }
}
