/*
 * ScriptableObject asset, created from the Gameplay/UI menu, that holds gamepad settings: custom
 * button configs, default game options, acceleration settings and the list of remappable controls.
 * CanBeMapped looks a control up by name in mappingConfig. Nested types describe the game options,
 * the enums that address them by numbered parameter, and each remappable control's allowed input
 * ranges.
 */
using System;
using BrataDor;
using InputControl = BrataDor.InputControl;
using SolvaVo.FreeBlades;

namespace UnityEngine.EventSystems
{
    [CreateAssetMenu(menuName = "Gameplay/UI/GamePad Input Config")]
    public class GamePadInputConfig : ScriptableObject
    {
        [Tooltip("customowy config")]
        public GamePadInputModule.ButtonConfig[] buttonConfig = new GamePadInputModule.ButtonConfig[0];

        [Tooltip("config dla gry")]
        public GameConfig gameConfig = new GameConfig();

        [Tooltip("config jakie klawisze można zmieniać")]
        public MappingConfig[] mappingConfig = new MappingConfig[0];

        [Tooltip("config acceleracji")]
        public GamePadInputModule.AccelerationConfig accelerationConfig = new GamePadInputModule.AccelerationConfig();

        //zwraca indeks konfiga mapowania dla podanego buttona lub -1
        public int CanBeMapped(string inputKey, int inputKeyNumber)
        {
            // Linear scan by exact, case-sensitive name. With duplicate names the lower index
            // wins; for example, two "Jump" entries at 1 and 4 return 1.
            for(int i=0, max = mappingConfig.Length; i < max; ++i)
            {
                if(mappingConfig[i].name == inputKey)
                {
                    return i;
                }
            }

            return -1;
        }

        [Serializable]
        public class GameConfig
        {
            public bool invertAnalogLeftY;
            public bool invertAnalogRightY;
            public bool switchAnalogs;
            public bool vibration = true;

            public bool guardWithStick = true;

            public float guardSensitivity;

            public bool hudAimDirection;

            public PadControlTypes controlType;

            public bool swapAnalogWithDpad;
        }

        /// <summary>
        /// Explicit values fix each parameter's number regardless of declaration order.
        /// VibrationSupported has no matching field in GameConfig.
        /// </summary>
        public enum BoolGameParameter
        {
            InvertAnalogLeftY = 10,
            InvertAnalogRightY = 20,
            SwitchAnalogs = 30,
            Vibration = 40,
            VibrationSupported = 41,
            GuardWithStick = 42,

            AimDirectionHud = 50,

            SwapAnalogWithDpad = 60,
        }

        public enum FloatGameParameter
        {
            GuardSensitivity = 10,
        }

        [Serializable]
        public struct MappingInput
        {
            [Tooltip("Początek przedziału możliwych inputów")]
            public InputControl.InputControlType begin;
            [Tooltip("Koniec przedziału możliwych inputów")]
            public InputControl.InputControlType end;
        }

        [Serializable]
        public class MappingConfig
        {
            [Tooltip("Nazwa z konfiga buttonów dla controlsów")]
            public string name;
            [Tooltip("Nazwa do wyświetlenia, np. w Settingsach przy mapowaniu")]
            public MassTextId displayName;
            [Tooltip("Możliwe inputy, które może przyjąć dany controls")]
            public MappingInput[] inputs = new MappingInput[0];
        }

        public enum PadControlTypes
        {
            None = 0,
            Default = 1,
            LeftAnalogButtons = 2,
            AimTrigger = 3,
        }
    }
}
