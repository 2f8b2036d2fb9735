/*
 * A ScriptableObject asset that holds keyboard and mouse input settings: custom button configs, a
 * game-wide control type, and the controls that may be remapped, each with its allowed key ranges.
 * CanBeMapped finds a remappable control by its name and returns its index in mappingConfig.
 */
using UnityEngine.EventSystems;
using static UnityEngine.EventSystems.KeyboardAndMouseInputConfig;

namespace UnityEngine.EventSystems
{
    [CreateAssetMenu(menuName = "Gameplay/UI/KeyboardAndMouse Input Config")]
    public class KeyboardAndMouseInputConfig : ScriptableObject
    {
        [Tooltip("customowy config")]
        public KeyboardAndMouseInputModule.ButtonConfig[] buttonConfig = new KeyboardAndMouseInputModule.ButtonConfig[0];
        [Tooltip("config dla gry")]
        public GameConfig gameConfig = new GameConfig();
        [Tooltip("config jakie klawisze można zmieniać")]
        public MappingConfig[] mappingConfig = new MappingConfig[0];


        public int CanBeMapped(string inputKey, int inputKeyNumber)
        {
            // Linear scan. With duplicate names the first match wins, and a match uses ordinal
            // string equality, so case matters.
            for (int i = 0, k = mappingConfig.Length; i < k; i++)
            {
                if (mappingConfig[i].name == inputKey)
                {
                    return i;
                }
            }

            // -1 means not found, including when mappingConfig is empty.
            return -1;
        }


        [System.Serializable]
        public class GameConfig
        {
            public KeyboardControlTypes controlType;
        }


        [System.Serializable]
        public class MappingConfig
        {
            [Tooltip("Nazwa z konfiga buttonów dla controlsów")]
            public string name;
            [Tooltip("Nazwa do wyświetlenia, np. w Settingsach przy mapowaniu")]
            public MassTextId displayName;
            [Tooltip("Możliwe inputy, które może przyjąć dany controls")]
            public MappingInput[] inputs = new MappingInput[0];
        }


        public enum KeyboardControlTypes
        {
            /// <summary>
            /// None is the enum's zero value, so a new GameConfig starts with controlType None.
            /// </summary>
            None,
            Default,
            OnlyButtons
        }


        [System.Serializable]
        public struct MappingInput
        {
            [Tooltip("Początek przedziału możliwych inputów")]
            public KeyCode begin;
            [Tooltip("Koniec przedziału możliwych inputów")]
            public KeyCode end;
        }
    }
}
