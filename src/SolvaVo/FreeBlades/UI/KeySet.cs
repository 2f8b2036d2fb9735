using System;
using UnityEngine;

namespace SolvaVo.FreeBlades.UI
{
    /// <summary>
    /// Prompt sprites of one device family by key name: action names for UiKeys, control names
    /// (InputControlType) for InputKeys.
    /// </summary>
    [CreateAssetMenu(menuName = "Gameplay/UI/Platform key set")]
    public class KeySet : ScriptableObject
    {
        [Serializable]
        public struct KeySprite
        {
            public string Key;
            public Sprite Image;
        }

        public KeySprite[] Keys = new KeySprite[0];

        /// <summary>
        /// Null when the key is not listed.
        /// </summary>
        public Sprite GetKey(string key)
        {
            for (int i = 0; i < Keys.Length; i++)
            {
                if (Keys[i].Key == key)
                {
                    return Keys[i].Image;
                }
            }
            return null;
        }
    }
}
