/*
 * Keeps one static SettingsValues object that callers reach through Values, filled from a
 * SettingsConfig's defaults and the JSON saved under SAVE_KEY, and shows it on settings pages.
 * SettingsValues field names are resolved to config entries by reflection in ConfigEntry, and
 * Binding rows tie SettingsField components to those names. On enable the component listens to
 * every child field and RefreshFields pushes the stored values into the bound rows. FieldChanged
 * writes edits back and calls Save, which persists the values, applies them and raises
 * settingsChanged. Navigation goes to an open dropdown first and otherwise to the current page's
 * ButtonsGroup, while Update and LateUpdate drive key binding waits and Cancel for the player
 * picked on enable.
 */
using System;
using System.Reflection;
using BrataDor.Utils;
using SolvaVo.Networking;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace SolvaVo.FreeBlades
{
    /// <summary>
    /// The settings pages and the game-wide settings store. Values starts from the platform's
    /// SettingsConfig, is saved as JSON in the prefs store and tells listeners of each change. The
    /// pages edit it through SettingsField rows bound to a value by name, driven by one player.
    /// </summary>
    public class Settings : MonoBehaviour
    {
        /// <summary>
        /// Each field is named group_entry after the SettingsConfig entry holding its default.
        /// </summary>
        [Serializable]
        public class SettingsValues
        {
            /// <summary>
            /// A field added here needs a matching group and entry in SettingsConfig with Value and
            /// Avaiable members, because ConfigEntry looks them up by this name and a missing one
            /// fails.
            /// </summary>
            public string Gameplay_Language;
            public string Gameplay_VoLanguage;
            public bool Gameplay_Blood;
            public bool Gameplay_Subtitles;
            public bool Gameplay_Analytics;
            public bool Gameplay_Tutorials;
            public bool Gameplay_MomentumAttackReady;
            public bool Gameplay_MomentumAttackDirections;
            public bool Gameplay_ParryAttackDirections;
            public bool Gameplay_FootstepIk;
            public int Video_Resolution;
            /// <summary>
            /// Apply casts this straight to FullScreenMode, so it holds that enum's integer value.
            /// </summary>
            public int Video_FullscreenMode;
            public bool Video_VSync;
            public int Video_Brightness;
            public bool Video_AA;
            public int Video_Shadows;
            public int Video_Textures;
            public int Video_Aniso;
            public bool Video_VolumetricLight;
            public bool Video_SunShafts;
            public bool Video_AO;
            public int Video_Bloom;
            public bool Video_Reflections;
            public int Video_HeroShadows;
            public bool Video_HeroCloths;
            public bool Controls_Vibrations;
            public bool Controls_SwapAnalogs;
            public bool Controls_SwapAnalogWithDpad;
            public bool Controls_SwapXO;
            public bool Controls_InvertMouseY;
            public int Controls_MouseSensitivity;
            public int Controls_BlockSensitivity;
            public bool Controls_AimDirectionHudMouse;
            public bool Controls_AimDirectionHudPad;

            /// <summary>
            /// The config's defaults, overwritten by whatever was saved for the options it offers.
            /// </summary>
            public void LoadFromPlayerprefs()
            {
                // First pass gives every field the config's default, so a value absent from the
                // saved JSON keeps that default.
                foreach (FieldInfo field in typeof(SettingsValues).GetFields())
                {
                    field.SetValue(this, ConfigEntry(field.Name, "Value"));
                }
                // Fields present in the saved JSON replace the defaults set just above; fields it
                // lacks are left as they are.
                JsonUtility.FromJsonOverwrite(ZalteVio.GetString(SAVE_KEY, ""), this);
                foreach (FieldInfo field in typeof(SettingsValues).GetFields())
                {
                    // Options the config marks as not Avaiable go back to their default, so a
                    // saved value for a hidden option has no effect.
                    if (!(bool)ConfigEntry(field.Name, "Avaiable"))
                    {
                        field.SetValue(this, ConfigEntry(field.Name, "Value"));
                    }
                }
                // Apply also runs after loading, so screen, input and vibration state match the
                // loaded values and listeners hear of the load.
                Apply();
            }

            /// <summary>
            /// Switches the texts to the chosen language, or takes the current one when the choice
            /// is not among the shipped languages.
            /// </summary>
            public void LoadLanguages()
            {
                // If the saved name is not a shipped language, SetLanguage is skipped and the next
                // line replaces the stored choice with the language MassText already uses.
                if (Array.IndexOf(MassText.GetLanguages(), Gameplay_Language) >= 0)
                {
                    MassText.SetLanguage(Gameplay_Language);
                }
                // Runs in both cases, so the stored language always matches the active one.
                Gameplay_Language = MassText.GetCurrentLanguage();
            }

            public void Save()
            {
                // Flushing right away makes each change from the pages persist at once; Apply then
                // pushes it to the game.
                ZalteVio.SetString(SAVE_KEY, JsonUtility.ToJson(this));
                ZalteVio.Flush();
                Apply();
            }

            void Apply()
            {
                Screen.fullScreenMode = (FullScreenMode)Video_FullscreenMode;
                CameraSettings.SetAAQuality(Video_AA ? 1 : 0);
                InputModuleManager.ReverseSubmitCancel(Controls_SwapXO);
                // Only members whose controller is local get the vibration setting, each under its
                // own controllerId; without a party nothing is sent.
                Party party = MassPartyManager.GetLocalPartyOnDisable();
                for (int i = 0; party != null && i < party.members.Length; i++)
                {
                    if (party.members[i].IsControllerTypeLocal())
                    {
                        InputModuleManager.SetGamePadBoolGameParameter(GamePadInputConfig.BoolGameParameter.Vibration, Controls_Vibrations, party.members[i].controllerId);
                    }
                }
                // Reaches every handler added through RegisterSettingsChanged.
                settingsChanged?.Invoke();
            }
        }

        public static class Avaiable
        {
            /// <summary>
            /// Stays true until InitSettings copies the config's PadControlsType availability into
            /// it.
            /// </summary>
            public static bool CONTROLS_PADCONTROLSTYPE = true;
        }

        /// <summary>
        /// A row of the pages and the name of the value it edits.
        /// </summary>
        [Serializable]
        public class Binding
        {
            public SettingsField field;
            public string value;
        }

        public ButtonsGroup pages;
        /// <summary>
        /// Entry i is active only while i equals the selected page index.
        /// </summary>
        public GameObject[] pageRoots;
        /// <summary>
        /// One navigation group per page; CurrentPage clamps the page index into this array.
        /// </summary>
        public ButtonsGroup[] pageFields;
        public Binding[] bindings = new Binding[0];

        /// <summary>
        /// Set on enable to the member with the last input and cleared on disable; Update and
        /// LateUpdate do nothing while it is null.
        /// </summary>
        public static PartyMember player;
        public static SettingsDropdown CurrentDropdown;

        const string SAVE_KEY = "Settings";
        const string DEFAULT_CONFIG = "Settings/SettingsDefaultConfig";

        static SettingsConfig config;
        /// <summary>
        /// Readonly, so Values always returns this same object; InitSettings refills it instead of
        /// replacing it.
        /// </summary>
        static readonly SettingsValues values = new SettingsValues();
        static Action settingsChanged;
        /// <summary>
        /// Set when a key binding row is pressed; cleared when an input is accepted, on Cancel, or
        /// on disable.
        /// </summary>
        static SettingsButtonMappingField mappingField;

        /// <summary>
        /// Read before any InitSettings, it starts from the shipped default config.
        /// </summary>
        public static SettingsValues Values
        {
            get
            {
                // The first read loads the defaults and saved values lazily.
                if (config == null)
                {
                    InitSettings(null);
                }
                return values;
            }
        }

        /// <summary>
        /// A null config keeps the one set before, or the shipped default.
        /// </summary>
        public static void InitSettings(SettingsConfig settingsConfig)
        {
            if (settingsConfig != null)
            {
                // A given config replaces the current one, and the values below are reloaded from
                // it.
                config = settingsConfig;
            }
            else if (config == null)
            {
                // Falls back from the resource to an empty created instance, so config is never
                // null after this point.
                config = Resources.Load<SettingsConfig>(DEFAULT_CONFIG);
                if (config == null)
                {
                    config = ScriptableObject.CreateInstance<SettingsConfig>();
                }
            }
            Avaiable.CONTROLS_PADCONTROLSTYPE = config.Controls.PadControlsType.Avaiable;
            // Each call reloads from the saved JSON, so any change made to Values without Save is
            // replaced.
            values.LoadFromPlayerprefs();
            values.LoadLanguages();
        }

        public static void RegisterSettingsChanged(Action _event)
        {
            // Removing first keeps a handler from being added twice when it registers more than
            // once.
            settingsChanged -= _event;
            settingsChanged += _event;
        }

        public static void UnregisterSettingsChanged(Action _event)
        {
            settingsChanged -= _event;
        }

        /// <summary>
        /// True while an open dropdown or a key binding takes the input, Cancel included.
        /// </summary>
        public static bool IsInFocus()
        {
            return CurrentDropdown != null || mappingField != null;
        }

        // Member of a config entry, e.g. ("Gameplay_Blood", "Avaiable") reads config.Gameplay.Blood.Avaiable.
        static object ConfigEntry(string valueName, string member)
        {
            // Example: "Video_AA" splits into "Video" and "AA" and reads config.Video.AA.member; a
            // name without an underscore fails at names[1].
            string[] names = valueName.Split('_');
            object group = typeof(SettingsConfig).GetField(names[0]).GetValue(config);
            object entry = group.GetType().GetField(names[1]).GetValue(group);
            return entry.GetType().GetField(member).GetValue(entry);
        }

        void OnEnable()
        {
            player = Party.GetPlayerMemberWithLastInput();
            foreach (SettingsField field in GetComponentsInChildren<SettingsField>(true))
            {
                // Creates the event when missing so AddListener has something to add to.
                if (field.OnValueChanged == null)
                {
                    field.OnValueChanged = new SettingsField.ValueChangedAction();
                }
                // Paired with RemoveListener in OnDisable, so enabling again does not stack a
                // second listener on a row.
                field.OnValueChanged.AddListener(FieldChanged);
                if (field is SettingsButtonMappingField mapping && player != null)
                {
                    mapping.SetPlayer(player);
                }
            }
            RefreshFields();
            if (pages != null)
            {
                // A negative CurrentId (nothing selected) becomes 0, so the first page shows on
                // open.
                pages.SetSelection(Mathf.Max(pages.CurrentId, 0));
                ShowPage(pages.CurrentId);
            }
        }

        void OnDisable()
        {
            foreach (SettingsField field in GetComponentsInChildren<SettingsField>(true))
            {
                field.OnValueChanged?.RemoveListener(FieldChanged);
            }
            if (CurrentDropdown != null)
            {
                CurrentDropdown.Hide();
            }
            // Drops any pending key binding, so it does not continue after the pages reopen.
            mappingField = null;
            player = null;
        }

        /// <summary>
        /// A key binding waits here until the player presses an input it accepts.
        /// </summary>
        void Update()
        {
            if (mappingField == null || player == null)
            {
                return;
            }
            // The mapping row's intValue is passed as the column of the input to rebind.
            int column = mappingField.intValue;
            // Tried every frame, on the keyboard/mouse or gamepad mapping chosen by the row's
            // Keyboard flag, until the call reports an accepted input.
            bool mapped = mappingField.Keyboard
                ? InputModuleManager.SetKeyboardAndMouseKeyCode(mappingField.InputType, column, player.controllerId)
                : InputModuleManager.SetGamePadKeyCode(mappingField.InputType, column, player.controllerId);
            if (mapped)
            {
                mappingField = null;
            }
        }

        /// <summary>
        /// Cancel closes the dropdown or stops the binding after the menus have read it as taken.
        /// </summary>
        void LateUpdate()
        {
            if (player == null || !IsInFocus() || !InputModuleManager.ButtonPressed("Cancel", player.controllerId))
            {
                return;
            }
            // An open dropdown takes Cancel first; a key binding wait is stopped only when no
            // dropdown is open.
            if (CurrentDropdown != null)
            {
                CurrentDropdown.Hide();
            }
            else
            {
                mappingField = null;
            }
        }

        void RefreshFields()
        {
            foreach (Binding binding in bindings)
            {
                object value = typeof(SettingsValues).GetField(binding.value).GetValue(Values);
                bool available = (bool)ConfigEntry(binding.value, "Avaiable");
                // The field's runtime type picks the row setter: bool, int, and anything else is
                // treated as a language name.
                if (value is bool boolValue)
                {
                    binding.field.SetValue(boolValue, available);
                }
                else if (value is int intValue)
                {
                    binding.field.SetValue(intValue, available);
                }
                else
                {
                    string[] languages = MassText.GetLanguages();
                    binding.field.SetOptions(languages);
                    // A language missing from the list gives IndexOf -1, which the row receives as
                    // is.
                    binding.field.SetValue(Array.IndexOf(languages, value), available);
                }
            }
        }

        /// <summary>
        /// A bound row stores its new value; a key binding row starts waiting for an input.
        /// </summary>
        void FieldChanged(SettingsField field, bool changeEnd)
        {
            // Key binding rows never write to values; they only start the wait that Update serves.
            if (field is SettingsButtonMappingField mapping)
            {
                mappingField = mapping;
                return;
            }
            // Rows without a Binding are ignored and nothing is saved.
            Binding binding = Array.Find(bindings, b => b.field == field);
            if (binding == null)
            {
                return;
            }
            FieldInfo valueField = typeof(SettingsValues).GetField(binding.value);
            if (valueField.FieldType == typeof(bool))
            {
                valueField.SetValue(Values, field.boolValue);
            }
            else if (valueField.FieldType == typeof(int))
            {
                valueField.SetValue(Values, field.intValue);
            }
            else
            {
                string[] languages = MassText.GetLanguages();
                // An index outside the language list returns before Save, so nothing is stored.
                if (field.intValue < 0 || field.intValue >= languages.Length)
                {
                    return;
                }
                valueField.SetValue(Values, languages[field.intValue]);
                // Switches the text language at once, before Save notifies the listeners.
                Values.LoadLanguages();
            }
            // Every accepted change is saved, applied and announced, whatever changeEnd is.
            Values.Save();
        }

        ButtonsGroup CurrentPage()
        {
            if (pageFields == null || pageFields.Length == 0)
            {
                return null;
            }
            int page = pages != null ? pages.CurrentId : 0;
            // Example: with 3 page groups, CurrentId -1 picks index 0 and CurrentId 5 picks index
            // 2.
            return pageFields[Mathf.Clamp(page, 0, pageFields.Length - 1)];
        }

        SettingsField CurrentField()
        {
            ButtonsGroup page = CurrentPage();
            if (page == null || page.CurrentButton == null)
            {
                return null;
            }
            // Searches the parents, so a button nested inside a row finds that row.
            return page.CurrentButton.GetComponentInParent<SettingsField>();
        }

        void ShowPage(int page)
        {
            for (int i = 0; pageRoots != null && i < pageRoots.Length; i++)
            {
                // An index outside the array hides every page root.
                MassUtils.SetActive(pageRoots[i], i == page);
            }
        }

        public void MoveNext()
        {
            if (CurrentDropdown != null)
            {
                // While a dropdown is open, up and down move its options instead of the page's
                // rows.
                CurrentDropdown.MoveNext();
            }
            else if (CurrentPage() != null)
            {
                CurrentPage().MoveNext();
            }
        }

        public void MovePrevious()
        {
            if (CurrentDropdown != null)
            {
                CurrentDropdown.MovePrevious();
            }
            else if (CurrentPage() != null)
            {
                CurrentPage().MovePrevious();
            }
        }

        public void MoveLeft()
        {
            CurrentField()?.MoveLeft();
        }

        public void MoveRight()
        {
            CurrentField()?.MoveRight();
        }

        public void NextPage()
        {
            // Pages cannot change while a dropdown or key binding has focus, and ShowPage runs
            // only when the group reports that it moved.
            if (!IsInFocus() && pages != null && pages.MoveNext())
            {
                ShowPage(pages.CurrentId);
            }
        }

        public void PreviousPage()
        {
            if (!IsInFocus() && pages != null && pages.MovePrevious())
            {
                ShowPage(pages.CurrentId);
            }
        }

        /// <summary>
        /// With a dropdown open, takes the highlighted option for the row; otherwise presses the
        /// row.
        /// </summary>
        public void Submit()
        {
            // The row is read before the dropdown submits, so the change is reported on the row
            // that opened it.
            SettingsField field = CurrentField();
            if (CurrentDropdown != null)
            {
                CurrentDropdown.Submit();
                // Calling the row's ValueChanged with true passes the chosen option on as a
                // finished change.
                field?.ValueChanged(true);
            }
            else
            {
                field?.OnClick();
            }
        }

        public bool IsMappingInputWait()
        {
            return mappingField != null;
        }
    }
}
