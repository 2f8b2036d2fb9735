/*
 * Converts an InputModuleType to the matching InputType, with GamePad as the fallback.
 */
using UnityEngine;

namespace BrataDor.InputControl
{
    public class InputModuleTypeUtils
    {
        public static InputType GetInputType(InputModuleType inputModuleType)
        {
            switch (inputModuleType)
            {
                case InputModuleType.None:
                    return InputType.None;
                case InputModuleType.KeyboardAndMouse:
                    return InputType.KeyboardAndMouse;
                case InputModuleType.Touch:
                    return InputType.Touch;
                // Any value other than the three listed, including values added to the enum later,
                // maps to GamePad.
                default:
                    return InputType.GamePad;
            }
        }
    }
}
