/*
 * Keeps a list of keyboard layouts (CustomConfig), each mapping button names to arrays of key
 * codes. Start calls Initialization once. That builds each layout's name-to-index dictionary,
 * loads its defaults and then applies the saved overrides. Game code queries buttons by config id.
 * The overloads without an id answer only while the keyboard is the main device and always use
 * config 0. Rebinding, resetting and changing the control type go through the layout, which stores
 * its differences from the defaults as JSON through ZalteVio and notifies InputModuleManager. As
 * an EventSystem module it activates on a key press while the keyboard is main, restores a
 * selection, and turns move, submit and cancel presses of config 0 into UI events.
 */
using System;
using System.Collections.Generic;
using BrataDor.InputControl;
using SolvaVo.FreeBlades;

namespace UnityEngine.EventSystems
{
    /// <summary>
    /// Keyboard sibling of GamePadInputModule: named buttons bound to key codes, remappable and
    /// saved per config, menu navigation while the keyboard is the main device, and the game input
    /// cache of the player who owns the keyboard.
    /// </summary>
    [AddComponentMenu("Event/Keyboard And Mouse Input Module")]
    public class KeyboardAndMouseInputModule : PointerInputModule, ICustomInputModule
    {
        /// <summary>
        /// Index used by the overloads without a config id and by Process, so customConfigs needs
        /// at least one element.
        /// </summary>
        public const int CUSTOM_CONFIG_DEFAULT = 0;

        /// <summary>
        /// A named button and its key slots; a slot can hold KeyCode.None, which AnyKey skips and
        /// which SetKeyCode writes when a key is moved to another button.
        /// </summary>
        [Serializable]
        public class ButtonConfig
        {
            public string name;
            /// <summary>
            /// Each index is a separate binding slot, addressed by inputKeyNumber in GetKeyCode and
            /// SetKeyCode.
            /// </summary>
            public KeyCode[] Input = new KeyCode[0];

            public void CopyFrom(ButtonConfig baseConfig)
            {
                name = baseConfig.name;
                // Clone makes a new array, so SetKeyCode, which writes into Input in place, cannot
                // alter the default config or the saved data it was copied from.
                Input = (KeyCode[])baseConfig.Input.Clone();
            }

            public bool IsEqual(ButtonConfig baseConfig)
            {
                // Compares the name and every slot in order; a null other counts as different,
                // which makes SaveConfigToPlayerPrefs store the button.
                if (baseConfig == null || name != baseConfig.name || Input.Length != baseConfig.Input.Length)
                {
                    return false;
                }

                for (int i = 0; i < Input.Length; i++)
                {
                    if (Input[i] != baseConfig.Input[i])
                    {
                        return false;
                    }
                }
                return true;
            }
        }

        /// <summary>
        /// One remappable keyboard layout: the live mapping, the defaults it is rebuilt from and
        /// the saved changes.
        /// </summary>
        [Serializable]
        public class CustomConfig
        {
            /// <summary>
            /// Saved as JSON; only buttons that differ from the defaults are listed.
            /// </summary>
            [Serializable]
            public class ButtonConfigSave
            {
                public KeyboardAndMouseInputConfig.KeyboardControlTypes controlType;
                public List<ButtonConfig> buttonConfig = new List<ButtonConfig>();
            }

            /// <summary>
            /// The storage key is this prefix joined to the config name, e.g. a config named "P1"
            /// is stored under "KeyboardAndMouseInputConfigP1".
            /// </summary>
            const string CONFIG_SAVE_PREFIX = "KeyboardAndMouseInputConfig";

            public string name;
            public KeyboardAndMouseInputConfig defaultConfig;
            /// <summary>
            /// Defaults used instead of defaultConfig while controlType is OnlyButtons; see
            /// DefaultConfig.
            /// </summary>
            public KeyboardAndMouseInputConfig defaultOnlyButtonsConfig;
            /// <summary>
            /// The live mapping. SetDefaultConfig copies by position, so its order and length must
            /// match the buttonConfig arrays of both default configs.
            /// </summary>
            public ButtonConfig[] buttonConfig = new ButtonConfig[0];
            public KeyboardAndMouseInputConfig.KeyboardControlTypes controlType;

            /// <summary>
            /// Button name to index in buttonConfig. It is empty until BakeButtonDictionary runs,
            /// and until then every lookup by name gives null or false.
            /// </summary>
            Dictionary<string, int> buttonConfigDictionary = new Dictionary<string, int>();

            public KeyboardAndMouseInputConfig DefaultConfig
            {
                get { return controlType == KeyboardAndMouseInputConfig.KeyboardControlTypes.OnlyButtons ? defaultOnlyButtonsConfig : defaultConfig; }
            }

            /// <summary>
            /// Must run before any lookup by name; ends by loading the defaults and the save.
            /// </summary>
            public void BakeButtonDictionary()
            {
                buttonConfigDictionary.Clear();
                for (int i = 0; i < buttonConfig.Length; i++)
                {
                    // The indexer does not throw on a duplicate name: the last button with that
                    // name wins, and the earlier ones cannot be found by name.
                    buttonConfigDictionary[buttonConfig[i].name] = i;
                }

                LoadConfig();
            }

            /// <summary>
            /// Copies the default mapping by index, so it fails when there is no default or the
            /// lengths differ. Without onlyMapping the control type is reset too.
            /// </summary>
            public bool SetDefaultConfig(bool onlyMapping = false)
            {
                // The type is taken from defaultConfig even while OnlyButtons is active;
                // DefaultConfig below then picks the defaults of the type just set.
                if (!onlyMapping && defaultConfig != null)
                {
                    controlType = defaultConfig.gameConfig.controlType;
                }

                KeyboardAndMouseInputConfig config = DefaultConfig;
                // On a length mismatch the live mapping is left as it was, and the type change
                // above still stands.
                if (config == null || config.buttonConfig.Length != buttonConfig.Length)
                {
                    return false;
                }

                for (int i = 0; i < buttonConfig.Length; i++)
                {
                    // CopyFrom replaces the name as well as the keys, so each live button takes
                    // the default's name at that index.
                    buttonConfig[i].CopyFrom(config.buttonConfig[i]);
                }
                return true;
            }

            public bool LoadConfig()
            {
                // Defaults go in first because the save lists only buttons that differ from them.
                // The result reports only whether a save was found and applied.
                SetDefaultConfig();
                return LoadConfigFromPlayerPrefs();
            }

            public bool ResetConfigToDefault(bool onlyMapping)
            {
                // With onlyMapping the current type's defaults are saved over the old bindings and
                // the type is kept. Otherwise the type comes from defaultConfig and both stored
                // copies are deleted, so the next load finds nothing and stays at the defaults.
                SetDefaultConfig(onlyMapping);
                if (onlyMapping)
                {
                    SaveConfigToPlayerPrefs();
                }
                else
                {
                    BrataDor.Utils.ZalteVio.DeleteCloudStringKey(CONFIG_SAVE_PREFIX + name);
                    BrataDor.Utils.ZalteVio.DeleteStringKey(CONFIG_SAVE_PREFIX + name);
                }

                // Listeners are told in both branches, and the result is true even when
                // SetDefaultConfig failed.
                InputModuleManager.ActionConfigChange();
                return true;
            }

            /// <summary>
            /// The saved control type picks the defaults, and saved buttons are matched by name on
            /// top of them.
            /// </summary>
            bool LoadConfigFromPlayerPrefs()
            {
                if (string.IsNullOrEmpty(name))
                {
                    return false;
                }

                // A missing key gives the empty default, which counts as no save.
                string config = BrataDor.Utils.ZalteVio.GetStringWithoutInit(CONFIG_SAVE_PREFIX + name, "");
                ButtonConfigSave data = string.IsNullOrEmpty(config) ? null : JsonUtility.FromJson<ButtonConfigSave>(config);
                if (data == null)
                {
                    return false;
                }

                // The type is set before SetDefaultConfig(true), so the defaults of the saved type
                // are loaded without resetting the type.
                controlType = data.controlType;
                SetDefaultConfig(true);

                int buttonId;
                foreach (ButtonConfig savedButton in data.buttonConfig)
                {
                    // Saved names that match no button are dropped; buttons absent from the save
                    // keep the defaults loaded above.
                    if (buttonConfigDictionary.TryGetValue(savedButton.name, out buttonId))
                    {
                        buttonConfig[buttonId].CopyFrom(savedButton);
                    }
                }

                InputModuleManager.ActionConfigChange();
                return true;
            }

            bool SaveConfigToPlayerPrefs()
            {
                ButtonConfigSave data = new ButtonConfigSave { controlType = controlType };
                KeyboardAndMouseInputConfig config = DefaultConfig;
                for (int i = 0; i < buttonConfig.Length; i++)
                {
                    // A button is stored when it differs from the default at the same index or has
                    // no default there. For example, with 10 live buttons and 8 defaults, buttons
                    // 8 and 9 are always stored.
                    if (config == null || i >= config.buttonConfig.Length || !buttonConfig[i].IsEqual(config.buttonConfig[i]))
                    {
                        data.buttonConfig.Add(buttonConfig[i]);
                    }
                }

                // The live buttons are only referenced in data, but ToJson serialises them here,
                // so later rebinding does not change what was stored.
                BrataDor.Utils.ZalteVio.SetString(CONFIG_SAVE_PREFIX + name, JsonUtility.ToJson(data));
                InputModuleManager.ActionConfigChange();
                return true;
            }

            KeyCode[] GetKeys(string buttonInputType)
            {
                int buttonId;
                // Returns the live array, not a copy, so writes by SetKeyCode change the binding
                // directly; an unknown name gives null.
                return buttonConfigDictionary.TryGetValue(buttonInputType, out buttonId) ? buttonConfig[buttonId].Input : null;
            }

            bool AnyKey(string buttonInputType, Func<KeyCode, bool> test)
            {
                KeyCode[] keys = GetKeys(buttonInputType);
                if (keys != null)
                {
                    foreach (KeyCode key in keys)
                    {
                        // Unbound slots are skipped, so a cleared slot never reports input.
                        if (key != KeyCode.None && test(key)) return true;
                    }
                }
                return false;
            }

            public bool ButtonHold(string buttonInputType)
            {
                // GetKeyDown and GetKeyUp are true only in the frame the key changes; GetKey is
                // true for every frame it is held.
                return AnyKey(buttonInputType, UnityEngine.Input.GetKey);
            }

            public bool ButtonPressed(string buttonInputType)
            {
                return AnyKey(buttonInputType, UnityEngine.Input.GetKeyDown);
            }

            public bool ButtonReleased(string buttonInputType)
            {
                return AnyKey(buttonInputType, UnityEngine.Input.GetKeyUp);
            }

            public KeyCode GetKeyCode(string inputKey, int inputKeyNumber)
            {
                KeyCode[] keys = GetKeys(inputKey);
                // An unknown button or an out-of-range slot gives KeyCode.None, the same as an
                // unbound slot.
                return keys != null && inputKeyNumber >= 0 && inputKeyNumber < keys.Length ? keys[inputKeyNumber] : KeyCode.None;
            }

            /// <summary>
            /// Polled while waiting for a key: binds the first key pressed in one of the ranges the
            /// default config allows for this button, clears that key from every other binding and
            /// saves. False until such a key is pressed.
            /// </summary>
            public bool SetKeyCode(string inputKey, int inputKeyNumber)
            {
                KeyboardAndMouseInputConfig config = DefaultConfig;
                // A negative result counts as not remappable; otherwise the index selects the
                // allowed key ranges in mappingConfig.
                int mappingId = config != null ? config.CanBeMapped(inputKey, inputKeyNumber) : -1;
                KeyCode[] keys = GetKeys(inputKey);
                if (mappingId < 0 || keys == null || inputKeyNumber < 0 || inputKeyNumber >= keys.Length)
                {
                    return false;
                }

                KeyCode newKey = KeyCode.None;
                // Ranges are inclusive at both ends, and the newKey check stops all scanning once
                // a key is found. For example, with ranges A..Z then Alpha0..Alpha9, pressing A
                // and 1 together binds A.
                foreach (KeyboardAndMouseInputConfig.MappingInput range in config.mappingConfig[mappingId].inputs)
                {
                    for (KeyCode key = range.begin; key <= range.end && newKey == KeyCode.None; key++)
                    {
                        if (UnityEngine.Input.GetKeyDown(key))
                        {
                            newKey = key;
                        }
                    }
                }

                if (newKey == KeyCode.None)
                {
                    return false;
                }

                // The key is removed from every slot of every button in this config, including
                // other slots of this button, so after the assignment it is bound exactly once
                // here.
                foreach (ButtonConfig button in buttonConfig)
                {
                    for (int i = 0; i < button.Input.Length; i++)
                    {
                        if (button.Input[i] == newKey)
                        {
                            button.Input[i] = KeyCode.None;
                        }
                    }
                }
                keys[inputKeyNumber] = newKey;

                // Saving also notifies InputModuleManager, so a successful rebind returns true
                // only after that.
                return SaveConfigToPlayerPrefs();
            }

            /// <summary>
            /// Switching the control type puts in that type's default mapping.
            /// </summary>
            public bool SetControlsType(KeyboardAndMouseInputConfig.KeyboardControlTypes value)
            {
                controlType = value;
                // Any custom bindings are replaced by the new type's defaults before saving;
                // onlyMapping keeps the type just assigned.
                SetDefaultConfig(true);
                return SaveConfigToPlayerPrefs();
            }

            /// <summary>
            /// The move keys make the left stick; the keyboard has no right stick, so attacks aim
            /// with the move keys.
            /// </summary>
            public void UpdateInputCache(GameInputKeyboardAndMouse gameInput)
            {
                // Each axis is -1, 0 or 1, and opposite keys held together cancel (right and left:
                // 1 - 1 = 0). These calls use the config's own methods, so they ignore
                // mainDeviceIsKeyboard and leave lastInputTime unchanged.
                gameInput.leftStickXCache = (ButtonHold(ButtonInputType.MoveRight) ? 1f : 0f) - (ButtonHold(ButtonInputType.MoveLeft) ? 1f : 0f);
                gameInput.leftStickYCache = (ButtonHold(ButtonInputType.MoveUp) ? 1f : 0f) - (ButtonHold(ButtonInputType.MoveDown) ? 1f : 0f);

                // The Pressed and Released values hold only for the frame in which this method
                // runs.
                gameInput.buttonJumpHoldCache = ButtonHold("Jump");
                gameInput.buttonJumpPressedCache = ButtonPressed("Jump");
                gameInput.buttonJumpReleasedCache = ButtonReleased("Jump");
                gameInput.buttonDashPressedCache = ButtonPressed("Dash");
                gameInput.buttonSpecial1PressedCache = ButtonPressed("Special 1");
                gameInput.buttonSpecial2PressedCache = ButtonPressed("Special 2");
                gameInput.buttonSpecial3PressedCache = ButtonPressed("Special 3");
                gameInput.buttonShoulder1PressedCache = ButtonPressed("Shoulder 1");
                gameInput.buttonShoulder2PressedCache = ButtonPressed("Shoulder 2");
                gameInput.buttonOptionsPressedCache = ButtonPressed("Game Options");
                gameInput.buttonHoldDirectionHoldCache = ButtonHold("Hold Direction");
                gameInput.buttonSwitch1PressedCache = ButtonPressed("Switch 1");
                gameInput.buttonSwitch2PressedCache = ButtonPressed("Switch 2");
                gameInput.buttonSwitch3PressedCache = ButtonPressed("Switch 3");
                gameInput.buttonSwitch4PressedCache = ButtonPressed("Switch 4");
                gameInput.buttonProvocationPressedCache = ButtonPressed("Provocation");
                gameInput.buttonRagePressedCache = ButtonPressed("Rage");
                gameInput.buttonGuardHoldCache = ButtonHold("Guard");
                gameInput.buttonAttack1HoldCache = ButtonHold("Attack1");
                gameInput.buttonAttack1DownCache = ButtonPressed("Attack1");
                gameInput.buttonAttack2HoldCache = ButtonHold("Attack2");
                gameInput.buttonAttack2DownCache = ButtonPressed("Attack2");
                gameInput.buttonUsePressedCache = ButtonPressed("Use");
                gameInput.buttonUseHoldCache = ButtonHold("Use");
            }
        }

        /// <summary>
        /// Unity fills this from the inspector. Index 0 is the layout used for menus and the
        /// overloads without an id.
        /// </summary>
        [Tooltip("konfigi dla wszystkich customowych buttonów")]
        public CustomConfig[] customConfigs = new CustomConfig[1];

        /// <summary>
        /// Lets Initialization run once, whether it is first called from Start or from outside.
        /// </summary>
        bool initialized;
        bool mainDeviceIsKeyboard;
        /// <summary>
        /// Uses unscaled time, so it still advances while the time scale is 0.
        /// </summary>
        float lastInputTime;

        protected override void Start()
        {
            base.Start();
            Initialization();
        }

        public void Initialization()
        {
            if (initialized)
            {
                return;
            }

            initialized = true;
            for (int i = 0; i < customConfigs.Length; i++)
            {
                // Each bake also loads the defaults and the save, so saved bindings take effect
                // here.
                customConfigs[i].BakeButtonDictionary();
            }
        }

        /// <summary>
        /// Set while some player owns the keyboard; only then does it drive the menus.
        /// </summary>
        public void SetMainDeviceIsKeyboard(bool mainDeviceIsKeyboard)
        {
            this.mainDeviceIsKeyboard = mainDeviceIsKeyboard;
        }

        public InputModuleType GetInputModuleType()
        {
            return InputModuleType.KeyboardAndMouse;
        }

        /// <summary>
        /// There is one keyboard, so the pad id is not read.
        /// </summary>
        public float GetLastInputTime(int padId)
        {
            return lastInputTime;
        }

        public Vector3 GetAcceleration()
        {
            return Vector3.zero;
        }

        public bool ButtonHold(string buttonInputType)
        {
            // Only these overloads without an id check the main device; the overloads taking a
            // config id always answer.
            return mainDeviceIsKeyboard && ButtonHold(buttonInputType, CUSTOM_CONFIG_DEFAULT);
        }

        public bool ButtonPressed(string buttonInputType)
        {
            return mainDeviceIsKeyboard && ButtonPressed(buttonInputType, CUSTOM_CONFIG_DEFAULT);
        }

        public bool ButtonReleased(string buttonInputType)
        {
            return mainDeviceIsKeyboard && ButtonReleased(buttonInputType, CUSTOM_CONFIG_DEFAULT);
        }

        public bool ButtonHold(string buttonInputType, int configId)
        {
            return customConfigs[configId].ButtonHold(buttonInputType);
        }

        public bool ButtonPressed(string buttonInputType, int configId)
        {
            if (customConfigs[configId].ButtonPressed(buttonInputType))
            {
                // Only presses stamp the time; hold and release queries do not.
                lastInputTime = Time.unscaledTime;
                return true;
            }
            return false;
        }

        public bool ButtonReleased(string buttonInputType, int configId)
        {
            return customConfigs[configId].ButtonReleased(buttonInputType);
        }

        /// <summary>
        /// The Inactive variants leave the last input time alone.
        /// </summary>
        public bool InactiveButtonPressed(string buttonInputType, int configId)
        {
            // For queries that should not count as keyboard activity.
            return customConfigs[configId].ButtonPressed(buttonInputType);
        }

        public bool InactiveButtonHold(string buttonInputType, int configId)
        {
            return customConfigs[configId].ButtonHold(buttonInputType);
        }

        public KeyCode GetKeyCode(string inputKey, int inputKeyNumber)
        {
            return GetKeyCode(inputKey, inputKeyNumber, CUSTOM_CONFIG_DEFAULT);
        }

        public KeyCode GetKeyCode(string inputKey, int inputKeyNumber, int configId)
        {
            return customConfigs[configId].GetKeyCode(inputKey, inputKeyNumber);
        }

        public bool SetKeyCode(string inputKey, int inputKeyNumber, int configId)
        {
            return customConfigs[configId].SetKeyCode(inputKey, inputKeyNumber);
        }

        public bool ResetConfigToDefault(int configId, bool onlyMapping = false)
        {
            return customConfigs[configId].ResetConfigToDefault(onlyMapping);
        }

        public bool SetControlsType(KeyboardAndMouseInputConfig.KeyboardControlTypes value, int configId)
        {
            return customConfigs[configId].SetControlsType(value);
        }

        public KeyboardAndMouseInputConfig.KeyboardControlTypes GetControlsType(int configId)
        {
            return customConfigs[configId].controlType;
        }

        public void UpdateInputCache(int configId, GameInputKeyboardAndMouse gameInputKeyboardAndMouse)
        {
            customConfigs[configId].UpdateInputCache(gameInputKeyboardAndMouse);
        }

        public override void UpdateModule()
        {
            // Any key counts as activity, whether it is bound or not.
            if (Input.anyKeyDown)
            {
                lastInputTime = Time.unscaledTime;
            }
        }

        public override bool IsModuleSupported()
        {
            // When this is false the EventSystem skips the module entirely.
            return mainDeviceIsKeyboard;
        }

        public override bool ShouldActivateModule()
        {
            // A key press is needed to take over from another module, so mouse movement alone does
            // not activate it.
            return base.ShouldActivateModule() && mainDeviceIsKeyboard && Input.anyKeyDown;
        }

        public override void ActivateModule()
        {
            base.ActivateModule();

            GameObject selected = eventSystem.currentSelectedGameObject;
            // Falls back to firstSelectedGameObject, so keyboard navigation always has a starting
            // point when one is set.
            eventSystem.SetSelectedGameObject(selected != null ? selected : eventSystem.firstSelectedGameObject, GetBaseEventData());

            InputModuleManager.ActivateModule(this);
        }

        public override void DeactivateModule()
        {
            base.DeactivateModule();
            // Drops the pointer state and the selection that PointerInputModule holds.
            ClearSelection();

            InputModuleManager.DeactivateModule(this);
        }

        /// <summary>
        /// One move per key press, then submit and cancel, on the selected object.
        /// </summary>
        public override void Process()
        {
            GameObject selected = eventSystem.currentSelectedGameObject;
            if (selected == null || !eventSystem.sendNavigationEvents)
            {
                return;
            }

            BaseEventData data = GetBaseEventData();
            // updateSelected goes first; a handler that marks the data used (for example, a field
            // taking typed text) blocks navigation for this frame.
            ExecuteEvents.Execute(selected, data, ExecuteEvents.updateSelectedHandler);
            if (data.used)
            {
                return;
            }

            CustomConfig config = customConfigs[CUSTOM_CONFIG_DEFAULT];
            // Pressed rather than Hold, so each key press gives exactly one step.
            float x = (config.ButtonPressed(ButtonInputType.MoveRight) ? 1f : 0f) - (config.ButtonPressed(ButtonInputType.MoveLeft) ? 1f : 0f);
            float y = (config.ButtonPressed(ButtonInputType.MoveUp) ? 1f : 0f) - (config.ButtonPressed(ButtonInputType.MoveDown) ? 1f : 0f);
            // With a 0.6 dead zone a single key gives a direction. Two keys at once, such as (1,
            // 1), have equal components, so the EventSystem picks the vertical direction.
            AxisEventData axisEventData = GetAxisEventData(x, y, 0.6f);
            if (axisEventData.moveDir != MoveDirection.None)
            {
                ExecuteEvents.Execute(selected, axisEventData, ExecuteEvents.moveHandler);
                InputModuleManager.ActionMoveDirection(axisEventData);
                // A move ends the frame, so a submit or cancel pressed in the same frame is
                // dropped.
                return;
            }

            data = GetBaseEventData();
            if (config.ButtonPressed(ButtonInputType.Submit))
            {
                ExecuteEvents.Execute(selected, data, ExecuteEvents.submitHandler);
            }
            // Submit and cancel can both fire in one frame, with submit first.
            if (config.ButtonPressed(ButtonInputType.Cancel))
            {
                ExecuteEvents.Execute(selected, data, ExecuteEvents.cancelHandler);
            }
        }
    }
}
