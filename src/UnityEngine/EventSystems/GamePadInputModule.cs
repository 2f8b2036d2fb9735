/*
 * Tracks per-pad input times and holds the gamepad configuration types that the rest of the module
 * reads. Each CustomConfig maps action names to indices in its buttonConfig array through a
 * dictionary. BakeButtonDictionary builds that dictionary and then loads the defaults and lays a
 * saved JSON string over them. Input queries find an action by name or by cached index and test
 * every control bound to it, while the Game* stick getters apply the swap and invert options.
 * Setters change a field and save at once, and saving and loading both notify
 * InputModuleManager.ActionConfigChange. The dictionary must be baked before any lookup or remap.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

using SolvaVo.Collections;
using SolvaVo.FreeBlades;

using BrataDor.Utils;
using BrataDor.InputControl;
namespace UnityEngine.EventSystems
{
    [AddComponentMenu("Event/GamePad Input Module")]
    public partial class GamePadInputModule : PointerInputModule, ICustomInputModule
    {
        /// <summary>
        /// Same value as the -1 that lastJoystickId holds while no pad has given input.
        /// </summary>
        public const int INVALID_PAD_ID = -1;
        /// <summary>
        /// Sizes lastInputTime, so only pad ids 0 to 15 get a timestamp and the rest are ignored.
        /// </summary>
        const int PAD_NUMBER_MAX = 16;

        /// <summary>
        /// Returns 0 both for an id outside 0..15 and for a pad that has never been refreshed, so
        /// callers cannot tell those two cases apart.
        /// </summary>
        public float GetLastInputTime(int padId)
        {
            if (padId >= 0 && padId < lastInputTime.Length)
            {
                return lastInputTime[padId];
            }
            return 0;
        }

        /// <summary>
        /// Uses unscaled time, so the stamp keeps moving while StartState changes the time scale
        /// for menus. The manager is told only when a different pad becomes the latest. For
        /// example, pad 0 then pad 0 again notifies once, and a later press on pad 1 notifies
        /// again.
        /// </summary>
        public void RefreshLastInputTime(int padId)
        {
            if (padId >= 0 && padId < lastInputTime.Length)
            {
                lastInputTime[padId] = Time.unscaledTime;

                if (lastJoystickId != padId)
                {
                    lastJoystickId = padId;
                    InputModuleManager.ActionLastPlayerInputChangePad(padId);
                }
            }
        }

        /// <summary>
        /// Takes the time from the caller so that one MenuInput pass, which reads Time.unscaledTime
        /// once, stamps every pad with the same value.
        /// </summary>
        public void RefreshLastInputTime(int padId, float unscaledTime)
        {
            if (padId >= 0 && padId < lastInputTime.Length)
            {
                lastInputTime[padId] = unscaledTime;

                if (lastJoystickId != padId)
                {
                    lastJoystickId = padId;
                    InputModuleManager.ActionLastPlayerInputChangePad(padId);
                }
            }
        }

        /// <summary>
        /// Indexed by pad id; each entry is the unscaled time of that pad's latest input.
        /// </summary>
        float[] lastInputTime = new float[PAD_NUMBER_MAX];
        /// <summary>
        /// Id of the pad that gave input most recently, or -1. The attach and detach handlers set
        /// it back to -1 for the affected pad, so the next input from that pad fires the change
        /// notification again.
        /// </summary>
        int lastJoystickId = -1;

        /// <summary>
        /// One named gamepad setup: default assets per control type, the live bindings, the player
        /// options and cached action indices, plus the code that saves and loads them.
        /// </summary>
        [Serializable]
        public class CustomConfig
        {
            /// <summary>
            /// The shape written through JsonUtility. It holds every option value but only those
            /// bindings that differ from the default asset.
            /// </summary>
            [Serializable]
            public class ButtonConfigSave
            {
                public bool invertAnalogLeftY;
                public bool invertAnalogRightY;

                public bool switchAnalogs;

                public bool guardWithStick;
                public float guardSensitivity;

                public bool vibration;
                public bool hudAimDirection;
                public GamePadInputConfig.PadControlTypes controlType;
                public bool swapAnalogWithDpad;
                /// <summary>
                /// An empty list on load means every binding keeps its default.
                /// </summary>
                public List<ButtonConfig> buttonConfig = new List<ButtonConfig>();
            }

            [Tooltip("id custom configa")]
            public string name;
            [Tooltip("nazwa do wyświetlania w grze, np. w Settingsach przy mapowaniu")]
            public MassTextId displayName;
            [Tooltip("Defaultowy config dla danego customowego inputu")]
            public GamePadInputConfig defaultConfig;
            [Tooltip("Defaultowy config AimTrigger dla danego customowego inputu")]
            public GamePadInputConfig defaultAimTriggerConfig;
            [Tooltip("Defaultowy config LeftAnalogButtons dla danego customowego inputu")]
            public GamePadInputConfig defaultLeftAnalogButtonsConfig;

            /// <summary>
            /// Chooses the default asset for the current controlType; any value other than
            /// LeftAnalogButtons or AimTrigger falls back to defaultConfig. The result may be null,
            /// which SetDefaultConfig and SaveConfigToPlayerPrefs check. Changing controlType
            /// changes which asset later resets copy from.
            /// </summary>
            public GamePadInputConfig DefaultConfig
            {
                get
                {
                    switch (controlType)
                    {
                        case GamePadInputConfig.PadControlTypes.LeftAnalogButtons:
                            return defaultLeftAnalogButtonsConfig;

                        case GamePadInputConfig.PadControlTypes.AimTrigger:
                            return defaultAimTriggerConfig;

                        case GamePadInputConfig.PadControlTypes.Default:
                        default:
                            return defaultConfig;
                    }
                }
            }

            /// <summary>
            /// Its length must equal the chosen default asset's buttonConfig length or
            /// SetDefaultConfig refuses to reset. The values stored in buttonConfigDictionary are
            /// indices into this array.
            /// </summary>
            [Tooltip("customowy config (na podstawie defaultowego configa i save)")]
            public ButtonConfig[] buttonConfig = new ButtonConfig[0];
            /// <summary>
            /// Maps an action name to its index in buttonConfig. A duplicated name keeps the last
            /// index. The Reverse methods overwrite the Submit, Cancel, Move Analog and Attack
            /// Analog entries.
            /// </summary>
            Dictionary<string, int> buttonConfigDictionary = new Dictionary<string, int>();

            [Tooltip("config acceleracji")]
            public AccelerationConfig accelerationConfig = new AccelerationConfig();

            public bool invertAnalogLeftY;
            public bool invertAnalogRightY;

            public bool switchAnalogs;

            public bool guardWithStick;
            public float guardSensitivity;

            public bool vibration;

            public bool hudAimDirection;

            public GamePadInputConfig.PadControlTypes controlType;

            public bool swapAnalogWithDpad;

            /// <summary>
            /// Indices of "Submit" and "Cancel" taken at bake time. A missing name leaves 0 here,
            /// because TryGetValue sets its out value to the default.
            /// </summary>
            int submitIdDefault;
            int cancelIdDefault;

            /// <summary>
            /// Ids read by MenuInput every frame. ReverseSubmitCancel may swap them, so they can
            /// differ from the baked defaults.
            /// </summary>
            [NonSerialized, HideInInspector]
            public int submitId;
            [NonSerialized, HideInInspector]
            public int cancelId;

            /// <summary>
            /// Baked indices of the two analog entries, kept so ReverseAnalogSticks can both swap
            /// them and put them back.
            /// </summary>
            int moveAnalogIdDefault;
            int attackAnalogDefault;

            /// <summary>
            /// Always builds from the baked defaults, never from the current values, so calling it
            /// twice with true does not swap back. Passing false restores the baked pairing in both
            /// the dictionary and the public ids.
            /// </summary>
            public void ReverseSubmitCancel(bool reverse)
            {
                if (reverse == true)
                {
                    buttonConfigDictionary["Submit"] = cancelIdDefault;
                    buttonConfigDictionary["Cancel"] = submitIdDefault;

                    submitId = cancelIdDefault;
                    cancelId = submitIdDefault;

                    return;
                }

                buttonConfigDictionary["Submit"] = submitIdDefault;
                buttonConfigDictionary["Cancel"] = cancelIdDefault;

                submitId = submitIdDefault;
                cancelId = cancelIdDefault;
            }

            /// <summary>
            /// Changes only the two dictionary entries. It is re-applied with switchAnalogs after
            /// every default reset, load and save, so the entries follow that flag.
            /// </summary>
            public void ReverseAnalogSticks(bool reverse)
            {
                if (reverse == true)
                {
                    buttonConfigDictionary["Move Analog"] = attackAnalogDefault;
                    buttonConfigDictionary["Attack Analog"] = moveAnalogIdDefault;

                    return;
                }

                buttonConfigDictionary["Move Analog"] = moveAnalogIdDefault;
                buttonConfigDictionary["Attack Analog"] = attackAnalogDefault;
            }

            /// <summary>
            /// Must run before any lookup by name. It ends in LoadConfig because the saved bindings
            /// are matched to slots through this dictionary.
            /// </summary>
            public void BakeButtonDictionary()
            {
                // Clearing first drops names that have left the array since the last bake.
                buttonConfigDictionary.Clear();

                for (int i = 0; i < buttonConfig.Length; i++)
                {
                    buttonConfigDictionary[buttonConfig[i].name] = i;
                }

                buttonConfigDictionary.TryGetValue("Submit", out submitIdDefault);
                buttonConfigDictionary.TryGetValue("Cancel", out cancelIdDefault);

                submitId = submitIdDefault;
                cancelId = cancelIdDefault;

                buttonConfigDictionary.TryGetValue("Move Analog", out moveAnalogIdDefault);
                buttonConfigDictionary.TryGetValue("Attack Analog", out attackAnalogDefault);

                LoadConfig();
            }

            /// <summary>
            /// Returns false and changes nothing when there is no default asset or when the lengths
            /// differ. With onlyMapping the hud-aim and guard options are still reset, but invert,
            /// switch, vibration, control type and swap keep their current values.
            /// </summary>
            public bool SetDefaultConfig(bool onlyMapping = false)
            {
                if (DefaultConfig == null)
                {
                    return false;
                }

                // Bindings are copied index by index, so the live array and the default array must
                // line up.
                if (buttonConfig.Length != DefaultConfig.buttonConfig.Length)
                {
                    return false;
                }

                hudAimDirection = DefaultConfig.gameConfig.hudAimDirection;

                guardWithStick = DefaultConfig.gameConfig.guardWithStick;
                guardSensitivity = DefaultConfig.gameConfig.guardSensitivity;

                if (onlyMapping == false)
                {
                    invertAnalogLeftY = DefaultConfig.gameConfig.invertAnalogLeftY;
                    invertAnalogRightY = DefaultConfig.gameConfig.invertAnalogRightY;

                    switchAnalogs = DefaultConfig.gameConfig.switchAnalogs;

                    vibration = DefaultConfig.gameConfig.vibration;

                    controlType = DefaultConfig.gameConfig.controlType;

                    swapAnalogWithDpad = DefaultConfig.gameConfig.swapAnalogWithDpad;

                    // Rebuilds the analog dictionary entries for the switchAnalogs value just
                    // reset.
                    ReverseAnalogSticks(switchAnalogs);
                }

                for (int i = 0; i < buttonConfig.Length; i++)
                {
                    // Null slots are replaced so that OnValidate has an object to copy into.
                    if (buttonConfig[i] == null)
                    {
                        buttonConfig[i] = new ButtonConfig();
                    }

                    // OnValidate(base) overwrites the name and every input with the default's, so
                    // each entry ends up equal to its default.
                    buttonConfig[i].OnValidate(DefaultConfig.buttonConfig[i]);
                }

                return true;
            }

            /// <summary>
            /// Resetting first means any option missing from the save keeps its default. The return
            /// value only says whether a save was applied.
            /// </summary>
            public bool LoadConfig()
            {
                SetDefaultConfig();

                return LoadConfigFromPlayerPrefs();
            }

            /// <summary>
            /// The save key is this prefix joined to the config's name, so two configs with the
            /// same name share one save.
            /// </summary>
            const string CONFIG_SAVE_PREFIX = "GamePadInputConfig";

            /// <summary>
            /// Calls both the cloud and the plain delete for the key, so a full reset leaves
            /// neither stored copy for a later load.
            /// </summary>
            void DeleteConfigSave()
            {
                BrataDor.Utils.ZalteVio.DeleteCloudStringKey(CONFIG_SAVE_PREFIX + name);
                BrataDor.Utils.ZalteVio.DeleteStringKey(CONFIG_SAVE_PREFIX + name);
            }

            /// <summary>
            /// An empty result is treated by LoadConfigFromPlayerPrefs as no save at all.
            /// </summary>
            string LoadConfigSave()
            {
                return BrataDor.Utils.ZalteVio.GetStringWithoutInit(CONFIG_SAVE_PREFIX + name, "");
            }

            void SaveConfigSave(string config)
            {
                BrataDor.Utils.ZalteVio.SetString(CONFIG_SAVE_PREFIX + name, config);
            }

            /// <summary>
            /// Always returns true and notifies, even when SetDefaultConfig refused. A mapping-only
            /// reset saves because the options it kept must stay stored. A full reset deletes the
            /// save so the next load gives pure defaults.
            /// </summary>
            public bool ResetConfigToDefault(bool onlyMapping = false)
            {
                SetDefaultConfig(onlyMapping);

                if (onlyMapping == true)
                {
                    SaveConfigToPlayerPrefs();
                }
                else
                {
                    DeleteConfigSave();
                }

                InputModuleManager.ActionConfigChange();
                return true;
            }

            /// <summary>
            /// Lays the saved JSON over the current values. It returns false, changing nothing, for
            /// an empty name, an empty save or a null parse result. It expects LoadConfig to have
            /// reset everything to defaults first.
            /// </summary>
            public bool LoadConfigFromPlayerPrefs()
            {
                if (string.IsNullOrEmpty(name))
                {
                    return false;
                }

                string config = LoadConfigSave();

                if (string.IsNullOrEmpty(config))
                {
                    return false;
                }

                ButtonConfigSave data = JsonUtility.FromJson<ButtonConfigSave>(config);

                if (data == null)
                {
                    return false;
                }

                invertAnalogLeftY = data.invertAnalogLeftY;
                invertAnalogRightY = data.invertAnalogRightY;

                switchAnalogs = data.switchAnalogs;

                guardWithStick = data.guardWithStick;
                guardSensitivity = data.guardSensitivity;

                vibration = data.vibration;

                hudAimDirection = data.hudAimDirection;

                swapAnalogWithDpad = data.swapAnalogWithDpad;

                // The saved controlType is applied only when this setting allows it; otherwise the
                // value from SetDefaultConfig stays. A restored type can select another default
                // asset, which is why the bindings are copied again from DefaultConfig below.
                if (Settings.Avaiable.CONTROLS_PADCONTROLSTYPE == true)
                {
                    controlType = data.controlType;

                    //trzeba zrobić reset tabelki inputów do defaultu, bo jest możliwość ustawienia innego Margin a wtedy na 1 pozycji mogą być 2 inputy, 1 z zapisu configa a 2 z defaulta

                    for (int i = 0; i < buttonConfig.Length; i++)
                    {
                        if (buttonConfig[i] == null)
                        {
                            buttonConfig[i] = new ButtonConfig();
                        }

                        buttonConfig[i].OnValidate(DefaultConfig.buttonConfig[i]);
                    }
                }

                // switchAnalogs may have come from the save, so the analog entries are rebuilt
                // from it.
                ReverseAnalogSticks(switchAnalogs);

                // A save with options but no bindings still counts as loaded and notifies.
                if (data.buttonConfig == null || data.buttonConfig.Count == 0)
                {
                    InputModuleManager.ActionConfigChange();

                    return true;
                }

                int defaultId;

                for (int i = 0; i < data.buttonConfig.Count; i++)
                {
                    // Pads or trims the saved entry to INPUT_SIZE slots before it is copied.
                    data.buttonConfig[i].OnValidate();

                    // Saved entries are matched by name, not by position, and names the dictionary
                    // lacks are skipped. OnValidate(base) copies the whole saved entry. For
                    // example, a saved "Jump" entry with two slots replaces both default slots of
                    // Jump.
                    if (buttonConfigDictionary.TryGetValue(data.buttonConfig[i].name, out defaultId))
                    {
                        buttonConfig[defaultId].OnValidate(data.buttonConfig[i]);
                    }
                }

                InputModuleManager.ActionConfigChange();

                return true;
            }

            /// <summary>
            /// Writes every option but only the bindings that differ from the default. With no
            /// default asset it deletes the save and returns false without notifying; every other
            /// path notifies.
            /// </summary>
            public bool SaveConfigToPlayerPrefs()
            {
                if (DefaultConfig == null)
                {
                    DeleteConfigSave();
                    return false;
                }

                ButtonConfigSave data = new ButtonConfigSave();

                int defaultId;

                // Only names in mappingConfig, the remappable actions, are considered. Each live
                // entry is compared with the default entry at the same index, which relies on the
                // arrays lining up as SetDefaultConfig requires.
                for (int i = 0; i < DefaultConfig.mappingConfig.Length; i++)
                {
                    if (buttonConfigDictionary.TryGetValue(DefaultConfig.mappingConfig[i].name, out defaultId))
                    {
                        if (buttonConfig[defaultId].IsEqual(DefaultConfig.buttonConfig[defaultId]) == false)
                        {
                            // Adds the live entry itself; it is serialized a few lines below,
                            // before any further change.
                            data.buttonConfig.Add(buttonConfig[defaultId]);
                        }
                    }
                }

                data.invertAnalogLeftY = invertAnalogLeftY;
                data.invertAnalogRightY = invertAnalogRightY;

                data.switchAnalogs = switchAnalogs;

                data.guardWithStick = guardWithStick;
                data.guardSensitivity = guardSensitivity;

                data.vibration = vibration;

                data.hudAimDirection = hudAimDirection;

                data.controlType = controlType;

                data.swapAnalogWithDpad = swapAnalogWithDpad;

                // SetBoolGameParameter(SwitchAnalogs) arrives here, so this is where a toggled
                // switch reaches the dictionary.
                ReverseAnalogSticks(switchAnalogs);

                string config = JsonUtility.ToJson(data);

                if (string.IsNullOrEmpty(config))
                {
                    DeleteConfigSave();

                    InputModuleManager.ActionConfigChange();

                    return false;
                }

                SaveConfigSave(config);

                InputModuleManager.ActionConfigChange();
                return true;
            }

            /// <summary>
            /// Returns -1 for an unknown name. The cached ids come from here, and the int-based
            /// queries treat -1 as not active.
            /// </summary>
            public int ButtonId(string buttonInputType)
            {
                int buttonId;

                if (buttonConfigDictionary.TryGetValue(buttonInputType, out buttonId))
                {
                    return buttonId;
                }

                return -1;
            }

            /// <summary>
            /// Each action has up to INPUT_SIZE alternative controls. It is true if any non-None
            /// one is held, and false for an unknown name.
            /// </summary>
            public bool ButtonHold(InputDevice activeDevice, string buttonInputType)
            {
                int buttonId;

                if (buttonConfigDictionary.TryGetValue(buttonInputType, out buttonId))
                {
                    for (int i = 0; i < buttonConfig[buttonId].Input.Length; i++)
                    {
                        var input = buttonConfig[buttonId].Input[i];

                        if (input != InputControlType.None && activeDevice.IsPressed(input))
                        {
                            return true;
                        }
                    }
                }

                return false;
            }

            /// <summary>
            /// Skips the dictionary for per-frame speed. A negative id gives false, and any
            /// non-negative id must be a valid index into buttonConfig.
            /// </summary>
            public bool ButtonHold(InputDevice activeDevice, int buttonInputId)
            {
                if (buttonInputId >= 0)
                {
                    for (int i = 0; i < buttonConfig[buttonInputId].Input.Length; i++)
                    {
                        var input = buttonConfig[buttonInputId].Input[i];

                        if (input != InputControlType.None && activeDevice.IsPressed(input))
                        {
                            return true;
                        }
                    }
                }

                return false;
            }

            /// <summary>
            /// Same scan as ButtonHold, but tests WasPressed instead of IsPressed.
            /// </summary>
            public bool ButtonPressed(InputDevice activeDevice, string buttonInputType)
            {
                int buttonId;

                if (buttonConfigDictionary.TryGetValue(buttonInputType, out buttonId))
                {
                    for (int i = 0; i < buttonConfig[buttonId].Input.Length; i++)
                    {
                        var input = buttonConfig[buttonId].Input[i];

                        if (input != InputControlType.None && activeDevice.WasPressed(input))
                        {
                            return true;
                        }
                    }
                }

                return false;
            }

            public bool ButtonPressed(InputDevice activeDevice, int buttonInputId)
            {
                if (buttonInputId >= 0)
                {
                    for (int i = 0; i < buttonConfig[buttonInputId].Input.Length; i++)
                    {
                        var input = buttonConfig[buttonInputId].Input[i];

                        if (input != InputControlType.None && activeDevice.WasPressed(input))
                        {
                            return true;
                        }
                    }
                }

                return false;
            }

            /// <summary>
            /// Same scan again, testing WasReleased.
            /// </summary>
            public bool ButtonReleased(InputDevice activeDevice, string buttonInputType)
            {
                int buttonId;

                if (buttonConfigDictionary.TryGetValue(buttonInputType, out buttonId))
                {
                    for (int i = 0; i < buttonConfig[buttonId].Input.Length; i++)
                    {
                        var input = buttonConfig[buttonId].Input[i];

                        if (input != InputControlType.None && activeDevice.WasReleased(input))
                        {
                            return true;
                        }
                    }
                }

                return false;
            }

            public bool ButtonReleased(InputDevice activeDevice, int buttonInputId)
            {
                if (buttonInputId >= 0)
                {
                    for (int i = 0; i < buttonConfig[buttonInputId].Input.Length; i++)
                    {
                        var input = buttonConfig[buttonInputId].Input[i];

                        if (input != InputControlType.None && activeDevice.WasReleased(input))
                        {
                            return true;
                        }
                    }
                }

                return false;
            }

            /// <summary>
            /// Reads the physical stick and ignores the swap and invert options; the Game* variants
            /// apply them.
            /// </summary>
            public float GetLeftStickX(InputDevice activeDevice)
            {
                return activeDevice.LeftStickX.GetValue();
            }

            /// <summary>
            /// With switchAnalogs the game's left stick reads the physical right stick.
            /// </summary>
            public float GetGameLeftStickX(InputDevice activeDevice)
            {
                if (switchAnalogs == true)
                {
                    return activeDevice.RightStickX.GetValue();
                }

                return activeDevice.LeftStickX.GetValue();
            }

            public float GetLeftStickY(InputDevice activeDevice)
            {
                return activeDevice.LeftStickY.GetValue();
            }

            /// <summary>
            /// The invert flag follows the physical stick being read. For example, with
            /// switchAnalogs and invertAnalogRightY both true, a right-stick Y of 0.8 returns -0.8.
            /// </summary>
            public float GetGameLeftStickY(InputDevice activeDevice)
            {
                if (switchAnalogs == true)
                {
                    if (invertAnalogRightY == false)
                    {
                        return activeDevice.RightStickY.GetValue();
                    }

                    return -activeDevice.RightStickY.GetValue();
                }

                if (invertAnalogLeftY == false)
                {
                    return activeDevice.LeftStickY.GetValue();
                }

                return -activeDevice.LeftStickY.GetValue();
            }

            public float GetRightStickX(InputDevice activeDevice)
            {
                return activeDevice.RightStickX.GetValue();
            }

            /// <summary>
            /// Mirror of GetGameLeftStickX.
            /// </summary>
            public float GetGameRightStickX(InputDevice activeDevice)
            {
                if (switchAnalogs == true)
                {
                    return activeDevice.LeftStickX.GetValue();
                }

                return activeDevice.RightStickX.GetValue();
            }

            public float GetRightStickY(InputDevice activeDevice)
            {
                return activeDevice.RightStickY.GetValue();
            }

            /// <summary>
            /// Mirror of GetGameLeftStickY: when switched, it reads the left stick with
            /// invertAnalogLeftY.
            /// </summary>
            public float GetGameRightStickY(InputDevice activeDevice)
            {
                if (switchAnalogs == true)
                {
                    if (invertAnalogLeftY == false)
                    {
                        return activeDevice.LeftStickY.GetValue();
                    }

                    return -activeDevice.LeftStickY.GetValue();
                }

                if (invertAnalogRightY == false)
                {
                    return activeDevice.RightStickY.GetValue();
                }

                return -activeDevice.RightStickY.GetValue();
            }

            public Vector3 GetAcceleration(InputDevice activeDevice)
            {
                return accelerationConfig.GetAcceleration(activeDevice);
            }

            /// <summary>
            /// Does nothing while vibration is off. With vibrationStrength at 1, a strength of 0.5
            /// reaches the device as 0.5.
            /// </summary>
            public void SetVibration(InputDevice activeDevice, InputDeviceVibrationConfig vibrationConfig, float strength, float time)
            {
                if (vibration == true)
                {
                    activeDevice.SetVibration(vibrationConfig, strength * vibrationStrength, time);
                }
            }

            const float vibrationStrength = 1f;

            /// <summary>
            /// Ignores every config option and passes the pad id straight through to the device.
            /// </summary>
            public void SetColor(InputDevice activeDevice, int padId, Color color)
            {
                activeDevice.SetColor(padId, color);
            }

            // Remapping

            public InputControlType GetKeyCode(string inputKey, int inputKeyNumber)
            {
                // Returns None for an unknown action or for a slot outside its Input array.
                int buttonId;

                if (buttonConfigDictionary.TryGetValue(inputKey, out buttonId))
                {
                    if (inputKeyNumber >= 0 && inputKeyNumber < buttonConfig[buttonId].Input.Length)
                    {
                        return buttonConfig[buttonId].Input[inputKeyNumber];
                    }                        
                }

                return InputControlType.None;
            }

            /// <summary>
            /// Rebinds one slot to the first allowed control the device reports as pressed. It
            /// returns false when the default asset refuses the slot, nothing allowed was pressed,
            /// or the action or slot is unknown. On success it removes that control from every
            /// other remappable slot, moves slot 1 into an empty slot 0, and saves.
            /// </summary>
            public bool SetKeyCode(string inputKey, int inputKeyNumber, InputDevice inputDevice)
            {
                // A non-negative result is an index into DefaultConfig.mappingConfig, used just
                // below.
                int buttonDefaultId = DefaultConfig.CanBeMapped(inputKey, inputKeyNumber);

                if (buttonDefaultId < 0)
                {
                    return false;
                }


                InputControlType newInput = InputControlType.None;
                int mappingInputId;

                // Each MappingInput is an inclusive enum range. Ranges are scanned in order and
                // the first pressed value wins, so when two allowed controls are pressed together,
                // the one found first is used.
                foreach (GamePadInputConfig.MappingInput mappingInput in DefaultConfig.mappingConfig[buttonDefaultId].inputs)
                {
                    for (var inputType = mappingInput.begin; inputType <= mappingInput.end; inputType++)
                    {
                        if (inputDevice.WasPressed(inputType) == true)
                        {
                            newInput = inputType;
                            break;
                        }
                    }

                    if (newInput != InputControlType.None)
                    {
                        break;
                    }
                }
                
                if (newInput == InputControlType.None)
                {
                    return false;
                }

                if (buttonConfigDictionary.TryGetValue(inputKey, out mappingInputId))
                {
                    if (inputKeyNumber >= 0 && inputKeyNumber < buttonConfig[mappingInputId].Input.Length)
                    {
                        buttonConfig[mappingInputId].Input[inputKeyNumber] = newInput;

                        int testButtonId;
                        // Removes the new control from every remappable slot except the one just
                        // written, so a control is bound to at most one remappable slot.
                        for (int mappingConfigId = 0; mappingConfigId < DefaultConfig.mappingConfig.Length; mappingConfigId++)
                        {
                            if(buttonConfigDictionary.TryGetValue(DefaultConfig.mappingConfig[mappingConfigId].name, out testButtonId))
                            {
                                int testInputsLength = buttonConfig[testButtonId].Input.Length;

                                for (int testInputKeyNumber = 0; testInputKeyNumber < testInputsLength; testInputKeyNumber++)
                                {
                                    if (mappingInputId != testButtonId || inputKeyNumber != testInputKeyNumber)
                                    {
                                        if (buttonConfig[testButtonId].Input[testInputKeyNumber] == newInput)
                                        {
                                            buttonConfig[testButtonId].Input[testInputKeyNumber] = InputControlType.None;
                                        }
                                    }
                                }

                                // For example, if Dash holds [A, B] and Jump slot 0 is set to A,
                                // Dash first becomes [None, B] and then [B, None].
                                if (testInputsLength > 1)
                                {
                                    if (buttonConfig[testButtonId].Input[0] == InputControlType.None)
                                    {
                                        buttonConfig[testButtonId].Input[0] = buttonConfig[testButtonId].Input[1];
                                        buttonConfig[testButtonId].Input[1] = InputControlType.None;
                                    }
                                }
                            }
                        }

                        // Saving here also sends ActionConfigChange.
                        SaveConfigToPlayerPrefs();

                        return true;
                    }                    
                }

                return false;
            }

            /// <summary>
            /// Each handled case saves at once and returns the save result. Unhandled values,
            /// including the read-only VibrationSupported, return false without saving.
            /// </summary>
            public bool SetBoolGameParameter(GamePadInputConfig.BoolGameParameter boolGameParameter, bool value)
            {
                switch (boolGameParameter)
                {
                    case GamePadInputConfig.BoolGameParameter.InvertAnalogLeftY: invertAnalogLeftY = value; return SaveConfigToPlayerPrefs();
                    case GamePadInputConfig.BoolGameParameter.InvertAnalogRightY: invertAnalogRightY = value; return SaveConfigToPlayerPrefs();

                    case GamePadInputConfig.BoolGameParameter.SwitchAnalogs: switchAnalogs = value; return SaveConfigToPlayerPrefs();

                    case GamePadInputConfig.BoolGameParameter.Vibration: vibration = value; return SaveConfigToPlayerPrefs();

                    case GamePadInputConfig.BoolGameParameter.GuardWithStick: guardWithStick = value; return SaveConfigToPlayerPrefs();

                    case GamePadInputConfig.BoolGameParameter.AimDirectionHud: hudAimDirection = value; return SaveConfigToPlayerPrefs();

                    case GamePadInputConfig.BoolGameParameter.SwapAnalogWithDpad: swapAnalogWithDpad = value; return SaveConfigToPlayerPrefs();

                    default: return false;
                }
            }

            /// <summary>
            /// VibrationSupported is asked of the device and is not stored in the config.
            /// </summary>
            public bool GetBoolGameParameter(GamePadInputConfig.BoolGameParameter boolGameParameter, InputDevice inputDevice)
            {
                switch (boolGameParameter)
                {
                    case GamePadInputConfig.BoolGameParameter.InvertAnalogLeftY: return invertAnalogLeftY;
                    case GamePadInputConfig.BoolGameParameter.InvertAnalogRightY: return invertAnalogRightY;

                    case GamePadInputConfig.BoolGameParameter.SwitchAnalogs: return switchAnalogs;

                    case GamePadInputConfig.BoolGameParameter.Vibration: return vibration;

                    case GamePadInputConfig.BoolGameParameter.VibrationSupported: return inputDevice.VibrationSupported();

                    case GamePadInputConfig.BoolGameParameter.GuardWithStick: return guardWithStick;

                    case GamePadInputConfig.BoolGameParameter.AimDirectionHud: return hudAimDirection;

                    case GamePadInputConfig.BoolGameParameter.SwapAnalogWithDpad: return swapAnalogWithDpad;

                    default: return false;
                }
            }

            /// <summary>
            /// GuardSensitivity is the only float handled; any other value returns false without
            /// saving.
            /// </summary>
            public bool SetFloatGameParameter(GamePadInputConfig.FloatGameParameter floatGameParameter, float value)
            {
                switch (floatGameParameter)
                {
                    case GamePadInputConfig.FloatGameParameter.GuardSensitivity: guardSensitivity = value; return SaveConfigToPlayerPrefs();

                    default: return false;
                }
            }

            /// <summary>
            /// Any value other than GuardSensitivity reads as 0.
            /// </summary>
            public float GetFloatGameParameter(GamePadInputConfig.FloatGameParameter floatGameParameter)
            {
                switch (floatGameParameter)
                {
                    case GamePadInputConfig.FloatGameParameter.GuardSensitivity: return guardSensitivity;

                    default: return 0;
                }
            }

            /// <summary>
            /// Changes which asset DefaultConfig returns but leaves the current bindings alone
            /// until the next reset or load.
            /// </summary>
            public bool SetControlsType(GamePadInputConfig.PadControlTypes controlType)
            {
                this.controlType = controlType;

                return SaveConfigToPlayerPrefs();
            }

            public GamePadInputConfig.PadControlTypes GetControlsType()
            {
                return controlType;
            }

            // Cache

            [NonSerialized, HideInInspector]
            bool menuInputCacheInitialized = false;

            /// <summary>
            /// Menu action indices filled on first use. An action missing from the dictionary gets
            /// -1, which the int-based queries read as not active.
            /// </summary>
            [NonSerialized, HideInInspector]
            public int moveLeftId;
            [NonSerialized, HideInInspector]
            public int moveRightId;

            [NonSerialized, HideInInspector]
            public int moveUpId;
            [NonSerialized, HideInInspector]
            public int moveDownId;

            [NonSerialized, HideInInspector]
            public int previousPageId;
            [NonSerialized, HideInInspector]
            public int nextPageId;

            [NonSerialized, HideInInspector]
            public int switchNextId;
            [NonSerialized, HideInInspector]
            public int switchPreviousId;

            [NonSerialized, HideInInspector]
            public int settingsId;
            [NonSerialized, HideInInspector]
            public int optionsId;

            /// <summary>
            /// If any of the four move actions is missing, the flag is cleared so the lookup runs
            /// again on the next call. The other six ids may stay at -1.
            /// </summary>
            void InitializeMenuInputCache()
            {
                menuInputCacheInitialized = true;

                moveLeftId = ButtonId("Move Left");
                moveRightId = ButtonId("Move Right");

                moveUpId = ButtonId("Move Up");
                moveDownId = ButtonId("Move Down");

                previousPageId = ButtonId("Previous Page");
                nextPageId = ButtonId("Next Page");

                switchNextId = ButtonId("Switch Next");
                switchPreviousId = ButtonId("Switch Previous");

                settingsId = ButtonId("Settings");
                optionsId = ButtonId("Options");

                if (moveLeftId == -1 || moveRightId == -1 || moveUpId == -1 || moveDownId == -1)
                {
                    menuInputCacheInitialized = false;
                }
            }

            /// <summary>
            /// Called by MenuInput for every pad on every frame, but the lookup runs only until it
            /// succeeds.
            /// </summary>
            public void UpdateMenuInputCache(InputDevice activeDevice, GamePadInputModule gamePadInputModule)
            {
                if (menuInputCacheInitialized == false)
                {
                    InitializeMenuInputCache();
                }
            }

            /// <summary>
            /// Set on the first UpdateInputCache and never cleared, so these ids are looked up once
            /// and a later re-bake does not refresh them.
            /// </summary>
            bool inputCacheInitialized = false;

            int jumpId;
            int anticipationId;
            int dashId;
            int special1Id;
            int special2Id;
            int special3Id;
            int shoulder1Id;
            int shoulder2Id;
            int gameOptionsId;
            int holdDirectionId;
            int switch1Id;
            int switch2Id;
            int switch3Id;
            int switch4Id;
            int provocationId;
            int rageId;
            int guardId;
            int attack1Id;
            int attack2Id;
            int useId;

            /// <summary>
            /// A missing name gives -1, so that action reads as not active in every query below.
            /// </summary>
            void InitializeInputCache()
            {
                inputCacheInitialized = true;

                jumpId = ButtonId("Jump");
                anticipationId = ButtonId("Anticipation");
                dashId = ButtonId("Dash");                
                special1Id = ButtonId("Special 1");
                special2Id = ButtonId("Special 2");
                special3Id = ButtonId("Special 3");
                shoulder1Id = ButtonId("Shoulder 1");
                shoulder2Id = ButtonId("Shoulder 2");
                gameOptionsId = ButtonId("Game Options");
                holdDirectionId = ButtonId("Hold Direction");
                switch1Id = ButtonId("Switch 1");
                switch2Id = ButtonId("Switch 2");
                switch3Id = ButtonId("Switch 3");
                switch4Id = ButtonId("Switch 4");
                provocationId = ButtonId("Provocation");
                rageId = ButtonId("Rage");
                guardId = ButtonId("Guard");
                attack1Id = ButtonId("Attack1");
                attack2Id = ButtonId("Attack2");
                useId = ButtonId("Use");
            }

            /// <summary>
            /// Fills one frame of the GameInputPad caches from the device, doing the lazy lookup on
            /// the first call.
            /// </summary>
            public void UpdateInputCache(InputDevice activeDevice, GameInputPad gameInputPad)
            {
                if(inputCacheInitialized == false)
                {
                    InitializeInputCache();
                }

                // In swap mode the left stick acts as the four switch buttons, and the switch
                // buttons act as a digital left stick.
                if (swapAnalogWithDpad == true)
                {
                    float x = GetGameLeftStickX(activeDevice);
                    float y = GetGameLeftStickY(activeDevice);

                    bool up = ButtonHold(activeDevice, switch1Id);
                    bool right = ButtonHold(activeDevice, switch2Id);
                    bool down = ButtonHold(activeDevice, switch3Id);
                    bool left = ButtonHold(activeDevice, switch4Id);

                    // Only a stick pushed to about 0.71 or more counts. The diagonals split it
                    // into four sectors: (0.2, 0.9) sets Switch1 and (0.9, 0.1) sets Switch2.
                    // Exact diagonals go to Switch1 or Switch3, so (0.6, 0.6) sets Switch1 and
                    // (0.6, -0.6) sets Switch3. Below that radius this branch does not assign the
                    // switch caches.
                    if (x * x + y * y >= 0.5f)
                    {
                        gameInputPad.buttonSwitch1PressedCache = y >= x && y >= -x;
                        gameInputPad.buttonSwitch2PressedCache = y < x && y > -x;
                        gameInputPad.buttonSwitch3PressedCache = y <= x && y <= -x;
                        gameInputPad.buttonSwitch4PressedCache = y > x && y < -x;
                    }
                    

                    // Opposite switch buttons cancel out: up with down gives y = 0, and up with
                    // right gives (1, 1).
                    x = 0;
                    y = 0;

                    if (up == true)
                    {
                        y++;
                    }
                    if (down == true)
                    {
                        y--;
                    }

                    if (right == true)
                    {
                        x++;
                    }
                    if (left == true)
                    {
                        x--;
                    }

                    gameInputPad.leftStickXCache = x;
                    gameInputPad.leftStickYCache = y;
                }
                else
                {
                    // In normal mode the sticks come through the swap and invert options, and the
                    // switches report presses rather than holds.
                    gameInputPad.leftStickXCache = GetGameLeftStickX(activeDevice);
                    gameInputPad.leftStickYCache = GetGameLeftStickY(activeDevice);

                    gameInputPad.buttonSwitch1PressedCache = ButtonPressed(activeDevice, switch1Id);
                    gameInputPad.buttonSwitch2PressedCache = ButtonPressed(activeDevice, switch2Id);
                    gameInputPad.buttonSwitch3PressedCache = ButtonPressed(activeDevice, switch3Id);
                    gameInputPad.buttonSwitch4PressedCache = ButtonPressed(activeDevice, switch4Id);
                }

                gameInputPad.rightStickXCache = GetGameRightStickX(activeDevice);
                gameInputPad.rightStickYCache = GetGameRightStickY(activeDevice);

                // Jump is the only action cached as held, pressed and released.
                gameInputPad.buttonJumpHoldCache = ButtonHold(activeDevice, jumpId);
                gameInputPad.buttonJumpPressedCache = ButtonPressed(activeDevice, jumpId);
                gameInputPad.buttonJumpReleasedCache = ButtonReleased(activeDevice, jumpId);

                gameInputPad.buttonDashPressedCache = ButtonPressed(activeDevice, dashId);

                gameInputPad.buttonSpecial1PressedCache = ButtonPressed(activeDevice, special1Id);
                gameInputPad.buttonSpecial2PressedCache = ButtonPressed(activeDevice, special2Id);
                gameInputPad.buttonSpecial3PressedCache = ButtonPressed(activeDevice, special3Id);

                gameInputPad.buttonShoulder1PressedCache = ButtonPressed(activeDevice, shoulder1Id);
                gameInputPad.buttonShoulder2PressedCache = ButtonPressed(activeDevice, shoulder2Id);
                gameInputPad.buttonOptionsPressedCache = ButtonPressed(activeDevice, gameOptionsId);
                gameInputPad.buttonHoldDirectionHoldCache = ButtonHold(activeDevice, holdDirectionId);

                gameInputPad.buttonProvocationPressedCache = ButtonPressed(activeDevice, provocationId);
                gameInputPad.buttonRagePressedCache = ButtonPressed(activeDevice, rageId);

                gameInputPad.buttonGuardHoldCache = ButtonHold(activeDevice, guardId);

                gameInputPad.buttonAttack1HoldCache = ButtonHold(activeDevice, attack1Id);
                gameInputPad.buttonAttack1DownCache = ButtonPressed(activeDevice, attack1Id);
                
                gameInputPad.buttonAttack2HoldCache = ButtonHold(activeDevice, attack2Id);
                gameInputPad.buttonAttack2DownCache = ButtonPressed(activeDevice, attack2Id);

                gameInputPad.buttonUsePressedCache = ButtonPressed(activeDevice, useId);
                gameInputPad.buttonUseHoldCache = ButtonHold(activeDevice, useId);
            }
        }

        /// <summary>
        /// configId indexes this array everywhere. GetCustomConfigDefault always returns 0, so
        /// element 0 must exist.
        /// </summary>
        [Tooltip("konfigi dla wszystkich customowych buttonów")]
        public CustomConfig[] customConfigs = new CustomConfig[1];
       
        /// <summary>
        /// One action name with its alternative controls; SetKeyCode and the saved form work with
        /// INPUT_SIZE slots.
        /// </summary>
        [Serializable]
        public class ButtonConfig
        {
            public const int INPUT_SIZE = 2;

            public string name;
            public InputControlType[] Input;

            /// <summary>
            /// Turns this entry into a copy of baseConfig and returns true if anything changed. A
            /// null base gives false with no change. A base with null Input leaves the inputs as
            /// they are, creating an empty array if needed, but still copies the name.
            /// </summary>
            public bool OnValidate(ButtonConfig baseConfig)
            {
                bool validate = false;

                if (baseConfig == null)
                {
                    return false;
                }

                if (Input == null)
                {
                    validate = true;

                    Input = new InputControlType[0];
                }

                if (baseConfig.Input != null)
                {
                    if (Input.Length != baseConfig.Input.Length)
                    {
                        // Resize keeps the old values and the copy then overwrites every slot, so
                        // the result matches the base exactly.
                        Array.Resize(ref Input, baseConfig.Input.Length);

                        Array.Copy(baseConfig.Input, 0, Input, 0, baseConfig.Input.Length);

                        validate = true;
                    }
                    else
                    {
                        for (int i = 0, length = Input.Length; i < length; i++)
                        {
                            if (Input[i] != baseConfig.Input[i])
                            {
                                Input[i] = baseConfig.Input[i];

                                validate = true;
                            }
                        }
                    }
                }

                if (name != baseConfig.name)
                {
                    name = baseConfig.name;

                    validate = true;
                }

                return validate;
            }

            /// <summary>
            /// False when either entry, or either Input array, is null; otherwise it compares
            /// length, every slot and the name.
            /// </summary>
            public bool IsEqual(ButtonConfig baseConfig)
            {
                if (baseConfig == null)
                {
                    return false;
                }

                if (Input == null)
                {
                    return false;
                }

                if (baseConfig.Input == null)
                {
                    return false;
                }

                if (Input.Length != baseConfig.Input.Length)
                {
                    return false;
                }

                for (int i = 0, length = Input.Length; i < length; i++)
                {
                    if (Input[i] != baseConfig.Input[i])
                    {
                        return false;
                    }
                }

                if (name != baseConfig.name)
                {
                    return false;
                }

                return true;
            }

            /// <summary>
            /// Makes the array exactly INPUT_SIZE long: a longer one is trimmed, and a shorter one
            /// is padded with the enum's default value. For example, [A] becomes [A, default].
            /// </summary>
            public bool OnValidate()
            {
                bool validate = false;

                if (Input == null)
                {
                    validate = true;

                    Input = new InputControlType[0];
                }

                if(Input.Length != INPUT_SIZE)
                {
                    Array.Resize(ref Input, INPUT_SIZE);

                    validate = true;
                }
                
                return validate;
            }
        }

        /// <summary>
        /// Chooses which device control feeds each axis and whether that axis is negated.
        /// </summary>
        [Serializable]
        public class AccelerationConfig
        {
            public InputControlType AccelerationX = InputControlType.AccelerationX;
            public InputControlType AccelerationY = InputControlType.AccelerationY;
            public InputControlType AccelerationZ = InputControlType.AccelerationZ;

            public bool AccelerationXInverted = false;
            public bool AccelerationYInverted = false;
            public bool AccelerationZInverted = false;

            /// <summary>
            /// Turns acceleration on before every read, then reads each axis's control and negates
            /// only the axes whose flag is set.
            /// </summary>
            public Vector3 GetAcceleration(InputDevice activeDevice)
            {
                activeDevice.ActivateAcceleration();

                return new Vector3(AccelerationXInverted == false ? activeDevice.GetControl(AccelerationX).Value : -activeDevice.GetControl(AccelerationX).Value, AccelerationYInverted == false ? activeDevice.GetControl(AccelerationY).Value : -activeDevice.GetControl(AccelerationY).Value, AccelerationZInverted == false ? activeDevice.GetControl(AccelerationZ).Value : -activeDevice.GetControl(AccelerationZ).Value);
            }
        }
    }
}
