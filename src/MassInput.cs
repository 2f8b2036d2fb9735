/*
 * Serializable sets of input-name strings, with one InputState field per platform or controller
 * layout. Start calls UpdateControls, whose body is empty, so Start itself changes nothing.
 */
using UnityEngine;
using UnityEngine.InputSystem;
    using System;

public class MassInput : MonoBehaviour
    {
        /// <summary>
        /// String names for one device: both sticks' axes, submit, back and option buttons, left
        /// and right buttons, and left and right triggers.
        /// </summary>
        [Serializable]
        public class InputState
        {
            public string LeftStickHorizontal;
            public string LeftStickVertical;
            public string RightStickHorizontal;
            public string RightStickVertical;

            public string SubmitButton;
            public string BackButton;

            public string OptionButton;

            public string LeftButton;
            public string RightButton;

            public string LeftTrigger;
            public string RightTrigger;
        }

        public InputState Pc_KEYBOARD;
        public InputState Pc_DS4;
        public InputState Pc_XBOX;

        public InputState PS4;
        public InputState Vita;

        public InputState Xbox;

        // Use this for initialization
        void Start()
        {
            UpdateControls();
        }

        public void UpdateControls()
        {
        }
}
