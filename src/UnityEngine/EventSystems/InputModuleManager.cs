/*
 * Routes input for a fixed number of local player slots. Each slot in the shared gameInputConfig
 * array records which gamepad id it owns and whether it holds the one keyboard-and-mouse. Button,
 * stick, motion, vibration and config requests are forwarded to the GamePadInputModule or
 * KeyboardAndMouseInputModule on the same GameObject, chosen from that slot state. Awake adds one
 * slot and builds the array. _ResetAllInputs gives the pads with ids 1 upward to the leading slots
 * and the keyboard to the extra last slot. Pad changes, activation changes and
 * keyboard-availability changes all update the array and then raise static events, while UI
 * helpers keep an EventSystem selection alive.
 */
using System;
using SolvaVo.Collections;
using SolvaVo.FreeBlades;
using BrataDor.InputControl;
using BrataDor.SteamPlatform;
using BrataDor.Utils;
using UnityEngine.EventSystems;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine.InputSystem;

namespace UnityEngine.EventSystems
{
    /// <summary>
    /// Each public static method forwards to a private underscore-prefixed twin on the singleton
    /// and returns a neutral value (false, -1, None, 0 or null) when the looked-up instance is
    /// null. The shown code looks up either Instance or InstanceOnDisable depending on the method,
    /// so keep that choice as it is when editing a wrapper.
    /// </summary>
    public class InputModuleManager : SingletonDestroyable<InputModuleManager>
    {
        /// <summary>
        /// Cached lazily; NonSerialized keeps Unity from saving it with the component, so it is
        /// always filled at runtime by the getter below.
        /// </summary>
        [System.NonSerialized]private GamePadInputModule gamePadInputModule_;
        public GamePadInputModule gamePadInputModule
        {
            get
            {
                // Unity's overloaded == also treats a destroyed component as null, so the lookup
                // repeats until a GamePadInputModule is found on this GameObject; callers get null
                // while none is attached.
                if (gamePadInputModule_ == null)
                {
                    gamePadInputModule_ = GetComponent<GamePadInputModule>();
                }
                return gamePadInputModule_;
            }
        }

        /// <summary>
        /// Cached the same way as gamePadInputModule_ and never serialized.
        /// </summary>
        [System.NonSerialized] private KeyboardAndMouseInputModule keyboardAndMouseInputModule_;
        public KeyboardAndMouseInputModule keyboardAndMouseInputModule
        {
            get
            {
                // Repeats GetComponent on each access until a KeyboardAndMouseInputModule is
                // attached, then serves the cached reference.
                if (keyboardAndMouseInputModule_ == null)
                {
                    keyboardAndMouseInputModule_ = GetComponent<KeyboardAndMouseInputModule>();
                }
                return keyboardAndMouseInputModule_;
            }
        }

        /// <summary>
        /// Per-slot state. activePadId can keep a pad id while activePad is false, so a slot
        /// remembers the pad it last owned and _AddNewPad can return it on reconnect; -1 marks a
        /// slot that requests no pad. activeKeyboardConfig and activePadConfig index the modules'
        /// customConfigs arrays, and activated tells whether the player currently takes part.
        /// </summary>
        [System.Serializable]
        public class GameInputConfig
        {
            /// <summary>
            /// Exclusive across slots: _SetActiveKeyboardForPlayer sets it on at most one slot at a
            /// time, although _DeactivatePlayerInput restores it on the deactivated slot
            /// afterwards.
            /// </summary>
            public bool activeKeyboard = false;
            public int activePadId = 0;
            public bool activePad = false;

            public int activeKeyboardConfig = 0;
            public int activePadConfig = 0;

            public bool activated = false;
        }

        /// <summary>
        /// Serialized value before Awake; Awake adds one, so at runtime this is the slot count
        /// including the extra keyboard slot. With the default 4 the array has 5 slots, indexes 0
        /// to 4, and the last one is index 4.
        /// </summary>
        [SerializeField, Tooltip("Ile graczy z różnymi inputami maksymalnie będzie miała gra")] public int playerNumberMax = 4;

        /// <summary>
        /// Null until InitializePlayers runs from Awake. A few getters check for null, but most
        /// per-player methods index it directly and need playerNumber to be a valid slot.
        /// </summary>
        GameInputConfig[] gameInputConfig = null;

        /// <summary>
        /// Keyboard detection used on Steam Deck hardware; in the shown code it only moves None to
        /// Checking (in _ResetAllInputs) and Checking to Found (in Update), never back.
        /// </summary>
        private enum CheckKeyboardAndMouse
        {
            None,
            Checking,
            Found
            }
        /// <summary>
        /// Starts at None, so the first _ResetAllInputs on a Steam Deck is the one that switches
        /// detection on.
        /// </summary>
        private CheckKeyboardAndMouse checkKeyboardAndMouse = CheckKeyboardAndMouse.None;

        /// <summary>
        /// When false, resets give the keyboard to no slot and disable the keyboard module; true by
        /// default so non-Deck hardware gets the keyboard on the last slot.
        /// </summary>
        private bool keyboardAndMouseAvailable = true;

        /// <summary>
        /// The order matters: base.Awake first, then the increment, then InitializePlayers, because
        /// the array length is read from playerNumberMax at that moment.
        /// </summary>
        public override void Awake()
        {
            base.Awake();
            // Adds the trailing slot that InitializePlayers gives pad id -1 and _ResetAllInputs
            // gives the keyboard.
            playerNumberMax++;
            var switchMngr = UnityInputManager.Instance;
            InitializePlayers();
        }

        /// <summary>
        /// Returns false when there is no manager, so callers can use it before the scene has one.
        /// </summary>
        public static bool IsAnyInputAvailable()
        {
            if (InstanceOnDisable != null)
                return InstanceOnDisable._IsAnyInputAvailable();
            else
                return false;
        }

        private bool _IsAnyInputAvailable()
        {
            // A slot counts when it owns a live pad (activePad with an id of 0 or more) or holds
            // the keyboard; && binds tighter than ||, so the keyboard flag alone is enough. An
            // array whose slots own nothing gives false.
            for (int i = 0, count = gameInputConfig.Length; i < count; i++ )
            {
                if (gameInputConfig[i].activePad && gameInputConfig[i].activePadId >= 0 || gameInputConfig[i].activeKeyboard)
                    return true;
            }
            return false;
        }

        #region Input config

        /// <summary>
        /// Pad and keyboard choices are stored under separate keys built from the caller id; for
        /// example id "p1" gives "GamePadConfigSave_p1" here and "KeyboardConfigSave_p1" below.
        /// </summary>
        public static string GetGamePadConfigSave(string id)
        {
            return "GamePadConfigSave_" + id;
        }
        public static string GetKeyboardConfigSave(string id)
        {
            return "KeyboardConfigSave_" + id;
        }

        /// <summary>
        /// Silently does nothing when InstanceOnDisable is null, so the stored indexes are applied
        /// only once a manager exists.
        /// </summary>
        public static void LoadPlayerInputConfig(int playerNumber, string id)
        {
            if (InstanceOnDisable != null)
                InstanceOnDisable._LoadPlayerInputConfig(playerNumber, id);
        }
        /// <summary>
        /// Reads the stored config index for the key through ZalteVio, passing 0 as the fallback
        /// value to that call.
        /// </summary>
        private int _LoadGamePadConfigFromSave(string key, int defaultValue)
        {
            return ZalteVio.GetIntWithoutInit(key, 0);
        }
        private int _LoadKeyboardConfigFromSave(string key, int defaultValue)
        {
            return ZalteVio.GetIntWithoutInit(key, 0);
        }
        /// <summary>
        /// Loads only the config kinds the slot currently owns; a slot without a live pad keeps its
        /// pad index, and one without the keyboard keeps its keyboard index.
        /// </summary>
        private void _LoadPlayerInputConfig(int playerNumber, string id)
        {
            // Rejects negative or too-large slot numbers and null or empty ids before the array is
            // touched.
            if (playerNumber < 0 || playerNumber >= playerNumberMax || String.IsNullOrEmpty(id))
                return;

            if (gameInputConfig[playerNumber].activePad && gameInputConfig[playerNumber].activePadId >= 0)
            {
                int lengthConfigs = gamePadInputModule.customConfigs.Length;
                int padConfig = _LoadGamePadConfigFromSave(GetGamePadConfigSave(id), 0);
                // The stored index must fit the module's current config list: with 3 pad configs a
                // stored 2 is applied, while a stored 5 or -1 leaves activePadConfig unchanged.
                if (padConfig >= 0 && padConfig < lengthConfigs)
                    gameInputConfig[playerNumber].activePadConfig = padConfig;
            }
            if (gameInputConfig[playerNumber].activeKeyboard)
            {
                int lengthConfigs = keyboardAndMouseInputModule.customConfigs.Length;
                int keyboardAndMouseConfig = _LoadKeyboardConfigFromSave(GetKeyboardConfigSave(id), 0);
                // Same bounds rule as the pad branch, checked against the keyboard module's
                // customConfigs length.
                if (keyboardAndMouseConfig >= 0 && keyboardAndMouseConfig < lengthConfigs)
                    gameInputConfig[playerNumber].activeKeyboardConfig = keyboardAndMouseConfig;
            }
        }

        /// <summary>
        /// Writes only the indexes for devices the slot owns at call time, so a keyboard-only slot
        /// never overwrites the pad key for that id.
        /// </summary>
        private void _SavePlayerInputConfig(int playerNumber, string id)
        {
            if (playerNumber < 0 || playerNumber >= playerNumberMax || String.IsNullOrEmpty(id))
                return;

            if (gameInputConfig[playerNumber].activePad && gameInputConfig[playerNumber].activePadId >= 0)
                BrataDor.Utils.ZalteVio.SetInt(GetGamePadConfigSave(id), gameInputConfig[playerNumber].activePadConfig);
            if (gameInputConfig[playerNumber].activeKeyboard)
                BrataDor.Utils.ZalteVio.SetInt(GetKeyboardConfigSave(id), gameInputConfig[playerNumber].activeKeyboardConfig);
        }

        /// <summary>
        /// Returns -1 when no manager exists, the same value used for a slot without a live pad.
        /// </summary>
        public static int GetActivePadConfigId(int playerNumber)
        {
            if (InstanceOnDisable != null)
                return InstanceOnDisable._GetActivePadConfigId(playerNumber);
            else
                return -1;
        }
        /// <summary>
        /// Checks only for a negative number or a missing array; the result is -1 when the slot
        /// owns no live pad, which callers can tell apart from config index 0.
        /// </summary>
        private int _GetActivePadConfigId(int playerNumber)
        {
            if (playerNumber < 0 || gameInputConfig == null)
                return -1;

            if (gameInputConfig[playerNumber].activePad && gameInputConfig[playerNumber].activePadId >= 0)
                return gameInputConfig[playerNumber].activePadConfig;
            else
                return -1;
        }

        /// <summary>
        /// Returns false without a manager; otherwise true only when the index was stored and
        /// saved.
        /// </summary>
        public static bool SetActivePadConfigId(int playerNumber, string id, int padConfig)
        {
            if (InstanceOnDisable != null)
                return InstanceOnDisable._SetActivePadConfigId(playerNumber, id, padConfig);
            else
                return false;
        }
        /// <summary>
        /// Stores the index only when the slot owns a live pad and 0 &lt;= padConfig &lt;
        /// customConfigs.Length. On success it saves under id, and that save also writes the
        /// keyboard index if the slot holds the keyboard.
        /// </summary>
        private bool _SetActivePadConfigId(int playerNumber, string id, int padConfig)
        {
            if (playerNumber < 0 || gameInputConfig == null)
                return false;

            if (gameInputConfig[playerNumber].activePad && gameInputConfig[playerNumber].activePadId >= 0)
            {
                int lengthConfigs = gamePadInputModule.customConfigs.Length;
                if (padConfig >= 0 && padConfig < lengthConfigs)
                {
                    gameInputConfig[playerNumber].activePadConfig = padConfig;
                    _SavePlayerInputConfig(playerNumber, id);
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Null signals that no manager exists; ReverseSubmitCancel and ReloadInputConfig rely on
        /// that to return early.
        /// </summary>
        public static GamePadInputModule.CustomConfig[] GetGamePadCustomConfigs()
        {
            if (InstanceOnDisable != null)
                return InstanceOnDisable._GetGamePadCustomConfigs();
            else
                return null;
        }
        private GamePadInputModule.CustomConfig[] _GetGamePadCustomConfigs()
        {
            return gamePadInputModule.customConfigs;
        }

        /// <summary>
        /// Returns null without a manager, which ReloadInputConfig uses to skip the keyboard
        /// reload.
        /// </summary>
        public static KeyboardAndMouseInputModule.CustomConfig[] GetKeyboardAndMouseCustomConfigs()
        {
            if (InstanceOnDisable != null)
                return InstanceOnDisable._GetKeyboardAndMouseCustomConfigs();
            else
                return null;
        }
        private KeyboardAndMouseInputModule.CustomConfig[] _GetKeyboardAndMouseCustomConfigs()
        {
            return keyboardAndMouseInputModule.customConfigs;
        }



        /// <summary>
        /// Returns -1 when no manager exists, matching the value for a slot that does not hold the
        /// keyboard.
        /// </summary>
        public static int GetActiveKeyboardConfigId(int playerNumber)
        {
            if (InstanceOnDisable != null)
                return InstanceOnDisable._GetActiveKeyboardConfigId(playerNumber);
            else
                return -1;
        }
        /// <summary>
        /// -1 means the slot does not hold the keyboard; otherwise its stored keyboard config index
        /// is returned.
        /// </summary>
        private int _GetActiveKeyboardConfigId(int playerNumber)
        {
            if (playerNumber < 0 || gameInputConfig == null)
                return -1;

            if (gameInputConfig[playerNumber].activeKeyboard)
                return gameInputConfig[playerNumber].activeKeyboardConfig;
            else
                return -1;
        }

        /// <summary>
        /// Returns false when no manager exists, so nothing is stored or saved.
        /// </summary>
        public static bool SetActiveKeyboardConfigId(int playerNumber, string id, int keyboardConfig)
        {
            if (InstanceOnDisable != null)
                return InstanceOnDisable._SetActiveKeyboardConfigId(playerNumber, id, keyboardConfig);
            else
                return false;
        }
        /// <summary>
        /// Mirrors _SetActivePadConfigId: the slot must hold the keyboard and the index must be
        /// within the keyboard customConfigs. Success saves every kind the slot owns under id.
        /// </summary>
        private bool _SetActiveKeyboardConfigId(int playerNumber, string id, int keyboardConfig)
        {
            if (playerNumber < 0 || gameInputConfig == null)
                return false;

            if (gameInputConfig[playerNumber].activeKeyboard)
            {
                int lengthConfigs = keyboardAndMouseInputModule.customConfigs.Length;
                if (keyboardConfig >= 0 && keyboardConfig < lengthConfigs)
                {
                    gameInputConfig[playerNumber].activeKeyboardConfig = keyboardConfig;
                    _SavePlayerInputConfig(playerNumber, id);
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Returns the same keyboard module array as GetKeyboardAndMouseCustomConfigs.
        /// </summary>
        public static KeyboardAndMouseInputModule.CustomConfig[] GetKeyboardCustomConfigs()
        {
            if (InstanceOnDisable != null)
                return InstanceOnDisable._GetKeyboardCustomConfigs();
            else
                return null;
        }
        private KeyboardAndMouseInputModule.CustomConfig[] _GetKeyboardCustomConfigs()
        {
            return keyboardAndMouseInputModule.customConfigs;
        }

        /// <summary>
        /// Returns early when no manager exists; otherwise the pad module's Initialization runs
        /// before each pad config is told to swap submit and cancel.
        /// </summary>
        public static void ReverseSubmitCancel(bool reverse)
        {
            GamePadInputModule.CustomConfig[] customConfigs = GetGamePadCustomConfigs();
            if (customConfigs == null)
                return;
            // InstanceOnDisable is non-null here because GetGamePadCustomConfigs returned a
            // non-null array only after the same check.
            SingletonDestroyable<InputModuleManager>.InstanceOnDisable.gamePadInputModule.Initialization();
            for (int i = 0, count = customConfigs.Length; i < count; i++)
            {
                customConfigs[i].ReverseSubmitCancel(reverse);
            }
        }

        /// <summary>
        /// Reloads every pad config and then every keyboard config, running each module's
        /// Initialization before its configs load. The two blocks are independent, so a null array
        /// for one kind still lets the other reload.
        /// </summary>
        public static void ReloadInputConfig()
        {
            {
                GamePadInputModule.CustomConfig[] customConfigs = GetGamePadCustomConfigs();
                if (customConfigs != null)
                {
                    SingletonDestroyable<InputModuleManager>.InstanceOnDisable.gamePadInputModule.Initialization();
                    for (int i = 0, count = customConfigs.Length; i < count; i++)
                    {
                        customConfigs[i].LoadConfig();
                    }
                }
            }

            {
                KeyboardAndMouseInputModule.CustomConfig[] customConfigs = GetKeyboardAndMouseCustomConfigs();
                if (customConfigs != null)
                {
                    SingletonDestroyable<InputModuleManager>.InstanceOnDisable.keyboardAndMouseInputModule.Initialization();
                    for (int i = 0, count = customConfigs.Length; i < count; i++)
                    {
                        customConfigs[i].LoadConfig();
                    }
                }
            }
        }

        #endregion Input config

        #region Input players

        /// <summary>
        /// Builds playerNumberMax slots. Slot i asks for pad id i+1 and the last slot gets -1, so
        /// with 5 slots the ids are 1, 2, 3, 4, -1.
        /// </summary>
        private void InitializePlayers()
        {
            gameInputConfig = new GameInputConfig[playerNumberMax];

            for (int i = 0; i < playerNumberMax; i++)
            {
                gameInputConfig[i] = new GameInputConfig();

                gameInputConfig[i].activeKeyboard = false;

                gameInputConfig[i].activePadId = i + 1;
                if (i == playerNumberMax - 1)
                    gameInputConfig[i].activePadId = -1;

                // activePad starts false; ownership is decided in _ResetAllInputs through the pad
                // module's availability check.
                gameInputConfig[i].activePad = false;

                // Every slot starts activated, so pads found during the reset below are registered
                // as main active devices at once.
                gameInputConfig[i].activated = true;
            }

            // Must run after every slot exists, because the reset reads and writes all of them.
            _ResetAllInputs();
        }

        #region Keyboard and mouse available/unavailable

        /// <summary>
        /// Does nothing when Instance is null.
        /// </summary>
        public static void ResetAllInputs()
        {
            if (Instance != null)
                Instance._ResetAllInputs();
        }

        void _RefreshKeyboardCursor()
        {
        }

        /// <summary>
        /// Re-activates every slot, settles keyboard availability, gives the keyboard to the last
        /// slot, and reassigns pads with the fixed i+1 scheme. It then raises one per-player change
        /// event per slot and finally one global change event.
        /// </summary>
        private void _ResetAllInputs()
        {
            for (int i = 0; i < playerNumberMax; i++)
            {
                gameInputConfig[i].activated = true;
            }

            // On Steam Deck hardware the first reset assumes no keyboard and starts detection.
            // Later resets skip this because the state is no longer None, so the result Update
            // reached stays in force.
            HardwareType hardwareType = SteamManager.GetHardwareType();
            if (hardwareType == HardwareType.SteamDeck && checkKeyboardAndMouse == CheckKeyboardAndMouse.None)
            {
                checkKeyboardAndMouse = CheckKeyboardAndMouse.Checking;
                keyboardAndMouseAvailable = false;
            }

            if (keyboardAndMouseAvailable)
            {
                // The keyboard always goes to the extra last slot here, and every other slot loses
                // the flag.
                _SetActiveKeyboardForPlayer(playerNumberMax - 1);
                keyboardAndMouseInputModule.enabled = (true);
            }
            else
            {
                // -1 clears the keyboard flag on every slot and tells the keyboard module that the
                // keyboard is not a main device.
                _SetActiveKeyboardForPlayer(-1);
                keyboardAndMouseInputModule.enabled = (false);
            }

            _RefreshKeyboardCursor();

            // Slots before the last ask for pad i+1. _SetActivePadForPlayer marks a pad live only
            // if the pad module reports that id available, so unconnected ids stay remembered but
            // inactive, and the last slot asks for -1.
            for (int i = 0; i < playerNumberMax; i++)
            {
                if (i == playerNumberMax - 1)
                {
                    _SetActivePadForPlayer(i, -1);
                }
                else
                {
                    _SetActivePadForPlayer(i, i + 1);
                }

                // Raised for each slot inside the loop, so a listener can see later slots still
                // holding their previous pad state.
                ActionPlayerInputChange(i);
            }
            // Uses the current module's type, which also updates defaultInputModuleType when it is
            // not None.
            ActionInputChange(GetInputModuleType());
        }
        #endregion

        /// <summary>
        /// Polls only while detection is Checking. The first key press seen on Keyboard.current
        /// marks the keyboard found, gives it to the last slot, enables and activates the keyboard
        /// module, and notifies listeners for every slot and globally.
        /// </summary>
        private void Update()
        {
            if (checkKeyboardAndMouse == CheckKeyboardAndMouse.Checking)
            {
                // Keyboard.current is null when the Input System has no keyboard device, and that
                // is checked before reading anyKey.
                Keyboard keyboard = Keyboard.current;
                if (keyboard != null && keyboard.anyKey.isPressed)
                {
                    // Moving to Found stops the polling for the rest of this instance's life,
                    // since nothing in the shown code sets Checking again.
                    checkKeyboardAndMouse = CheckKeyboardAndMouse.Found;
                    keyboardAndMouseAvailable = true;

                    if (keyboardAndMouseAvailable)
                    {
                        _SetActiveKeyboardForPlayer(playerNumberMax - 1);
                        keyboardAndMouseInputModule.enabled = (true);
                        keyboardAndMouseInputModule.ActivateModule();

                        for (int i = 0; i < playerNumberMax; i++)
                        {
                            ActionPlayerInputChange(i);
                        }

                        ActionInputChange(GetInputModuleType());
                    }
                }
            }
        }

        #region Activation player input

        /// <summary>
        /// Deaktywuje inputy wszystkich graczy poza podanym
        /// </summary>
        /// <param name="playerNumber">numer gracza, który nie zostanie deaktywowany</param>
        public static void ResetActivatePlayerInput(int playerNumber)
        {
            if (Instance != null)
                Instance._ResetActivatePlayerInput(playerNumber);
        }

        /// <summary>
        /// Exactly one slot ends activated. Passing -1, or any number outside 0 to
        /// playerNumberMax-1, deactivates all of them.
        /// </summary>
        private void _ResetActivatePlayerInput(int playerNumber)
        {
            for (int i = 0; i < playerNumberMax; i++)
            {
                if (i == playerNumber)
                    ActivatePlayerInput(i);
                else
                    DeactivatePlayerInput(i);
            }
        }

        /// <summary>
        /// Ustawia gracza i jego input jako aktywnego, jeżeli podany jest input, to dany input deaktywuje inputy innych graczy, które aktywowały dany input
        /// </summary>
        /// <param name="playerNumber">numer gracza, który zostanie ustawiony w stan aktywny</param>
        public static void ActivatePlayerInput(int playerNumber)
        {
            if (Instance != null)
                Instance._ActivatePlayerInput(playerNumber);
        }

        /// <summary>
        /// Marks the slot active and registers its live pad with the pad module as a main active
        /// device. If the slot holds the keyboard, it calls _SetActiveKeyboardForPlayer for it,
        /// which sets the module's keyboard main-device flag again. playerNumber must be a valid
        /// slot index.
        /// </summary>
        private void _ActivatePlayerInput(int playerNumber)
        {
            gameInputConfig[playerNumber].activated = true;
            if (gameInputConfig[playerNumber].activePad && gameInputConfig[playerNumber].activePadId >= 0)
                gamePadInputModule.AddMainActiveDeviceJoystickId(gameInputConfig[playerNumber].activePadId);
            if (gameInputConfig[playerNumber].activeKeyboard)
                _SetActiveKeyboardForPlayer(playerNumber);
        }

        #endregion Activation player input

        #region Deactivation player input

        /// <summary>
        /// Ustawia gracza i jego input jako nieaktywnego
        /// </summary>
        /// <param name="playerNumber">numer gracza, który zostanie ustawiony w stan nieaktywny</param>
        public static void DeactivatePlayerInput(int playerNumber)
        {
            if (InstanceOnDisable != null)
                InstanceOnDisable._DeactivatePlayerInput(playerNumber);
        }

        /// <summary>
        /// Clears activated and drops the slot's live pad from the module's main devices, while the
        /// slot keeps ownership of the pad. For a keyboard slot the -1 call clears every slot's
        /// flag and turns off the keyboard main device, and the next line restores this slot's
        /// flag. The slot therefore keeps the keyboard while the module no longer treats it as
        /// main.
        /// </summary>
        private void _DeactivatePlayerInput(int playerNumber)
        {
            gameInputConfig[playerNumber].activated = false;
            if (gameInputConfig[playerNumber].activePad && gameInputConfig[playerNumber].activePadId >= 0)
                gamePadInputModule.RemoveMainActiveDeviceJoystickId(gameInputConfig[playerNumber].activePadId);
            if (gameInputConfig[playerNumber].activeKeyboard)
            {
                _SetActiveKeyboardForPlayer(-1);
                gameInputConfig[playerNumber].activeKeyboard = true;
            }
        }

        /// <summary>
        /// Ustawia gracza i jego input jako nieaktywnego
        /// </summary>
        /// <param name="playerNumber">numer gracza, który zostanie ustawiony w stan nieaktywny</param>
        public static void DeactivatePartyPlayerInput(int playerNumber)
        {
            if (InstanceOnDisable != null)
                InstanceOnDisable._DeactivatePartyPlayerInput(playerNumber);
        }

        /// <summary>
        /// Runs the normal deactivation first. Because that leaves this slot's keyboard flag set,
        /// the keyboard block repeats here with the same outcome.
        /// </summary>
        private void _DeactivatePartyPlayerInput(int playerNumber)
        {
            _DeactivatePlayerInput(playerNumber);
            if (gameInputConfig[playerNumber].activeKeyboard)
            {
                _SetActiveKeyboardForPlayer(-1);
                gameInputConfig[playerNumber].activeKeyboard = true;
            }
        }

        /// <summary>
        /// Zwraca numer gracza bez zmian
        /// </summary>
        /// <param name="playerNumber">numer gracza</param>
        public static int SplitInput(int playerNumber, bool keyboardUsed)
        {
            if (InstanceOnDisable != null)
                return InstanceOnDisable._SplitInput(playerNumber, keyboardUsed);
            else
                return playerNumber;
        }
        /// <summary>
        /// Returns the player number unchanged; keyboardUsed does not affect the result.
        /// </summary>
        private int _SplitInput(int playerNumber, bool keyboardUsed)
        {
            return playerNumber;
        }

        #endregion Deactivation player input



        #region Keyboard

        /// <summary>
        /// Ustawia klawiaturę, czy mają być odczytywane wejścia z niej
        /// </summary>
        /// <param name="available">dostępność i odczytywanie wejścia z klawiatury</param>
        /// <returns>true, jeżeli dostępność klawiatury została zmieniona</returns>
        public static bool SetKeyboardAndMouseAvailable(bool available)
        {
            if (Instance != null)
                return Instance._SetKeyboardAndMouseAvailable(available);
            else
                return false;
        }
        /// <summary>
        /// Returns false and changes nothing when the requested state equals the current one; true
        /// means ownership was actually changed.
        /// </summary>
        private bool _SetKeyboardAndMouseAvailable(bool available)
        {
            if (keyboardAndMouseAvailable != available)
            {
                // Disabling is refused, returning false with nothing changed, unless at least one
                // slot owns a live pad. Turning the keyboard off therefore never leaves every slot
                // without a device.
                if (available == false)
                {
                    int? foundPlayerNumber = null;
                    for (int i = 0; i < playerNumberMax; i++)
                    {
                        if (gameInputConfig[i].activePad && gameInputConfig[i].activePadId >= 0)
                        {
                            foundPlayerNumber = i;
                            break;
                        }
                    }
                    if (foundPlayerNumber == null)
                        return false;
                }

                // Set before the ownership changes below. Unlike _ResetAllInputs, this path does
                // not toggle the keyboard module's enabled state.
                keyboardAndMouseAvailable = available;

                if (available)
                {
                    // Enabling gives the keyboard to the last slot and notifies only that slot.
                    _SetActiveKeyboardForPlayer(playerNumberMax - 1);

                    ActionPlayerInputChange(playerNumberMax - 1);
                }
                else
                {
                    // Remembers which slot held the keyboard before clearing it, so only that slot
                    // is notified; if no slot held it, no event fires.
                    int? foundPlayerNumber = null;
                    for (int i = 0; i < playerNumberMax; i++)
                    {
                        if (gameInputConfig[i].activeKeyboard)
                        {
                            foundPlayerNumber = i;
                            break;
                        }
                    }
                    _SetActiveKeyboardForPlayer(-1);

                    if (foundPlayerNumber != null)
                        ActionPlayerInputChange(foundPlayerNumber.Value);
                }


                return true;
            }
            else
                return false;
        }
        #endregion Keyboard

        #region Players

        private void DebugPrintPlayers(string info)
        {
            string str = info;
            for (int i = 0; i < playerNumberMax; i++)
            {
                str += "\ni: " + i + " activeKeyboard: " + gameInputConfig[i].activeKeyboard +" activePadId: "+ gameInputConfig[i].activePadId+ " activePad: " + gameInputConfig[i].activePad;
            }
        }

        private void RefreshMainPlayer()
        {
        }

        /// <summary>
        /// Ustawia klawiaturę dla danego gracza i wyłącza dla wszystkich innych
        /// </summary>
        /// <param name="playerId">id gracza</param>
        public void _SetActiveKeyboardForPlayer(int playerId)
        {
            for (int i = 0; i < playerNumberMax; i++)
            {
                gameInputConfig[i].activeKeyboard = i == playerId;
            }
            keyboardAndMouseInputModule.SetMainDeviceIsKeyboard(playerId >= 0);
        }

        /// <summary>
        /// Ustawia gamepad dla danego gracza i wyłącza dla wszystkich innych
        /// </summary>
        /// <param name="playerId">id gracza</param>
        /// <param name="padId">id gamepadu</param>
        public bool _SetActivePadForPlayer(int playerId, int padId)
        {
            if (gamePadInputModule.IsJoystickIdAvailable(padId))
            {
                for (int i = 0; i < playerNumberMax; i++)
                {
                    if (playerId != i && gameInputConfig[i].activePadId == padId && gameInputConfig[i].activePad)
                    {
                        gameInputConfig[i].activePad = false;
                        // The pad leaves the module's main devices here and is added again below
                        // only if the new owner is activated.
                        gamePadInputModule.RemoveMainActiveDeviceJoystickId(padId);
                        break;
                    }
                }
                // A deactivated slot still takes ownership but is not a main active device until
                // _ActivatePlayerInput runs for it.
                if (gameInputConfig[playerId].activated)
                    gamePadInputModule.AddMainActiveDeviceJoystickId(padId);

                gameInputConfig[playerId].activePadId = padId;
                gameInputConfig[playerId].activePad = true;
                return true;
            }
            else
            {
                // The requested id is kept even when unavailable, so a later _AddNewPad with the
                // same id finds this slot first.
                gameInputConfig[playerId].activePadId = padId;
                gameInputConfig[playerId].activePad = false;
                gamePadInputModule.RemoveMainActiveDeviceJoystickId(padId);
                return false;
            }
        }

        public static bool AddNewPad(int padId)
        {
            if (Instance != null)
                return Instance._AddNewPad(padId); else return false;
        }

        /// <summary>
        /// Returns false if the pad is already live on any slot. Otherwise it prefers a slot that
        /// remembers this id with activePad false (a reconnect), then the first slot without a live
        /// pad. Example with ids 1, 2, 3, 4, -1 and none live: pad 3 goes back to slot 2, and an
        /// unknown pad 9 goes to slot 0.
        /// </summary>
        public bool _AddNewPad(int padId)
        {
            for (int i = 0; i < playerNumberMax; i++)
            {
                if (gameInputConfig[i].activePadId == padId && gameInputConfig[i].activePad)
                    return false;
            }

            int found = -1;
            for (int i = 0; i < playerNumberMax; i++)
            {
                if (gameInputConfig[i].activePadId == padId && !gameInputConfig[i].activePad)
                {
                    found = i;
                    break;
                }
            }
            // The fallback can pick the keyboard slot whose id is -1 if all earlier slots own live
            // pads.
            if (found < 0)
            {
                for (int i = 0; i < playerNumberMax; i++)
                {
                    if (!gameInputConfig[i].activePad)
                    {
                        found = i;
                        break;
                    }
                }
            }

            if (found >= 0)
            {
                // Registration follows the slot's activated flag, as in _SetActivePadForPlayer.
                if (gameInputConfig[found].activated)
                    gamePadInputModule.AddMainActiveDeviceJoystickId(padId);

                // Overwrites whatever id this slot remembered, so that earlier pad no longer
                // matches this slot on reconnect.
                gameInputConfig[found].activePadId = padId;
                gameInputConfig[found].activePad = true;

                ActionPlayerInputChange(found);

                return true;
            }
            // Reached only when every slot already holds a live pad.
            return false;
        }

        public static bool RemovePad(int padId)
        {
            if (Instance != null)
                return Instance._RemovePad(padId); else return false;
        }

        /// <summary>
        /// Finds the first slot holding padId live, removes the pad from the module's main devices
        /// and clears activePad but keeps activePadId, so _AddNewPad can give the same slot the pad
        /// again. Returns false when no slot holds it live.
        /// </summary>
        public bool _RemovePad(int padId)
        {
            int found = -1;
            for (int i = 0; i < playerNumberMax; i++)
            {
                if (gameInputConfig[i].activePadId == padId && gameInputConfig[i].activePad)
                {
                    found = i;
                    break;
                }
            }
            if (found < 0)
                return false;

            gamePadInputModule.RemoveMainActiveDeviceJoystickId(padId);
            gameInputConfig[found].activePad = false;

            ActionPlayerInputChange(found);

            return true;
        }

        public static int GetActivePadId(int playerNumber)
        {
            // Uses Instance directly; playerNumber must be a valid slot.
            return Instance._GetActivePadId(playerNumber);
        }
        /// <summary>
        /// Returns -1 when the slot has no live pad, even if it still remembers an id.
        /// </summary>
        private int _GetActivePadId(int playerNumber)
        {
            if (gameInputConfig[playerNumber].activePad)
                return gameInputConfig[playerNumber].activePadId;
            else
                return -1;
        }

        public static int GetPlayerNumberForActivePadId(int activePadId)
        {
            return Instance._GetPlayerNumberForActivePadId(activePadId);
        }
        /// <summary>
        /// Returns the first slot whose live pad matches, or -1; a remembered but inactive id does
        /// not count.
        /// </summary>
        private int _GetPlayerNumberForActivePadId(int activePadId)
        {
            for (int i = 0; i < playerNumberMax; i++)
            {
                if (gameInputConfig[i].activePad && gameInputConfig[i].activePadId == activePadId)
                    return i;
            }
            return -1;
        }

        public static bool GetActiveKeyboard(int playerNumber)
        { return Instance._GetActiveKeyboard(playerNumber); }
        /// <summary>
        /// Reads the raw flag, so a deactivated slot that kept the keyboard still reports true.
        /// </summary>
        private bool _GetActiveKeyboard(int playerNumber)
        {
            return gameInputConfig[playerNumber].activeKeyboard;
        }
        #endregion

        #endregion Input players

        #region Actions

        /// <summary>
        /// Static, so subscriptions are kept in the class rather than in a particular manager
        /// instance.
        /// </summary>
        private static Action<AxisEventData> actionMoveDirection_;
        public static void ActionMoveDirection(AxisEventData axisEventData)
        {
            if (actionMoveDirection_ != null)
                actionMoveDirection_.Invoke(axisEventData);
        }

        public void RegisterActionHitTarget(Action<AxisEventData> _event)
        {
            // Removing before adding keeps a handler from being subscribed twice, and removing a
            // handler that is absent changes nothing. Every Register method below uses the same
            // pattern.
            actionMoveDirection_ -= _event;
            actionMoveDirection_ += _event;
        }

        public void UnregisterActionHitTarget(Action<AxisEventData> _event)
        {
            actionMoveDirection_ -= _event;
        }

        #endregion Actions

        #region Inputs actions

        #region Player input change action

        private static Action<int, InputModuleType> actionPlayerInputChange_;
        /// <summary>
        /// Each listener gets the slot number and that slot's type from
        /// GetInputModuleType(playerNumber). That type is the keyboard only when its last input is
        /// newer than the pad's.
        /// </summary>
        public static void ActionPlayerInputChange(int playerNumber)
        {
            if (actionPlayerInputChange_ != null)
                actionPlayerInputChange_.Invoke(playerNumber, GetInputModuleType(playerNumber));
        }

        public static void RegisterActionPlayerInputChange(Action<int, InputModuleType> _event)
        {
            actionPlayerInputChange_ -= _event;
            actionPlayerInputChange_ += _event;
        }

        public static void UnregisterActionPlayerInputChange(Action<int, InputModuleType> _event)
        {
            actionPlayerInputChange_ -= _event;
        }

        #endregion Player input change action

        #region Last player input change action

        private static Action<int, InputModuleType> actionLastPlayerInputChange_;
        public static void ActionLastPlayerInputChangePad(int padId)
        {
            if (InstanceOnDisable != null)
                InstanceOnDisable._ActionLastPlayerInputChangePad(padId);
        }

        /// <summary>
        /// Raises for the first slot whose live pad matches padId; nothing is raised if the pad is
        /// not live on any slot.
        /// </summary>
        private void _ActionLastPlayerInputChangePad(int padId)
        {
            for (int i = 0; i < playerNumberMax; i++)
            {
                if (gameInputConfig[i].activePadId == padId && gameInputConfig[i].activePad)
                {
                    ActionLastPlayerInputChange(i);
                    return;
                }
            }

        }
        private static void ActionLastPlayerInputChange(int playerNumber)
        {
            // Passes true for both device checks, which the wrapper also uses as defaults.
            if (actionLastPlayerInputChange_ != null)
                actionLastPlayerInputChange_.Invoke(playerNumber, GetInputModuleType(playerNumber, true, true));
        }

        public static void RegisterActionLastPlayerInputChange(Action<int, InputModuleType> _event)
        {
            actionLastPlayerInputChange_ -= _event;
            actionLastPlayerInputChange_ += _event;
        }

        public static void UnregisterActionLastPlayerInputChange(Action<int, InputModuleType> _event)
        {
            actionLastPlayerInputChange_ -= _event;
        }

        #endregion Last player input change action

        #endregion Inputs actions

        /// <summary>
        /// The module that last called ActivateModule; button and acceleration queries without a
        /// player number go to it.
        /// </summary>
        public ICustomInputModule currentInputModule;
        public static void ActivateModule(ICustomInputModule module)
        {
            if (Instance != null)
                Instance._ActivateModule(module);
        }
        /// <summary>
        /// Stores the module, raises the global change with its type, and then raises a per-player
        /// change for each activated slot only.
        /// </summary>
        private void _ActivateModule(ICustomInputModule module)
        {
            currentInputModule = module;

            ActionInputChange(GetInputModuleType());

            for (int i = 0; i < playerNumberMax; i++)
            {
                if (gameInputConfig[i].activated)
                    ActionPlayerInputChange(i);
            }

        }

        public static void DeactivateModule(ICustomInputModule module)
        {
            if (Instance != null)
                Instance._DeactivateModule(module);
        }

        /// <summary>
        /// Clears the current module whichever module is passed in.
        /// </summary>
        private void _DeactivateModule(ICustomInputModule module)
        {
            currentInputModule = null;
        }

        #region ConfigChange

        private static Action actionConfigChange_;

        /// <summary>
        /// Config listeners run first; then the global type is recomputed and broadcast, which also
        /// updates the default type.
        /// </summary>
        public static void ActionConfigChange()
        {
            if (actionConfigChange_ != null)
                actionConfigChange_.Invoke();

            if (InstanceOnDisable != null)
                InstanceOnDisable.ActionInputChange(GetInputModuleType());
        }

        public static void RegisterActionConfigChange(Action _event)
        {
            actionConfigChange_ -= _event;
            actionConfigChange_ += _event;
        }

        public static void UnregisterActionConfigChange(Action _event)
        {
            actionConfigChange_ -= _event;
        }

        #endregion ConfigChange

        #region Input change

        private static Action<InputModuleType> actionInputChange_;

        /// <summary>
        /// The default type is updated before listeners run, so a listener calling
        /// GetDefaultInputModuleType already sees the new value.
        /// </summary>
        private void ActionInputChange(InputModuleType inputModuleType)
        {
            SetDefaultInputModuleType(inputModuleType);
            if (actionInputChange_ != null)
                actionInputChange_.Invoke(inputModuleType);
        }

        public static void RegisterActionInputChange(Action<InputModuleType> _event)
        {
            actionInputChange_ -= _event;
            actionInputChange_ += _event;
        }

        public static void UnregisterActionInputChange(Action<InputModuleType> _event)
        {
            actionInputChange_ -= _event;
        }

        #endregion Input change

        /// <summary>
        /// Cloud-save key under which SetGamePadInputGraphics stores the chosen type as an int.
        /// </summary>
        const string ChangeGamePadInputGraphicsSaveKey = "CGPIGSK";

        /// <summary>
        /// Starts as KeyboardAndMouse and afterwards holds the last non-None type passed to
        /// SetDefaultInputModuleType.
        /// </summary>
        static InputModuleType defaultInputModuleType = InputModuleType.KeyboardAndMouse;
        public static InputModuleType GetDefaultInputModuleType()
        {
            return defaultInputModuleType;
        }
        public static void SetDefaultInputModuleType(InputModuleType inputModuleType)
        {
            // None is ignored, so the default keeps the last real type while no module is current.
            if (inputModuleType != InputModuleType.None)
                defaultInputModuleType = inputModuleType;
        }

        #region Inputs type
        public static InputModuleType GetInputModuleType()
        {
            if (Instance != null)
                return Instance._GetInputModuleType();
            else
                return InputModuleType.None;
        }
        private InputModuleType _GetInputModuleType()
        {
            // Returns None whenever no module is current, for example after DeactivateModule.
            if (currentInputModule != null)
            {
                return currentInputModule.GetInputModuleType();
            }
            else
            {
                return InputModuleType.None;
            }
        }

        /// <summary>
        /// counter is a zero-based position across the groups searched in _GetInactiveModuleType;
        /// None means there is no such position.
        /// </summary>
        public static InputModuleType GetInactiveModuleType(int counter)
        {
            if (Instance != null)
                return Instance._GetInactiveModuleType(counter);
            else
                return InputModuleType.None;
        }

        private void PrintGameInputs()
        {
            string str = "GameInputs\n";
            for (int i = 0; i < playerNumberMax; i++)
            {
                str += "\n";
                str += "gameInputConfig " + i;
                str += "\n";
                str += "activated: " + gameInputConfig[i].activated;
                str += "\n";
                str += "activePad: " + gameInputConfig[i].activePad;
                str += "\n";
                str += "activePadId: " + gameInputConfig[i].activePadId;
                str += "\n";
                str += "activeKeyboard: " + gameInputConfig[i].activeKeyboard;
                str += "\n";
                str += "\n";
            }
        }

        /// <summary>
        /// counter walks three groups in order and returns the type at that position. The groups
        /// are deactivated slots with a live pad, then activated slots owning both a live pad and
        /// the keyboard, then deactivated keyboard slots. Example: with one slot in each of the
        /// first two groups, counter 0 gives the first slot's pad type, counter 1 the second slot's
        /// type, and counter 2 gives None.
        /// </summary>
        private InputModuleType _GetInactiveModuleType(int counter)
        {
            int foundCount = 0;
            {
                for (int i = 0; i < playerNumberMax; i++)
                {
                    if (gameInputConfig[i].activated == false && gameInputConfig[i].activePad && gameInputConfig[i].activePadId >= 0)
                    {
                        if (foundCount == counter)
                            return gamePadInputModule.GetInputModuleType(gameInputConfig[i].activePadId);
                        foundCount++;
                    }
                }
                for (int i = 0; i < playerNumberMax; i++)
                {
                    if (gameInputConfig[i].activated == true && gameInputConfig[i].activePad && gameInputConfig[i].activePadId >= 0 && gameInputConfig[i].activeKeyboard)
                    {
                        // Returns the pad's type when the pad's last input time is not later than
                        // the keyboard's, otherwise the keyboard type, so ties go to the pad.
                        // Either way the slot uses one counter position.
                        if (gamePadInputModule.GetLastInputTime(gameInputConfig[i].activePadId) <= keyboardAndMouseInputModule.GetLastInputTime(0))
                        {
                            if (foundCount == counter)
                                return gamePadInputModule.GetInputModuleType(gameInputConfig[i].activePadId);
                        }
                        else
                        {
                            if (foundCount == counter)
                                return keyboardAndMouseInputModule.GetInputModuleType();
                        }
                        foundCount++;
                    }
                }
                for (int i = 0; i < playerNumberMax; i++)
                {
                    if (gameInputConfig[i].activated == false && gameInputConfig[i].activeKeyboard)
                    {
                        if (foundCount == counter)
                            return keyboardAndMouseInputModule.GetInputModuleType();
                        foundCount++;
                    }
                }
            }

            return InputModuleType.None;
        }
        #endregion

        #region Action and info

        /// <summary>
        /// Looks the key up without a player, so the pad module chooses the config. A null or empty
        /// key returns None without reaching the module.
        /// </summary>
        public static InputControlType GetGamePadKeyCode(string inputKey, int inputKeyNumber)
        {
            if (Instance != null)
            { if (!String.IsNullOrEmpty(inputKey))
                    return Instance._GetGamePadKeyCode(inputKey, inputKeyNumber); }
            return InputControlType.None;
        }
        private InputControlType _GetGamePadKeyCode(string inputKey, int inputKeyNumber)
        { return gamePadInputModule.GetKeyCode(inputKey, inputKeyNumber); }

        public static InputControlType GetGamePadKeyCode(string inputKey, int inputKeyNumber, int playerNumber)
        {
            if (Instance != null)
            { if (!String.IsNullOrEmpty(inputKey))
                    return Instance._GetGamePadKeyCode(inputKey, inputKeyNumber, playerNumber); }
            return InputControlType.None;
        }
        /// <summary>
        /// Passes the slot's activePadConfig even when the slot owns no live pad, so it does not
        /// depend on a pad being connected.
        /// </summary>
        private InputControlType _GetGamePadKeyCode(string inputKey, int inputKeyNumber, int playerNumber)
        { return gamePadInputModule.GetKeyCode(inputKey, inputKeyNumber, gameInputConfig[playerNumber].activePadConfig); }

        public static bool ResetInputConfigToDefault(int playerNumber, bool onlyMapping = false)
        {
            // Uses the non-short-circuit | so the keyboard reset still runs after a successful pad
            // reset; the result is true if either reset succeeded.
            return ResetGamePadConfigToDefault(playerNumber, onlyMapping) | ResetKeyboardAndMouseConfigToDefault(playerNumber, onlyMapping);
        }

        public static bool ResetGamePadConfigToDefault(int playerNumber, bool onlyMapping = false)
        {
            if (Instance != null)
                return Instance._ResetGamePadConfigToDefault(playerNumber, onlyMapping);
            else return false;
        }
        private bool _ResetGamePadConfigToDefault(int playerNumber, bool onlyMapping = false)
        {
            // && stops before the module call when the slot has no live pad, so such a slot
            // returns false and nothing is reset.
            return gameInputConfig[playerNumber].activePad && gameInputConfig[playerNumber].activePadId >= 0 && gamePadInputModule.ResetConfigToDefault(gameInputConfig[playerNumber].activePadId, gameInputConfig[playerNumber].activePadConfig, onlyMapping);
        }

        public static bool SetGamePadKeyCode(string inputKey, int inputKeyNumber, int playerNumber)
        {
            if (Instance != null && !String.IsNullOrEmpty(inputKey))
                return Instance._SetGamePadKeyCode(inputKey, inputKeyNumber, playerNumber);
            else
                return false;
        }
        private bool _SetGamePadKeyCode(string inputKey, int inputKeyNumber, int playerNumber)
        {
            // Same guard as the reset: only a slot with a live pad reaches the module, which
            // receives both the pad id and the slot's config index.
            return gameInputConfig[playerNumber].activePad && gameInputConfig[playerNumber].activePadId >= 0 && gamePadInputModule.SetKeyCode(inputKey, inputKeyNumber, gameInputConfig[playerNumber].activePadId, gameInputConfig[playerNumber].activePadConfig);
        }

        public static bool SetGamePadBoolGameParameter(GamePadInputConfig.BoolGameParameter boolGameParameter, bool value, int playerNumber)
        {
            if (Instance != null)
                return Instance._SetGamePadBoolGameParameter(boolGameParameter, value, playerNumber);
            else
                return false;
        }
        private bool _SetGamePadBoolGameParameter(GamePadInputConfig.BoolGameParameter boolGameParameter, bool value, int playerNumber)
        {
            // Returns false without calling the module when the slot has no live pad; otherwise
            // the module's result is returned.
            return gameInputConfig[playerNumber].activePad && gameInputConfig[playerNumber].activePadId >= 0 && gamePadInputModule.SetBoolGameParameter(boolGameParameter, value, gameInputConfig[playerNumber].activePadId, gameInputConfig[playerNumber].activePadConfig);
        }

        public static bool GetGamePadBoolGameParameter(GamePadInputConfig.BoolGameParameter boolGameParameter, int playerNumber)
        {
            if (Instance != null)
                return Instance._GetGamePadBoolGameParameter(boolGameParameter, playerNumber);
            else
                return default(bool);
        }
        private bool _GetGamePadBoolGameParameter(GamePadInputConfig.BoolGameParameter boolGameParameter, int playerNumber)
        {
            // A slot without a live pad reads as false, the same as a parameter that is off.
            return gameInputConfig[playerNumber].activePad && gameInputConfig[playerNumber].activePadId >= 0 && gamePadInputModule.GetBoolGameParameter(boolGameParameter, gameInputConfig[playerNumber].activePadId, gameInputConfig[playerNumber].activePadConfig);
        }

        public static bool SetGamePadFloatGameParameter(GamePadInputConfig.FloatGameParameter floatGameParameter, float value, int playerNumber)
        {
            if (Instance != null)
                return Instance._SetGamePadFloatGameParameter(floatGameParameter, value, playerNumber);
            else
                return false;
        }
        private bool _SetGamePadFloatGameParameter(GamePadInputConfig.FloatGameParameter floatGameParameter, float value, int playerNumber)
        {
            // Same live-pad guard as the bool setter, passing both the pad id and the config
            // index.
            return gameInputConfig[playerNumber].activePad && gameInputConfig[playerNumber].activePadId >= 0 && gamePadInputModule.SetFloatGameParameter(floatGameParameter, value, gameInputConfig[playerNumber].activePadId, gameInputConfig[playerNumber].activePadConfig);
        }

        public static float GetGamePadFloatGameParameter(GamePadInputConfig.FloatGameParameter floatGameParameter, int playerNumber)
        {
            if (Instance != null)
                return Instance._GetGamePadFloatGameParameter(floatGameParameter, playerNumber);
            else
                return default(float);
        }
        private float _GetGamePadFloatGameParameter(GamePadInputConfig.FloatGameParameter floatGameParameter, int playerNumber)
        {
            // Returns 0 for a slot without a live pad instead of asking the module.
            if (gameInputConfig[playerNumber].activePad && gameInputConfig[playerNumber].activePadId >= 0)
                return gamePadInputModule.GetFloatGameParameter(floatGameParameter, gameInputConfig[playerNumber].activePadId, gameInputConfig[playerNumber].activePadConfig);
            else
                return default(float);
        }

        public static bool SetGamePadControlsType(GamePadInputConfig.PadControlTypes value, int playerNumber)
        {
            if (Instance != null)
                return Instance._SetGamePadControlsType(value, playerNumber);
            else
                return false;
        }
        private bool _SetGamePadControlsType(GamePadInputConfig.PadControlTypes value, int playerNumber)
        {
            // Returns false for a slot without a live pad; otherwise the module's result.
            return gameInputConfig[playerNumber].activePad && gameInputConfig[playerNumber].activePadId >= 0 && gamePadInputModule.SetControlsType(value, gameInputConfig[playerNumber].activePadId, gameInputConfig[playerNumber].activePadConfig);
        }

        public static GamePadInputConfig.PadControlTypes GetGamePadControlsType(int playerNumber)
        {
            if (Instance != null)
                return Instance._GetGamePadControlsType(playerNumber);
            else
                return GamePadInputConfig.PadControlTypes.None;
        }
        private GamePadInputConfig.PadControlTypes _GetGamePadControlsType(int playerNumber)
        {
            // Returns None when the slot owns no live pad.
            if (gameInputConfig[playerNumber].activePad && gameInputConfig[playerNumber].activePadId >= 0)
                return gamePadInputModule.GetControlsType(gameInputConfig[playerNumber].activePadId, gameInputConfig[playerNumber].activePadConfig);
            else
                return GamePadInputConfig.PadControlTypes.None;
        }


        public static KeyCode GetKeyboardAndMouseKeyCode(string inputKey, int inputKeyNumber)
        {
            if (Instance != null)
            {
                if (!String.IsNullOrEmpty(inputKey))
                    return Instance._GetKeyboardAndMouseKeyCode(inputKey, inputKeyNumber);
            }
            return default(KeyCode);
        }
        /// <summary>
        /// Uses the keyboard module's lookup without a player; empty keys have already been
        /// filtered by the wrapper.
        /// </summary>
        private KeyCode _GetKeyboardAndMouseKeyCode(string inputKey, int inputKeyNumber)
        {
            return keyboardAndMouseInputModule.GetKeyCode(inputKey, inputKeyNumber);
        }

        public static KeyCode GetKeyboardAndMouseKeyCode(string inputKey, int inputKeyNumber, int playerNumber)
        {
            if (Instance != null)
            {
                if (!String.IsNullOrEmpty(inputKey))
                    return Instance._GetKeyboardAndMouseKeyCode(inputKey, inputKeyNumber, playerNumber);
            }
            return default(KeyCode);
        }
        private KeyCode _GetKeyboardAndMouseKeyCode(string inputKey, int inputKeyNumber, int playerNumber)
        {
            // Uses the slot's keyboard config index even when the slot does not hold the keyboard.
            return keyboardAndMouseInputModule.GetKeyCode(inputKey, inputKeyNumber, gameInputConfig[playerNumber].activeKeyboardConfig);
        }

        public static float GetLastInputTime(int playerNumber)
        {
            if (Instance != null)
                return Instance._GetLastInputTime(playerNumber);
            else
                return -1;
        }
        /// <summary>
        /// Returns the later of the slot's pad and keyboard last-input times, or -1 when it owns
        /// neither or the number is out of range. Example: pad 12.5 and keyboard 30.1 give 30.1.
        /// The keyboard time is always read for device 0.
        /// </summary>
        private float _GetLastInputTime(int playerNumber)
        {
            if (playerNumber < 0 || playerNumber >= gameInputConfig.Length)
                return -1f;

            float time = -1f;

            if (gameInputConfig[playerNumber].activePad && gameInputConfig[playerNumber].activePadId >= 0)
            {
                float pad = gamePadInputModule.GetLastInputTime(gameInputConfig[playerNumber].activePadId);
                if (time < pad)
                    time = pad;
            }
            if (gameInputConfig[playerNumber].activeKeyboard)
            {
                float keyboard = keyboardAndMouseInputModule.GetLastInputTime(0);
                if (time < keyboard)
                    time = keyboard;
            }

            return time;
        }

        public static bool ResetKeyboardAndMouseConfigToDefault(int playerNumber, bool onlyMapping = false)
        {
            if (Instance != null)
                return Instance._ResetKeyboardAndMouseConfigToDefault(playerNumber, onlyMapping);
            else return false;
        }
        private bool _ResetKeyboardAndMouseConfigToDefault(int playerNumber, bool onlyMapping = false)
        {
            // Resets only when the slot holds the keyboard; otherwise returns false without
            // calling the module.
            return gameInputConfig[playerNumber].activeKeyboard && keyboardAndMouseInputModule.ResetConfigToDefault(gameInputConfig[playerNumber].activeKeyboardConfig, onlyMapping);
        }

        public static bool SetKeyboardAndMouseKeyCode(string inputKey, int inputKeyNumber, int playerNumber)
        {
            if (Instance != null && !String.IsNullOrEmpty(inputKey))
                return Instance._SetKeyboardAndMouseKeyCode(inputKey, inputKeyNumber, playerNumber);
            else
                return false;
        }
        private bool _SetKeyboardAndMouseKeyCode(string inputKey, int inputKeyNumber, int playerNumber)
        {
            // Same guard as the reset: the slot must hold the keyboard, and its config index picks
            // the config to change.
            return gameInputConfig[playerNumber].activeKeyboard && keyboardAndMouseInputModule.SetKeyCode(inputKey, inputKeyNumber, gameInputConfig[playerNumber].activeKeyboardConfig);
        }

        public static bool SetKeyboardControlsType(KeyboardAndMouseInputConfig.KeyboardControlTypes value, int playerNumber)
        {
            if (Instance != null)
                return Instance._SetKeyboardControlsType(value, playerNumber);
            else
                return false;
        }
        private bool _SetKeyboardControlsType(KeyboardAndMouseInputConfig.KeyboardControlTypes value, int playerNumber)
        {
            // Returns false for a slot that does not hold the keyboard.
            return gameInputConfig[playerNumber].activeKeyboard && keyboardAndMouseInputModule.SetControlsType(value, gameInputConfig[playerNumber].activeKeyboardConfig);
        }

        public static KeyboardAndMouseInputConfig.KeyboardControlTypes GetKeyboardControlsType(int playerNumber)
        {
            if (Instance != null)
                return Instance._GetKeyboardControlsType(playerNumber);
            else
                return KeyboardAndMouseInputConfig.KeyboardControlTypes.None;
        }
        private KeyboardAndMouseInputConfig.KeyboardControlTypes _GetKeyboardControlsType(int playerNumber)
        {
            // Returns None when the slot does not hold the keyboard.
            if (gameInputConfig[playerNumber].activeKeyboard)
                return keyboardAndMouseInputModule.GetControlsType(gameInputConfig[playerNumber].activeKeyboardConfig);
            else
                return KeyboardAndMouseInputConfig.KeyboardControlTypes.None;
        }
        #endregion Action and info

        #region Input test buttons
        public static void SetGamePadInputGraphics(InputModuleType inputModuleType)
        {
            // Stores the enum's integer value under the constant cloud key.
            ZalteVio.SetCloudInt(ChangeGamePadInputGraphicsSaveKey, (int)inputModuleType);
        }
        public static InputModuleType GetGamePadInputGraphics()
        {
            // Reads the stored int through ZalteVio with 0 as the fallback passed to it, then
            // casts it back to the enum.
            return (InputModuleType)ZalteVio.GetCloudIntWithoutInit(ChangeGamePadInputGraphicsSaveKey, 0);
        }
        public static InputModuleType GetGamePadInputGraphics(InputModuleType gamePadInputModuleType)
        {
            // None, KeyboardAndMouse and Touch are returned unchanged. Any other type is replaced
            // by the stored choice unless that choice is None, in which case the given type is
            // kept.
            switch (gamePadInputModuleType)
            {
                case InputModuleType.None:
                case InputModuleType.KeyboardAndMouse:
                case InputModuleType.Touch:
                    return gamePadInputModuleType;
            }
            InputModuleType gamePadInputGraphics = GetGamePadInputGraphics();
            if (gamePadInputGraphics == InputModuleType.None)
                return gamePadInputModuleType;
            else
                return gamePadInputGraphics;
        }

        #region Inputs type
        public static InputModuleType GetInputModuleType(int playerNumber, bool checkGamePad = true, bool checkKeyboard = true)
        {
            if (Instance != null)
                return Instance._GetInputModuleType(playerNumber, checkGamePad, checkKeyboard);
            else
                return InputModuleType.None;
        }
        /// <summary>
        /// With checkKeyboard set and both devices owned, the keyboard wins only when its last
        /// input is strictly newer; equal times give the pad. Without a live pad, or with
        /// checkGamePad false, it uses the keyboard if the slot owns it, else None. Example: pad at
        /// 5.0 and keyboard at 7.2 give the keyboard type.
        /// </summary>
        private InputModuleType _GetInputModuleType(int playerNumber, bool checkGamePad = true, bool checkKeyboard = true)
        {
            if (playerNumber < 0 || gameInputConfig == null)
                return InputModuleType.None;

            if (checkGamePad && gameInputConfig[playerNumber].activePad && gameInputConfig[playerNumber].activePadId >= 0)
            {
                if (checkKeyboard)
                {
                    if (gameInputConfig[playerNumber].activeKeyboard && keyboardAndMouseInputModule.GetLastInputTime(0) > gamePadInputModule.GetLastInputTime(gameInputConfig[playerNumber].activePadId))
                    {
                        return keyboardAndMouseInputModule.GetInputModuleType();
                    }
                }

                // The pad module is asked for this pad's type, so different pads can report
                // different types.
                return gamePadInputModule.GetInputModuleType(gameInputConfig[playerNumber].activePadId);
            }
            else
            {
                if (checkKeyboard && gameInputConfig[playerNumber].activeKeyboard)
                {
                    return keyboardAndMouseInputModule.GetInputModuleType();
                }
            }

            return InputModuleType.None;
        }
        #endregion Inputs type

        #endregion Input test buttons

        #region Input action

        #region Buttons

        public static bool ButtonHold(string buttonInputType)
        {
            if (Instance != null)
                return Instance._ButtonHold(buttonInputType);
            else
                return false;
        }

        private bool _ButtonHold(string buttonInputType)
        {
            // Asks the current module with no player filter; false when no module is current.
            return currentInputModule != null && currentInputModule.ButtonHold(buttonInputType);
        }

        public static bool ButtonPressed(string buttonInputType)
        {
            if (Instance != null)
                return Instance._ButtonPressed(buttonInputType);
            else
                return false;
        }

        private bool _ButtonPressed(string buttonInputType)
        {
            return currentInputModule != null && currentInputModule.ButtonPressed(buttonInputType);
        }

        public static bool ButtonReleased(string buttonInputType)
        {
            if (Instance != null)
                return Instance._ButtonReleased(buttonInputType);
            else
                return false;
        }

        private bool _ButtonReleased(string buttonInputType)
        {
            return currentInputModule != null && currentInputModule.ButtonReleased(buttonInputType);
        }

        public static bool ButtonHold(string buttonInputType, int playerNumber)
        {
            if (Instance != null)
                return Instance._ButtonHold(buttonInputType, playerNumber);
            else
                return false;
        }
        /// <summary>
        /// With both devices, the pad and keyboard results are ORed so either one triggers the
        /// button, and a pad hit skips the keyboard call. A slot without a live pad reads only the
        /// keyboard, and one with neither returns false. Negative numbers return false.
        /// </summary>
        private bool _ButtonHold(string buttonInputType, int playerNumber)
        {
            if (playerNumber < 0)
                return false;

            if (gameInputConfig[playerNumber].activePad && gameInputConfig[playerNumber].activePadId >= 0)
            {
                if (gameInputConfig[playerNumber].activeKeyboard)
                {
                    return gamePadInputModule.ButtonHold(buttonInputType, gameInputConfig[playerNumber].activePadId, gameInputConfig[playerNumber].activePadConfig) || keyboardAndMouseInputModule.ButtonHold(buttonInputType, gameInputConfig[playerNumber].activeKeyboardConfig);
                }
                else
                {
                    return gamePadInputModule.ButtonHold(buttonInputType, gameInputConfig[playerNumber].activePadId, gameInputConfig[playerNumber].activePadConfig);
                }
            }
            else
            {
                return gameInputConfig[playerNumber].activeKeyboard && keyboardAndMouseInputModule.ButtonHold(buttonInputType, gameInputConfig[playerNumber].activeKeyboardConfig);
            }
        }

        public static bool ButtonPressed(string buttonInputType, int playerNumber)
        {
            if (Instance != null)
                return Instance._ButtonPressed(buttonInputType, playerNumber);
            else
                return false;
        }
        /// <summary>
        /// Same device routing as _ButtonHold(string, int), using each module's ButtonPressed.
        /// </summary>
        private bool _ButtonPressed(string buttonInputType, int playerNumber)
        {
            if (playerNumber < 0)
                return false;

            if (gameInputConfig[playerNumber].activePad && gameInputConfig[playerNumber].activePadId >= 0)
            {
                if (gameInputConfig[playerNumber].activeKeyboard)
                {
                    return gamePadInputModule.ButtonPressed(buttonInputType, gameInputConfig[playerNumber].activePadId, gameInputConfig[playerNumber].activePadConfig) || keyboardAndMouseInputModule.ButtonPressed(buttonInputType, gameInputConfig[playerNumber].activeKeyboardConfig);
                }
                else
                {
                    return gamePadInputModule.ButtonPressed(buttonInputType, gameInputConfig[playerNumber].activePadId, gameInputConfig[playerNumber].activePadConfig);
                }
            }
            else
            {
                return gameInputConfig[playerNumber].activeKeyboard && keyboardAndMouseInputModule.ButtonPressed(buttonInputType, gameInputConfig[playerNumber].activeKeyboardConfig);
            }
        }

        public static bool ButtonPressedWithoutActivation(string buttonInputType, int playerNumber)
        {
            if (Instance != null)
                return Instance._ButtonPressedWithoutActivation(buttonInputType, playerNumber);
            else
                return false;
        }
        /// <summary>
        /// Same routing, but through the modules' InactiveButtonPressed calls; the slot's activated
        /// flag is not looked at here.
        /// </summary>
        private bool _ButtonPressedWithoutActivation(string buttonInputType, int playerNumber)
        {
            if (playerNumber < 0)
                return false;

            if (gameInputConfig[playerNumber].activePad && gameInputConfig[playerNumber].activePadId >= 0)
            {
                if (gameInputConfig[playerNumber].activeKeyboard)
                {
                    return gamePadInputModule.InactiveButtonPressed(buttonInputType, gameInputConfig[playerNumber].activePadId, gameInputConfig[playerNumber].activePadConfig) || keyboardAndMouseInputModule.InactiveButtonPressed(buttonInputType, gameInputConfig[playerNumber].activeKeyboardConfig);
                }
                else
                {
                    return gamePadInputModule.InactiveButtonPressed(buttonInputType, gameInputConfig[playerNumber].activePadId, gameInputConfig[playerNumber].activePadConfig);
                }
            }
            else
            {
                return gameInputConfig[playerNumber].activeKeyboard && keyboardAndMouseInputModule.InactiveButtonPressed(buttonInputType, gameInputConfig[playerNumber].activeKeyboardConfig);
            }
        }

        public static bool ButtonHoldWithoutActivation(string buttonInputType, int playerNumber)
        {
            if (Instance != null)
                return Instance._ButtonHoldWithoutActivation(buttonInputType, playerNumber);
            else
                return false;
        }
        /// <summary>
        /// Same routing as _ButtonPressedWithoutActivation, using InactiveButtonHold.
        /// </summary>
        private bool _ButtonHoldWithoutActivation(string buttonInputType, int playerNumber)
        {
            if (playerNumber < 0)
                return false;

            if (gameInputConfig[playerNumber].activePad && gameInputConfig[playerNumber].activePadId >= 0)
            {
                if (gameInputConfig[playerNumber].activeKeyboard)
                {
                    return gamePadInputModule.InactiveButtonHold(buttonInputType, gameInputConfig[playerNumber].activePadId, gameInputConfig[playerNumber].activePadConfig) || keyboardAndMouseInputModule.InactiveButtonHold(buttonInputType, gameInputConfig[playerNumber].activeKeyboardConfig);
                }
                else
                {
                    return gamePadInputModule.InactiveButtonHold(buttonInputType, gameInputConfig[playerNumber].activePadId, gameInputConfig[playerNumber].activePadConfig);
                }
            }
            else
            {
                return gameInputConfig[playerNumber].activeKeyboard && keyboardAndMouseInputModule.InactiveButtonHold(buttonInputType, gameInputConfig[playerNumber].activeKeyboardConfig);
            }
        }

        public static bool InactivedButtonPressed(string buttonInputType, int playerNumber, out bool keyboardUsed)
        {
            if (Instance != null)
                return Instance._InactivedButtonPressed(buttonInputType, playerNumber, out keyboardUsed);
            else
            {
                keyboardUsed = false;
                return false;
            }
        }
        /// <summary>
        /// Reports a press and, through keyboardUsed, which device was queried last. Deactivated
        /// slots with both devices try the pad first, then the keyboard, and keyboardUsed is true
        /// whenever the keyboard was queried, even if it returns false. An activated slot with both
        /// devices queries one device chosen by last input time. An activated pad-only slot always
        /// returns false, and a keyboard-only slot answers only while deactivated.
        /// </summary>
        private bool _InactivedButtonPressed(string buttonInputType, int playerNumber, out bool keyboardUsed)
        {
            if (playerNumber < 0)
            {
                keyboardUsed = false;
                return false;
            }

            if (gameInputConfig[playerNumber].activePad && gameInputConfig[playerNumber].activePadId >= 0)
            {
                if (gameInputConfig[playerNumber].activeKeyboard)
                {
                    if (!gameInputConfig[playerNumber].activated)
                    {
                        if (gamePadInputModule.InactiveButtonPressed(buttonInputType, gameInputConfig[playerNumber].activePadId, gameInputConfig[playerNumber].activePadConfig))
                        {
                            keyboardUsed = false;
                            return true;
                        }
                        else
                        {
                            keyboardUsed = true;
                            return keyboardAndMouseInputModule.InactiveButtonPressed(buttonInputType, gameInputConfig[playerNumber].activeKeyboardConfig);
                        }
                    }
                    else
                    {
                        {
                            // The pad is queried when its last input is strictly older than the
                            // keyboard's; otherwise, ties included, the keyboard is. Example: pad
                            // at 3.0 and keyboard at 4.0 query the pad.
                            if (gamePadInputModule.GetLastInputTime(gameInputConfig[playerNumber].activePadId) < keyboardAndMouseInputModule.GetLastInputTime(0))
                            {
                                keyboardUsed = false;
                                return gamePadInputModule.InactiveButtonPressed(buttonInputType, gameInputConfig[playerNumber].activePadId, gameInputConfig[playerNumber].activePadConfig);
                            }
                            else
                            {
                                keyboardUsed = true;
                                return keyboardAndMouseInputModule.InactiveButtonPressed(buttonInputType, gameInputConfig[playerNumber].activeKeyboardConfig);
                            }
                        }
                    }
                }
                else
                {
                    if (!gameInputConfig[playerNumber].activated)
                    {
                        keyboardUsed = false;
                        return gamePadInputModule.InactiveButtonPressed(buttonInputType, gameInputConfig[playerNumber].activePadId, gameInputConfig[playerNumber].activePadConfig);
                    }
                    else
                    {
                        keyboardUsed = false;
                        return false;
                    }
                }
            }
            else
            {
                if (gameInputConfig[playerNumber].activeKeyboard && !gameInputConfig[playerNumber].activated)
                {
                    keyboardUsed = true;
                    return keyboardAndMouseInputModule.InactiveButtonPressed(buttonInputType, gameInputConfig[playerNumber].activeKeyboardConfig);
                }
                else
                {
                    keyboardUsed = false;
                    return false;
                }
            }
        }

        public static bool ButtonReleased(string buttonInputType, int playerNumber)
        {
            if (Instance != null)
                return Instance._ButtonReleased(buttonInputType, playerNumber);
            else
                return false;
        }
        /// <summary>
        /// Same routing as _ButtonHold(string, int), using each module's ButtonReleased.
        /// </summary>
        private bool _ButtonReleased(string buttonInputType, int playerNumber)
        {
            if (playerNumber < 0)
                return false;

            if (gameInputConfig[playerNumber].activePad && gameInputConfig[playerNumber].activePadId >= 0)
            {
                if (gameInputConfig[playerNumber].activeKeyboard)
                {
                    return gamePadInputModule.ButtonReleased(buttonInputType, gameInputConfig[playerNumber].activePadId, gameInputConfig[playerNumber].activePadConfig) || keyboardAndMouseInputModule.ButtonReleased(buttonInputType, gameInputConfig[playerNumber].activeKeyboardConfig);
                }
                else
                {
                    return gamePadInputModule.ButtonReleased(buttonInputType, gameInputConfig[playerNumber].activePadId, gameInputConfig[playerNumber].activePadConfig);
                }
            }
            else
            {
                return gameInputConfig[playerNumber].activeKeyboard && keyboardAndMouseInputModule.ButtonReleased(buttonInputType, gameInputConfig[playerNumber].activeKeyboardConfig);
            }
        }
        #endregion Buttons

        #region LeftStick, RightStick

        // controller left stick
        public static float GetLeftStickX()
        {
            if (Instance != null)
                return Instance._GetLeftStickX();
            else
                return default(float);
        }
        /// <summary>
        /// Adds up the left-stick X of every slot's live pad, activated or not; nothing here clamps
        /// the sum, so two pads at 0.6 give 1.2.
        /// </summary>
        private float _GetLeftStickX()
        {
            float valueSum = 0;
            for (int i = 0; i < playerNumberMax; i++)
            {
                if (gameInputConfig[i].activePad && gameInputConfig[i].activePadId >= 0)
                {
                    valueSum += gamePadInputModule.GetLeftStickX(gameInputConfig[i].activePadId, gameInputConfig[i].activePadConfig);
                }
            }
            return valueSum;
        }
        public static float GetLeftStickX(int playerNumber)
        {
            if (Instance != null)
                return Instance._GetLeftStickX(playerNumber);
            else
                return default(float);
        }
        private float _GetLeftStickX(int playerNumber)
        {
            // Returns 0 for a negative number or a slot without a live pad.
            if (playerNumber >= 0 && gameInputConfig[playerNumber].activePad && gameInputConfig[playerNumber].activePadId >= 0)
                return gamePadInputModule.GetLeftStickX(gameInputConfig[playerNumber].activePadId, gameInputConfig[playerNumber].activePadConfig);
            else
                return default(float);
        }
        public static float GetGameLeftStickX(int playerNumber)
        {
            if (Instance != null)
                return Instance._GetGameLeftStickX(playerNumber);
            else
                return default(float);
        }
        private float _GetGameLeftStickX(int playerNumber)
        {
            if (playerNumber >= 0 && gameInputConfig[playerNumber].activePad && gameInputConfig[playerNumber].activePadId >= 0)
            {
                // Same guard, but asks the pad module for its game value instead of the plain
                // stick value.
                return gamePadInputModule.GetGameLeftStickX(gameInputConfig[playerNumber].activePadId, gameInputConfig[playerNumber].activePadConfig);
            }
            else
            {
                return default(float);
            }
        }
        // controller left stick
        public static float GetLeftStickY()
        {
            if (Instance != null)
                return Instance._GetLeftStickY();
            else
                return default(float);
        }
        private float _GetLeftStickY()
        {
            // Sums Y the same way the X method does, over every live pad.
            float valueSum = 0;
            for (int i = 0; i < playerNumberMax; i++)
            {
                if (gameInputConfig[i].activePad && gameInputConfig[i].activePadId >= 0)
                {
                    valueSum += gamePadInputModule.GetLeftStickY(gameInputConfig[i].activePadId, gameInputConfig[i].activePadConfig);
                }
            }
            return valueSum;
        }
        public static float GetLeftStickY(int playerNumber)
        {
            if (Instance != null)
                return Instance._GetLeftStickY(playerNumber);
            else
                return default(float);
        }
        private float _GetLeftStickY(int playerNumber)
        {
            // Returns 0 for a negative number or a slot without a live pad.
            if (playerNumber >= 0 && gameInputConfig[playerNumber].activePad && gameInputConfig[playerNumber].activePadId >= 0)
                return gamePadInputModule.GetLeftStickY(gameInputConfig[playerNumber].activePadId, gameInputConfig[playerNumber].activePadConfig);
            else
                return default(float);
        }
        public static float GetGameLeftStickY(int playerNumber)
        {
            if (Instance != null)
                return Instance._GetGameLeftStickY(playerNumber);
            else
                return default(float);
        }
        private float _GetGameLeftStickY(int playerNumber)
        {
            // Same guard as the X game value, asking the module for the game Y value.
            if (playerNumber >= 0 && gameInputConfig[playerNumber].activePad && gameInputConfig[playerNumber].activePadId >= 0)
            {
                return gamePadInputModule.GetGameLeftStickY(gameInputConfig[playerNumber].activePadId, gameInputConfig[playerNumber].activePadConfig);
            }
            else
            {
                return default(float);
            }
        }

        #endregion LeftStick, RightStick

        #region GyroAccelerometer

        public static Vector3 GetAcceleration()
        {
            if (Instance != null)
                return Instance._GetAcceleration();
            else
                return default(Vector3);
        }

        private Vector3 _GetAcceleration()
        {
            // Reads from the current module, or returns a zero vector when none is current.
            if (currentInputModule != null)
            {
                return currentInputModule.GetAcceleration();
            }
            return default(Vector3);
        }

        public static Vector3 GetAcceleration(int playerNumber)
        {
            if (Instance != null)
                return Instance._GetAcceleration(playerNumber);
            else
                return default(Vector3);
        }
        private Vector3 _GetAcceleration(int playerNumber)
        {
            // Returns a zero vector for a negative number or a slot without a live pad.
            if (playerNumber >= 0 && gameInputConfig[playerNumber].activePad && gameInputConfig[playerNumber].activePadId >= 0)
                return gamePadInputModule.GetAcceleration(gameInputConfig[playerNumber].activePadId, gameInputConfig[playerNumber].activePadConfig);
            else
                return default(Vector3);
        }

        public static void SetVibration(int playerNumber, InputDeviceVibrationConfig vibrationConfig, float strength = 1F, float time = 0F)
        {
            if (Instance != null)
                Instance._SetVibration(playerNumber, vibrationConfig, strength, time);
        }
        private void _SetVibration(int playerNumber, InputDeviceVibrationConfig vibrationConfig, float strength = 1F, float time = 0F)
        {
            // Nothing is sent for a slot without a live pad, so keyboard-only players get no
            // vibration call; strength and time are passed through unchanged.
            if (playerNumber >= 0 && gameInputConfig[playerNumber].activePad && gameInputConfig[playerNumber].activePadId >= 0)
                gamePadInputModule.SetVibration(gameInputConfig[playerNumber].activePadId, gameInputConfig[playerNumber].activePadConfig, vibrationConfig, strength, time);
        }

        public static void SetColor(int playerNumber, Color color)
        {
            if (InstanceOnDisable != null)
                InstanceOnDisable._SetColor(playerNumber, color);
        }
        private void _SetColor(int playerNumber, Color color)
        {
            // Same live-pad guard as vibration; the color goes to the slot's pad with its config
            // index.
            if (playerNumber >= 0 && gameInputConfig[playerNumber].activePad && gameInputConfig[playerNumber].activePadId >= 0)
                gamePadInputModule.SetColor(gameInputConfig[playerNumber].activePadId, gameInputConfig[playerNumber].activePadConfig, color);
        }

        #endregion GyroAccelerometer

        #region RightStick
        // controller right stick
        public static float GetRightStickX()
        {
            if (Instance != null)
                return Instance._GetRightStickX();
            else
                return default(float);
        }
        private float _GetRightStickX()
        {
            // Sums right-stick X over every live pad, with no clamping here.
            float valueSum = 0;
            for (int i = 0; i < playerNumberMax; i++)
            {
                if (gameInputConfig[i].activePad && gameInputConfig[i].activePadId >= 0)
                {
                    valueSum += gamePadInputModule.GetRightStickX(gameInputConfig[i].activePadId, gameInputConfig[i].activePadConfig);
                }
            }
            return valueSum;
        }
        public static float GetRightStickX(int playerNumber)
        {
            if (Instance != null)
                return Instance._GetRightStickX(playerNumber);
            else
                return default(float);
        }
        private float _GetRightStickX(int playerNumber)
        {
            // Returns 0 for a negative number or a slot without a live pad.
            if (playerNumber >= 0 && gameInputConfig[playerNumber].activePad && gameInputConfig[playerNumber].activePadId >= 0)
                return gamePadInputModule.GetRightStickX(gameInputConfig[playerNumber].activePadId, gameInputConfig[playerNumber].activePadConfig);
            else
                return default(float);
        }
        public static float GetGameRightStickX(int playerNumber)
        {
            if (Instance != null)
                return Instance._GetGameRightStickX(playerNumber);
            else
                return default(float);
        }
        private float _GetGameRightStickX(int playerNumber)
        {
            // Same guard, asking the module for the game value of the right stick X.
            if (playerNumber >= 0 && gameInputConfig[playerNumber].activePad && gameInputConfig[playerNumber].activePadId >= 0)
            {
                return gamePadInputModule.GetGameRightStickX(gameInputConfig[playerNumber].activePadId, gameInputConfig[playerNumber].activePadConfig);
            }
            else
            {
                    return default(float);
            }
        }
        public static float GetRightStickY()
        {
            if (Instance != null)
                return Instance._GetRightStickY();
            else
                return default(float);
        }
        private float _GetRightStickY()
        {
            // Sums right-stick Y over every live pad, the same way as X.
            float valueSum = 0;
            for (int i = 0; i < playerNumberMax; i++)
            {
                if (gameInputConfig[i].activePad && gameInputConfig[i].activePadId >= 0)
                {
                    valueSum += gamePadInputModule.GetRightStickY(gameInputConfig[i].activePadId, gameInputConfig[i].activePadConfig);
                }
            }
            return valueSum;
        }
        public static float GetRightStickY(int playerNumber)
        {
            if (Instance != null)
                return Instance._GetRightStickY(playerNumber);
            else
                return default(float);
        }
        private float _GetRightStickY(int playerNumber)
        {
            // Returns 0 for a negative number or a slot without a live pad.
            if (playerNumber >= 0 && gameInputConfig[playerNumber].activePad && gameInputConfig[playerNumber].activePadId >= 0)
                return gamePadInputModule.GetRightStickY(gameInputConfig[playerNumber].activePadId, gameInputConfig[playerNumber].activePadConfig);
            else
                return default(float);
        }
        public static float GetGameRightStickY(int playerNumber)
        {
            if (Instance != null)
                return Instance._GetGameRightStickY(playerNumber);
            else
                return default(float);
        }
        private float _GetGameRightStickY(int playerNumber)
        {
            // Same guard, asking the module for the game value of the right stick Y.
            if (playerNumber >= 0 && gameInputConfig[playerNumber].activePad && gameInputConfig[playerNumber].activePadId >= 0)
            {
                return gamePadInputModule.GetGameRightStickY(gameInputConfig[playerNumber].activePadId, gameInputConfig[playerNumber].activePadConfig);
            }
            else
            {
                    return default(float);
            }
        }
        #endregion RightStick
        #endregion Input action

        #region Buttons UI

        /// <summary>
        /// Acts only when nothing is selected or the selection is inactive in the hierarchy. It
        /// collects selectables whose navigation mode is not None, walks from one of them through
        /// Selectable navigation to the left and then upward, and selects the last selectable
        /// reached.
        /// </summary>
        public static void RefreshCurrentButton()
        {
            // EventSystem.current must exist when this is called.
            var currentButton = EventSystem.current.currentSelectedGameObject;
            if (currentButton == null || (currentButton != null && currentButton.activeInHierarchy == false))
            {

                var allSelectedAndEnabledButtons = new List<Selectable>();
                var allselectables = Selectable.allSelectablesArray;
                var allselectablesCount = allselectables.Length;
                if (allselectablesCount > 0)
                {
                    // Iterates from the end of allSelectablesArray, so the list, and the starting
                    // element at index 0, are in reverse order.
                    for (int i = allselectablesCount - 1; i >= 0; --i)
                    {
                        if (allselectables[i].navigation.mode != Navigation.Mode.None)
                        {
                            allSelectedAndEnabledButtons.Add(allselectables[i]);
                        }
                    }
                }
                if (allSelectedAndEnabledButtons.Count > 0)
                {
                    Selectable button = allSelectedAndEnabledButtons[0], nextButton;


                    // Each walk is capped at 100 steps, which ends loops in wrap-around navigation
                    // where the next selectable is never null.
                    for (int i = 0; i < 100; i++)
                    {
                        nextButton = button.FindSelectableOnLeft();
                        if (nextButton != null)
                        {
                            button = nextButton;
                            continue;

                        }
                        break;
                    }
                    for (int i = 0; i < 100; i++)
                    {
                        nextButton = button.FindSelectableOnUp();
                        if (nextButton != null)
                        {
                            button = nextButton;
                            continue;

                        }
                        break;
                    }

                    // For an EnchancedButton that belongs to a ButtonsGrp, the group's current
                    // button is selected instead of the one the walk reached.
                    var enchancedButton = button as EnchancedButton;
                    if (enchancedButton != null && enchancedButton.ButtonsGrp != null)
                        SelectButton(enchancedButton.ButtonsGrp.CurrentButton.gameObject);
                    else
                        SelectButton(button.gameObject);
                }
            }
        }

        private static void SetSelectedGameObject(GameObject gameObject)
        {
            // Skips the call while the EventSystem is already selecting, because Unity's
            // SetSelectedGameObject rejects a nested selection, and skips when the object is
            // already selected.
            if (!EventSystem.current.alreadySelecting && EventSystem.current.currentSelectedGameObject != gameObject)
                EventSystem.current.SetSelectedGameObject(gameObject);
        }

        public static void SelectButton(GameObject buttonGameObject)
        {
            SetSelectedGameObject(buttonGameObject);
        }

        public static void UnselectButton()
        {
            // Passing null clears the EventSystem selection through the same guarded path.
            SetSelectedGameObject(null);
        }

        public static GameObject GetSelectedButton()
        {
            // EventSystem.current must exist, and the result is null when nothing is selected.
            return EventSystem.current.currentSelectedGameObject;
        }

        #endregion Buttons UI

        #region Cache actions

        public static void UpdateInputCache(GameInputPad gameInputPad)
        {
            if (InstanceOnDisable != null)
                InstanceOnDisable._UpdateInputCache(gameInputPad);
        }
        /// <summary>
        /// Uses the cache object's PadId as a slot index into gameInputConfig, then forwards that
        /// slot's pad id, config index and the cache object to the pad module. Nothing is forwarded
        /// for negative ids or slots without a live pad.
        /// </summary>
        private void _UpdateInputCache(GameInputPad gameInputPad)
        {
            int playerId = gameInputPad.PadId;
            if (playerId >= 0 && gameInputConfig[playerId].activePad && gameInputConfig[playerId].activePadId >= 0)
            {
                gamePadInputModule.UpdateInputCache(gameInputConfig[playerId].activePadId, gameInputConfig[playerId].activePadConfig, gameInputPad);
            }
        }

        public static void UpdateInputCache(GameInputKeyboardAndMouse gameInputKeyboardAndMouse)
        {
            if (InstanceOnDisable != null)
                InstanceOnDisable._UpdateInputCache(gameInputKeyboardAndMouse);
        }
        private void _UpdateInputCache(GameInputKeyboardAndMouse gameInputKeyboardAndMouse)
        {
            // Uses PadId as the slot index here as well; the update happens only when that slot
            // holds the keyboard, using its keyboard config index.
            int playerId = gameInputKeyboardAndMouse.PadId;
            if (playerId >= 0 && gameInputConfig[playerId].activeKeyboard)
            {
                keyboardAndMouseInputModule.UpdateInputCache(gameInputConfig[playerId].activeKeyboardConfig, gameInputKeyboardAndMouse);
            }
        }

        #endregion Cache actions
    }
}
