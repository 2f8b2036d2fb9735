/*
 * Runs the module as a Unity EventSystem input module for gamepads. Each UpdateModule clears the
 * per-frame fields and lets MenuInput merge sticks and menu buttons from every main active pad
 * into them. A three-state machine then sets the time scale and button selection for menu or game.
 * Process sends update, move and submit or cancel events to the selected object. Move repeats are
 * spaced by a hold timer for buttons and by the repeat delay or actions-per-second for sticks.
 * Pads are added through the attach and detach handlers, InputModuleManager and the Add/Remove
 * methods.
 */
using UnityEngine;

using UnityEngine.UI;
using SolvaVo.FreeBlades;
using BrataDor.InputControl;
using UnityEngine.EventSystems;
using BrataDor.Utils;
using SolvaVo.Collections;
using System;

namespace UnityEngine.EventSystems
{
    public partial class GamePadInputModule
    {
        // State

        public enum State
        {
            /// <summary>
            /// Start state only: the first UpdateInput leaves it for menu or game.
            /// </summary>
            INPUT_NONE,

            INPUT_MENU,
            INPUT_GAME
        }

        State state;

        bool m_ForceModuleActive;

        float m_PrevActionTime;
        Vector2 m_LastMoveVector;
        int m_ConsecutiveMoveCount;

        /// <summary>
        /// Returned by GetCurrentFocusedGameObject.
        /// </summary>
        GameObject m_CurrentFocusedGameObject;

        /// <summary>
        /// Makes Initialization run only once, whether Start or another caller reaches it first.
        /// </summary>
        bool initialized;

        /// <summary>
        /// Menu and none both pass 0 to SetMenuTimeScale and refresh the current button. Game
        /// clears the selection and passes 1.
        /// </summary>
        void StartState(State _state)
        {
            state = _state;

            InputModuleManager.RefreshCurrentButton();

            switch (state)
            {
                case State.INPUT_NONE:
                    {
                        InputModuleManager.RefreshCurrentButton();
                        SetMenuTime();
                    }
                    break;

                case State.INPUT_MENU:
                    {
                        InputModuleManager.RefreshCurrentButton();
                        SetMenuTime();
                    }
                    break;

                case State.INPUT_GAME:
                    {
                        InputModuleManager.UnselectButton();
                        SetGameTime();
                    }
                    break;
            }
        }

        void SetMenuTime()
        {
            TimeScaleManager.SetMenuTimeScale(0);
        }

        void SetGameTime()
        {
            TimeScaleManager.SetMenuTimeScale(1);
        }

        //State

        const int JOYSTICK_NUMBER_MAX = 8;

        /// <summary>
        /// Count of used slots in mainActiveDeviceJoystickIds; only the first this-many entries are
        /// meaningful.
        /// </summary>
        int mainActiveDeviceJoystickIdNumber = 0;
        /// <summary>
        /// Fixed room for JOYSTICK_NUMBER_MAX pad ids, kept without duplicates and without -1.
        /// </summary>
        int[] mainActiveDeviceJoystickIds = new int[JOYSTICK_NUMBER_MAX];

        /// <summary>
        /// Per-frame results written by MenuInput and cleared by ResetInput at the start of every
        /// UpdateInput.
        /// </summary>
        bool submitButtonDown;
        bool cancelButtonDown;

        bool horizontalAxisButtonDown;
        bool verticalAxisButtonDown;

        /// <summary>
        /// Menu navigation axes: stick values, or ±1 from the move buttons.
        /// </summary>
        float horizontalAxisRaw;
        float verticalAxisRaw;

        /// <summary>
        /// Physical stick values with no swap or invert.
        /// </summary>
        float leftStickHorizontalAxisRaw;
        float leftStickVerticalAxisRaw;

        float rightStickHorizontalAxisRaw;
        float rightStickVerticalAxisRaw;

        /// <summary>
        /// Set by move, submit, cancel, page, switch, settings or options buttons; it makes
        /// ShouldActivateModule true.
        /// </summary>
        bool anyActionButtonDown;

        /// <summary>
        /// Hold timer for repeated move buttons, handled in GetRawMoveVector.
        /// </summary>
        float InputHoldTimer;
        bool InputHold;

        /// <summary>
        /// Move events per second for stick repeats; SendMoveEventToSelectedObject waits 1 / this
        /// between moves. The default of 10 gives 0.1 s.
        /// </summary>
        public float inputActionsPerSecond
        {
            get { return m_InputActionsPerSecond; }
            set { m_InputActionsPerSecond = value; }
        }

        /// <summary>
        /// Wait before the second move in the same stick direction, 0.5 s by default.
        /// </summary>
        public float repeatDelay
        {
            get { return m_RepeatDelay; }
            set { m_RepeatDelay = value; }
        }

        [SerializeField] private float m_InputActionsPerSecond = 10;
        [SerializeField] private float m_RepeatDelay = 0.5f;

        protected GamePadInputModule()
        { }

        /// <summary>
        /// Runs Initialization after the base Start.
        /// </summary>
        protected override void Start()
        {
            base.Start();
            Initialization();
        }

        /// <summary>
        /// Hooks the device events, bakes and loads the configs, and enters the none state. Only
        /// the first call has any effect.
        /// </summary>
        public void Initialization()
        {
            if (initialized == true)
            {
                return;
            }

            initialized = true;

            // Reads the singleton only so that its instance exists before the input events are
            // hooked.
            _ = Singleton<UnityInputManager>.Instance;
            
            // Removing before adding keeps a single handler even if these lines run twice.
            BrataDor.InputControl.InputManager.OnDeviceAttached -= EventAttachDevice;
            BrataDor.InputControl.InputManager.OnDeviceAttached += EventAttachDevice;
            
            BrataDor.InputControl.InputManager.OnDeviceDetached -= EventDetachDevice;
            BrataDor.InputControl.InputManager.OnDeviceDetached += EventDetachDevice;

            // Bakes before the state starts, because MenuInput needs the dictionaries and loaded
            // bindings on the first frame.
            BakeButtonDictionary();

            InitDefaultInput();

            LoadInput();

            InputModuleManager.RefreshCurrentButton();

            StartState(State.INPUT_NONE);
        }

        /// <summary>
        /// Sets lastJoystickId back to -1 for the attached pad so that its next input sends the
        /// change notification again, then tells the manager about the pad.
        /// </summary>
        void EventAttachDevice(InputDevice inputDevice)
        {
            if (lastJoystickId == inputDevice.JoystickId)
            {
                lastJoystickId = -1;
            }

            InputModuleManager.AddNewPad(inputDevice.JoystickId);
        }

        /// <summary>
        /// Same reset for a removed pad before the manager drops it.
        /// </summary>
        void EventDetachDevice(InputDevice inputDevice)
        {
            if (lastJoystickId == inputDevice.JoystickId)
            {
                lastJoystickId = -1;
            }

            InputModuleManager.RemovePad(inputDevice.JoystickId);
        }

        /// <summary>
        /// Picks the profile of the active pad with the newest last input time. Because the best
        /// time starts at -1, a pad that has never given input (time 0) still wins, and ties keep
        /// the earlier pad. For example, pad 2 at 3.0 and pad 5 at 7.5 gives pad 5's type.
        /// </summary>
        public InputModuleType GetInputModuleType()
        {
            float firstLastTime = -1;
            float lastInputTime = 0;

            InputModuleType type = InputModuleType.None;

            for (int i = 0; i < mainActiveDeviceJoystickIdNumber; i++)
            {
                InputDevice activeDevice = GetActiveDevice(mainActiveDeviceJoystickIds[i]);

                if (activeDevice != InputDevice.Null)
                {
                    lastInputTime = GetLastInputTime(mainActiveDeviceJoystickIds[i]);
                    if (firstLastTime < lastInputTime)
                    {
                        firstLastTime = lastInputTime;
                        type = activeDevice.Profile.ModuleType;
                    }
                }
            }

            return type;
        }

        /// <summary>
        /// None when no device has that pad id.
        /// </summary>
        public InputModuleType GetInputModuleType(int padId)
        {
            InputDevice activeDevice = GetActiveDevice(padId);

            if (activeDevice == InputDevice.Null)
            {
                return InputModuleType.None;
            }

            return activeDevice.Profile.ModuleType;
        }

        // private

        bool IsGameInput()
        {
            return MainMenuCanvas.IsGameInput();
        }

        /// <summary>
        /// True on Windows, macOS and Linux, where events are skipped while the event system is not
        /// focused.
        /// </summary>
        bool ShouldIgnoreEventsOnNoFocus()
        {
            var runtimePlatform = SystemInfo.operatingSystemFamily;

            if (runtimePlatform == OperatingSystemFamily.Windows || runtimePlatform == OperatingSystemFamily.MacOSX ||
               runtimePlatform == OperatingSystemFamily.Linux)
                return true;

            return false;
        }

        // -----

        public override void UpdateModule()
        {
            // On desktop, input is not updated while the event system is unfocused, so the last
            // frame's values stay in place.
            if (!eventSystem.isFocused && ShouldIgnoreEventsOnNoFocus())
                return;

            UpdateInput();
        }

        /// <summary>
        /// The module is available whenever at least one main active pad is listed, or when it is
        /// forced active.
        /// </summary>
        public override bool IsModuleSupported()
        {
            return m_ForceModuleActive || mainActiveDeviceJoystickIdNumber > 0;
        }

        /// <summary>
        /// Ignores -1 and ids already listed. Every other id goes into the next free slot, of which
        /// there are JOYSTICK_NUMBER_MAX.
        /// </summary>
        public void AddMainActiveDeviceJoystickId(int joystickId)
        {
            if(joystickId == -1)
            {
                return;
            }

            int i;

            for (i = 0; i < mainActiveDeviceJoystickIdNumber; i++)
            {
                if (mainActiveDeviceJoystickIds[i] == joystickId)
                {
                    return;
                }
            }

            mainActiveDeviceJoystickIds[mainActiveDeviceJoystickIdNumber++] = joystickId;
        }

        /// <summary>
        /// Moves the last entry into the freed slot, so order is not kept. For example, [3, 5, 7]
        /// minus 3 gives [7, 5].
        /// </summary>
        public void RemoveMainActiveDeviceJoystickId(int joystickId)
        {
            for (int i = 0; i < mainActiveDeviceJoystickIdNumber; i++)
            {
                if (mainActiveDeviceJoystickIds[i] == joystickId)
                {
                    mainActiveDeviceJoystickIds[i] = mainActiveDeviceJoystickIds[mainActiveDeviceJoystickIdNumber - 1];
                    mainActiveDeviceJoystickIdNumber--;

                    return;
                }
            }
        }

        /// <summary>
        /// True only when the input manager returns a real device for the id.
        /// </summary>
        public bool IsJoystickIdAvailable(int joystickId)
        {
            if (InputManager.GetJoystickInputDeviceById(joystickId) == InputDevice.Null)
                return false;

            return true;
        }

        InputDevice GetActiveDevice(int padId)
        {
            return InputManager.GetJoystickInputDeviceById(padId);
        }

        /// <summary>
        /// Clears every per-frame field so a value from the previous frame cannot remain when no
        /// pad sets it.
        /// </summary>
        void ResetInput()
        {
            anyActionButtonDown = false;

            submitButtonDown = false;
            cancelButtonDown = false;

            horizontalAxisRaw = 0;
            verticalAxisRaw = 0;

            leftStickHorizontalAxisRaw = 0;
            leftStickVerticalAxisRaw = 0;

            rightStickHorizontalAxisRaw = 0;
            rightStickVerticalAxisRaw = 0;

            horizontalAxisButtonDown = false;
            verticalAxisButtonDown = false;
        }

        /// <summary>
        /// The order matters: clear, gather from all pads, then let the state machine react. The
        /// menu state refreshes the current button on every frame it stays in.
        /// </summary>
        void UpdateInput()
        {
            ResetInput();

            MenuInput();

            switch (state)
            {
                case State.INPUT_NONE:
                    {
                        if (IsGameInput())
                        {
                            StartState(State.INPUT_GAME);
                        }
                        else
                        {
                            StartState(State.INPUT_MENU);
                        }
                    }
                    break;

                case State.INPUT_MENU:
                    {
                        if (IsGameInput())
                        {
                            StartState(State.INPUT_GAME);

                        }
                        else
                        {
                            InputModuleManager.RefreshCurrentButton();
                        }
                    }
                    break;

                case State.INPUT_GAME:
                    {
                        if (IsGameInput() == false)
                        {
                            StartState(State.INPUT_MENU);
                        }
                    }
                    break;
            }
        }

        /// <summary>
        /// Later pads overwrite values set by earlier ones, and any non-zero reading stamps that
        /// pad's input time.
        /// </summary>
        void MenuInput()
        {
            float unscaledTime = Time.unscaledTime;

            for (int i = 0; i < mainActiveDeviceJoystickIdNumber; i++)
            {
                InputDevice activeDevice = GetActiveDevice(mainActiveDeviceJoystickIds[i]);

                if (activeDevice != InputDevice.Null)
                {
                    float x = activeDevice.LeftStickX.GetValue();
                    float y = activeDevice.LeftStickY.GetValue();

                    if (x.FastApproximately(0) == false)
                    {
                        leftStickHorizontalAxisRaw = x;
                        RefreshLastInputTime(mainActiveDeviceJoystickIds[i], unscaledTime);
                    }

                    if (y.FastApproximately(0) == false)
                    {
                        leftStickVerticalAxisRaw = y;
                        RefreshLastInputTime(mainActiveDeviceJoystickIds[i], unscaledTime);
                    }

                    // From here x and y hold the right-stick values. When no move button is held,
                    // a non-zero right stick becomes horizontalAxisRaw and verticalAxisRaw below.
                    // For example, right X at 0.7 gives horizontalAxisRaw 0.7.
                    x = activeDevice.RightStickX.GetValue();
                    y = activeDevice.RightStickY.GetValue();

                    if (x.FastApproximately(0) == false)
                    {
                        rightStickHorizontalAxisRaw = x;
                        RefreshLastInputTime(mainActiveDeviceJoystickIds[i], unscaledTime);
                    }

                    if (y.FastApproximately(0) == false)
                    {
                        rightStickVerticalAxisRaw = y;
                        RefreshLastInputTime(mainActiveDeviceJoystickIds[i], unscaledTime);
                    }

                    // Resolves the menu ids on first use, before they are read below.
                    int customConfigDefault = GetCustomConfigDefault(mainActiveDeviceJoystickIds[i]);

                    customConfigs[customConfigDefault].UpdateMenuInputCache(activeDevice, this);

                    CustomConfig customConfig = customConfigs[customConfigDefault];

                    if (customConfig.ButtonHold(activeDevice, customConfig.moveLeftId) == true)
                    {
                        x = -1;
                        anyActionButtonDown = true;
                        horizontalAxisButtonDown = true;
                        RefreshLastInputTime(mainActiveDeviceJoystickIds[i], unscaledTime);
                    }

                    // Checked after left, so holding both directions gives x = 1. Down likewise
                    // wins over up.
                    if (customConfig.ButtonHold(activeDevice, customConfig.moveRightId) == true)
                    {
                        x = 1;
                        anyActionButtonDown = true;
                        horizontalAxisButtonDown = true;
                        RefreshLastInputTime(mainActiveDeviceJoystickIds[i], unscaledTime);
                    }

                    if (customConfig.ButtonHold(activeDevice, customConfig.moveUpId) == true)
                    {
                        y = 1;
                        anyActionButtonDown = true;
                        verticalAxisButtonDown = true;
                        RefreshLastInputTime(mainActiveDeviceJoystickIds[i], unscaledTime);
                    }

                    if (customConfig.ButtonHold(activeDevice, customConfig.moveDownId))
                    {
                        y = -1;
                        anyActionButtonDown = true;
                        verticalAxisButtonDown = true;
                        RefreshLastInputTime(mainActiveDeviceJoystickIds[i], unscaledTime);
                    }

                    if (x.FastApproximately(0) == false)
                    {
                        horizontalAxisRaw = x;
                        RefreshLastInputTime(mainActiveDeviceJoystickIds[i], unscaledTime);
                    }

                    if (y.FastApproximately(0) == false)
                    {
                        verticalAxisRaw = y;
                        RefreshLastInputTime(mainActiveDeviceJoystickIds[i], unscaledTime);
                    }

                    // A missing Submit or Cancel action leaves these ids at 0, so whatever action
                    // sits at index 0 is tested instead.
                    if (customConfig.ButtonPressed(activeDevice, customConfig.submitId) == true)
                    {
                        submitButtonDown = true;
                        anyActionButtonDown = true;
                        RefreshLastInputTime(mainActiveDeviceJoystickIds[i], unscaledTime);
                    }

                    if (customConfig.ButtonPressed(activeDevice, customConfig.cancelId) == true)
                    {
                        cancelButtonDown = true;
                        anyActionButtonDown = true;
                        RefreshLastInputTime(mainActiveDeviceJoystickIds[i], unscaledTime);
                    }

                    // These buttons only mark activity so that the module activates; they set no
                    // other field.
                    if (customConfig.ButtonPressed(activeDevice, customConfig.previousPageId) == true ||
                        customConfig.ButtonPressed(activeDevice, customConfig.nextPageId) == true ||
                        customConfig.ButtonPressed(activeDevice, customConfig.switchNextId) == true ||
                        customConfig.ButtonPressed(activeDevice, customConfig.switchPreviousId) == true ||
                        customConfig.ButtonPressed(activeDevice, customConfig.settingsId) == true ||
                        customConfig.ButtonPressed(activeDevice, customConfig.optionsId) == true)
                    {
                        anyActionButtonDown = true;
                    }
                }
            }
        }

        // public

        public bool GetSubmitButtonDown()
        {
            return submitButtonDown;
        }

        public bool GetCancelButtonDown()
        {
            return cancelButtonDown;
        }

        public float GetHorizontalAxisRaw()
        {
            return horizontalAxisRaw;
        }

        public float GetVerticalAxisRaw()
        {
            return verticalAxisRaw;
        }

        public bool GetHorizontalAxisButtonDown()
        {
            return horizontalAxisButtonDown;
        }

        public bool GetVerticalAxisButtonDown()
        {
            return verticalAxisButtonDown;
        }

        /// <summary>
        /// Uses the base check first, then activates on forcing, any menu button, or any non-zero
        /// navigation axis.
        /// </summary>
        public override bool ShouldActivateModule()
        {
            if (!base.ShouldActivateModule())
                return false;

            return m_ForceModuleActive | anyActionButtonDown | !GetHorizontalAxisRaw().FastApproximately(0) | !GetVerticalAxisRaw().FastApproximately(0);
        }

        /// <summary>
        /// Keeps the current selection, or falls back to the first selected object, before telling
        /// the manager.
        /// </summary>
        public override void ActivateModule()
        {
            if (!eventSystem.isFocused && ShouldIgnoreEventsOnNoFocus())
                return;

            base.ActivateModule();

            GameObject gameObject = eventSystem.currentSelectedGameObject;

            if (gameObject == null)
                gameObject = eventSystem.firstSelectedGameObject;

            eventSystem.SetSelectedGameObject(gameObject, GetBaseEventData());

            InputModuleManager.ActivateModule(this);
        }

        /// <summary>
        /// Clears the selection before telling the manager.
        /// </summary>
        public override void DeactivateModule()
        {
            base.DeactivateModule();
            ClearSelection();

            InputModuleManager.DeactivateModule(this);
        }

        /// <summary>
        /// Update, then move, then submit or cancel; each later step runs only if no earlier event
        /// was used. Nothing is sent while unfocused on desktop.
        /// </summary>
        public override void Process()
        {
            if (!eventSystem.isFocused && ShouldIgnoreEventsOnNoFocus())
                return;

            bool usedEvent = SendUpdateEventToSelectedObject();

            if (eventSystem.sendNavigationEvents)
            {
                if (!usedEvent)
                    usedEvent |= SendMoveEventToSelectedObject();

                if (!usedEvent)
                    SendSubmitEventToSelectedObject();
            }
        }

        /// <summary>
        /// Process submit keys.
        /// </summary>
        protected bool SendSubmitEventToSelectedObject()
        {
            if (eventSystem.currentSelectedGameObject == null)
                return false;

            // Submit and cancel share one event data object, so using either one makes the result
            // true.
            var data = GetBaseEventData();
            if (GetSubmitButtonDown())
                ExecuteEvents.Execute(eventSystem.currentSelectedGameObject, data, ExecuteEvents.submitHandler);

            if (GetCancelButtonDown())
                ExecuteEvents.Execute(eventSystem.currentSelectedGameObject, data, ExecuteEvents.cancelHandler);
            return data.used;
        }

        /// <summary>
        /// Snaps button-driven axes to ±1 and spaces out held-button repeats. On the first frame a
        /// move passes and the timer is set to 0.5. While the timer is positive the move is zeroed.
        /// When it runs out, a move passes and the timer is reset to 0.2, giving one step about
        /// every 0.2 s. Releasing every move button clears the hold. Stick-only input never sets
        /// the hold here.
        /// </summary>
        private Vector2 GetRawMoveVector()
        {
            Vector2 move = Vector2.zero;
            move.x = GetHorizontalAxisRaw();
            move.y = GetVerticalAxisRaw();

            if (GetHorizontalAxisButtonDown())
            {
                if (move.x < 0)
                    move.x = -1f;
                if (move.x > 0)
                    move.x = 1f;
            }
            if (GetVerticalAxisButtonDown())
            {
                if (move.y < 0)
                    move.y = -1f;
                if (move.y > 0)
                    move.y = 1f;
            }

            // A pending timer blocks this frame's move, whatever the direction.
            if (InputHoldTimer <= 0)
            {
                if (InputHold == true) InputHoldTimer = 0.2f;
            }
            else
            {
                move = Vector2.zero;
            }

            if (InputHold == true)
            {
                InputHoldTimer -= Time.unscaledDeltaTime;
                if (!GetHorizontalAxisButtonDown() &&
                    !GetVerticalAxisButtonDown())
                {
                    InputHold = false;
                    InputHoldTimer = 0;
                }
            }
            else
            {
                if (GetHorizontalAxisButtonDown() || GetVerticalAxisButtonDown())
                {
                    InputHold = true;
                    InputHoldTimer = 0.5f;
                }
            }

            return move;
        }

        protected bool SendMoveEventToSelectedObject()
        {
            float unscaledTime = Time.unscaledTime;

            // A neutral frame resets the count, so the next stick move waits only the shorter gap.
            Vector2 movement = GetRawMoveVector();
            if (movement.x.FastApproximately(0) && movement.y.FastApproximately(0))
            {
                m_ConsecutiveMoveCount = 0;
                return false;
            }

            // If input is being repeated, so a small delay.
            bool allow = GetHorizontalAxisButtonDown() || GetVerticalAxisButtonDown();
            // Positive dot product means the same general direction. For example, (1, 0) after
            // (0.8, 0.3) is similar, and (0, 1) after (1, 0) is not.
            bool similarDir = (Vector2.Dot(movement, m_LastMoveVector) > 0);
            // Button moves skip this throttle because GetRawMoveVector already spaces them. A
            // stick's second move in the same direction waits m_RepeatDelay; every other stick
            // move waits 1 / m_InputActionsPerSecond after the previous one.
            if (!allow)
            {
                if (similarDir && m_ConsecutiveMoveCount == 1)
                    allow = (unscaledTime > m_PrevActionTime + m_RepeatDelay);
                else
                    allow = (unscaledTime > m_PrevActionTime + 1f / m_InputActionsPerSecond);
            }
            if (!allow)
                return false;

            // Uses a dead zone of 0.6, so a stick at 0.5 gives MoveDirection.None and sends
            // nothing.
            var axisEventData = GetAxisEventData(movement.x, movement.y, 0.6f);
            if (axisEventData.moveDir != MoveDirection.None)
            {
                ExecuteEvents.Execute(eventSystem.currentSelectedGameObject, axisEventData, ExecuteEvents.moveHandler);

                InputModuleManager.ActionMoveDirection(axisEventData);

                // A change of direction restarts the count, so the repeat delay applies only to
                // the second step in one direction.
                if (!similarDir)
                    m_ConsecutiveMoveCount = 0;
                m_ConsecutiveMoveCount++;

                m_PrevActionTime = unscaledTime;
                m_LastMoveVector = movement;
            }
            else
            {
                m_ConsecutiveMoveCount = 0;
            }

            // Reports whether the selected object used the move, which stops Process from sending
            // submit.
            return axisEventData.used;
        }

        [Obsolete("This method is no longer checked, overriding it with return true does nothing!")]
        protected virtual bool ForceAutoSelect()
        {
            return false;
        }

        /// <summary>
        /// Returns false without a selected object, which lets Process go on to move events.
        /// </summary>
        protected bool SendUpdateEventToSelectedObject()
        {
            if (eventSystem.currentSelectedGameObject == null)
                return false;

            var data = GetBaseEventData();
            ExecuteEvents.Execute(eventSystem.currentSelectedGameObject, data, ExecuteEvents.updateSelectedHandler);
            return data.used;
        }

        protected GameObject GetCurrentFocusedGameObject()
        {
            return m_CurrentFocusedGameObject;
        }
    }
}
