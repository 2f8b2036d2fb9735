/*
 * Maps player slots to connected joysticks and button names to device controls, so callers can ask
 * whether a player used a button by name. MassInputConfig keeps a fixed array of up to eight
 * devices. The array is refreshed from InputManager on enable, on start and whenever a device is
 * attached or detached. Player i reads the device with id i + 1 through the MassInputConfigDevice
 * at joystickConfigs[i]. Each MassInputConfigDevice builds a name-to-index map in Awake, then
 * answers name queries by testing the controls listed for that name. Start must run each device's
 * Awake before any name lookup can succeed.
 */
using System;
using SolvaVo.Collections;
using SolvaVo.FreeBlades;
using UnityEngine;
using BrataDor.InputControl;
using System.Collections.Generic;

public class MassInputConfig : SingletonDestroyable<MassInputConfig> 
{
    /// <summary>
    /// One config per player slot. Its length also caps which PlayerId values count as valid.
    /// </summary>
    public MassInputConfigDevice[] joystickConfigs;

    public const int INPUT_DEVICE_NUMBER_MAX = 8;
    /// <summary>
    /// Slot i holds player i's device, or null when InputManager returned none.
    /// </summary>
    InputDevice[] inputDevice = new InputDevice[INPUT_DEVICE_NUMBER_MAX];

    void Start(){
        var unityInput = Singleton<BrataDor.InputControl.UnityInputManager>.Instance;

        for(var i = 0; i < joystickConfigs.Length; ++i){
            // Builds each device's name map. Until this runs, GetButtonId returns -1 for every
            // name, so all name queries answer false.
            joystickConfigs[i].Awake();
        }

        AddListeners();
        RefreshInputDevices();
    }

    #region CALLBACKS
    private void AddListeners(){
        // Removing before adding keeps a single subscription per handler, even though both
        // OnEnable and Start call this method.
        InputManager.OnDeviceAttached -= EventAttachDevice;
        InputManager.OnDeviceAttached += EventAttachDevice;
        InputManager.OnDeviceDetached -= EventDetachDevice;
        InputManager.OnDeviceDetached += EventDetachDevice;
    }

    private void RemoveListeners(){
        InputManager.OnDeviceAttached -= EventAttachDevice;
        InputManager.OnDeviceDetached -= EventDetachDevice;
    }

    private void OnEnable()
    {
        AddListeners();
        RefreshInputDevices();
    }

    private void OnDisable()
    {
        RemoveListeners();
    }

    /// <summary>
    /// Any attach or detach re-reads all eight slots rather than updating just the one affected.
    /// </summary>
    private void EventAttachDevice(InputDevice device){
        RefreshInputDevices();
    }
    private void EventDetachDevice(InputDevice device){
        RefreshInputDevices();
    }
    #endregion

    #region MAIN_METHODS
    /// <summary>
    /// Player slots are zero-based while the device ids passed to InputManager start at 1: player 0
    /// reads device 1.
    /// </summary>
    private InputDevice GetJoystickInputDeviceById(int _joystickId) {
        return InputManager.GetJoystickInputDeviceById(_joystickId + 1);
    }

    /// <summary>
    /// Overwrites every slot with what InputManager returns for ids 1 to 8.
    /// </summary>
    private void RefreshInputDevices() {
        for (int i = 0; i < INPUT_DEVICE_NUMBER_MAX; i++) {
            inputDevice[i] = GetJoystickInputDeviceById(i);
        }
    }
    #endregion

    #region INPUT
    /// <summary>
    /// An invalid player slot yields 0 instead of indexing the arrays.
    /// </summary>
    public float GetLeftStickX(int PlayerId)
    {
        if (!IsJoystickValid(PlayerId))
        {
            return 0;
        }
        return inputDevice[PlayerId].LeftStick.X;
    }
    public float GetLeftStickY(int PlayerId)
    {
        if (!IsJoystickValid(PlayerId))
        {
            return 0;
        }
        return inputDevice[PlayerId].LeftStick.Y;
    }

    public float GetRightStickX(int PlayerId){
        if (!IsJoystickValid(PlayerId))
        {
            return 0;
        }
        return inputDevice[PlayerId].RightStick.X;
    }
    public float GetRightStickY(int PlayerId){
        if (!IsJoystickValid(PlayerId))
        {
            return 0;
        }
        return inputDevice[PlayerId].RightStick.Y;
    }
    #endregion

    /// <summary>
    /// PlayerId must be zero or more, because this check only bounds it from above. Example: with 2
    /// configs and devices in slots 0 to 3, only players 0 and 1 are valid.
    /// </summary>
    public bool IsJoystickValid(int PlayerId){
        return PlayerId < joystickConfigs.Length && PlayerId < inputDevice.Length && inputDevice[PlayerId] != null;
    }

    public bool GetKey(int PlayerId, string Name)
    {
        if (!IsJoystickValid(PlayerId))
        {
            return false;
        }
        return joystickConfigs[PlayerId].GetKey(inputDevice[PlayerId], Name);
    }
    
    public bool GetKeyDown(int PlayerId, string Name)
    {
        if(!IsJoystickValid(PlayerId))
        {
            return false;
        }
        return joystickConfigs[PlayerId].GetKeyDown(inputDevice[PlayerId], Name);
    }

    public bool GetKeyUp(int PlayerId, string Name)
    {
        if (!IsJoystickValid(PlayerId))
        {
            return false;
        }
        return joystickConfigs[PlayerId].GetKeyUp(inputDevice[PlayerId], Name);
    }

    /// <summary>
    /// Tries every slot in order and returns true for the first player whose named button went
    /// down. Slots that fail IsJoystickValid answer false.
    /// </summary>
    public bool GetAnyKeyDown(string Name)
    {
        for (int i = 0; i < inputDevice.Length; i++)
        {
            if(GetKeyDown(i, Name))
            {
                return true;
            }
        }

        return false;
    }
    public bool GetAnyKeyUp(string Name)
    {
        for (int i = 0; i < inputDevice.Length; i++)
        {
            if (GetKeyUp(i, Name))
            {
                return true;
            }
        }

        return false;
    }
}

/// <summary>
/// Button table for one player slot. The base stick methods return zero and the PlayerId control
/// methods return false, and all of them are virtual.
/// </summary>
[System.Serializable]
public class MassInputConfigDevice
{
    [Serializable]
    public class ButtonName
    {
        public string Name;
        /// <summary>
        /// Every control listed here counts as the named button, so any one of them is enough.
        /// </summary>
        public BrataDor.InputControl.InputControlType[] Input;
    }

    public ButtonName[] ButtonConfig;

    /// <summary>
    /// Created by Awake and null until then.
    /// </summary>
    protected Dictionary<string, int> ButtonNameMap;

    public virtual Vector2 LeftStickXY(int PlayerId)
    {
        return Vector2.zero;
    }

    public virtual Vector2 RightStickXY(int PlayerId)
    {
        return Vector2.zero;
    }

    /// <summary>
    /// Because this base version returns false, the PlayerId name queries below report nothing
    /// unless a subclass overrides the control-level methods.
    /// </summary>
    public virtual bool GetKey(int PlayerId, InputControlType input)
    {
        return false;
    }

    public virtual bool GetKeyDown(int PlayerId, InputControlType input)
    {
        return false;
    }

    public virtual bool GetKeyUp(int PlayerId, InputControlType input)
    {
        return false;
    }

    public virtual void Awake()
    {
        ButtonNameMap = new Dictionary<string, int>();
        // Duplicate names do not throw because the indexer overwrites, so the later entry wins.
        // Example: entries named Submit at 1 and 4 map Submit to 4. A null Name throws.
        for(var i = 0; i < ButtonConfig.Length; ++i)
        {
            ButtonNameMap[ButtonConfig[i].Name] = i;
        }
    }

    /// <summary>
    /// Returns the ButtonConfig index for Name, or -1 when Awake has not run or the name is
    /// unknown.
    /// </summary>
    public int GetButtonId(string Name){
        int buttonId = -1;

        if(ButtonNameMap == null){
            return buttonId;
        }
        
        // TryGetValue sets buttonId to 0 when the name is missing, so an unknown name is mapped
        // back to -1 here.
        if(!ButtonNameMap.TryGetValue(Name, out buttonId)){
            return -1;
        }
        return buttonId;
    }

    public virtual bool GetKey(int PlayerId, string Name)
    {
        var buttonId = GetButtonId(Name);
        if(buttonId < 0){
            return false;
        }

        // Stops at the first listed control that reports pressed. An empty Input array yields
        // false.
        for(var i = 0; i < ButtonConfig[buttonId].Input.Length; ++i)
        {
            if(GetKey(PlayerId, ButtonConfig[buttonId].Input[i]))
            {
                return true;
            }
        }

        return false;
    }

    public virtual bool GetKeyDown(int PlayerId, string Name){
        var buttonId = GetButtonId(Name);
        if(buttonId < 0){
            return false;
        }

        for(var i = 0; i < ButtonConfig[buttonId].Input.Length; ++i)
        {
            if(GetKeyDown(PlayerId, ButtonConfig[buttonId].Input[i]))
            {
                return true;
            }
        }

        return false;
    }

    public virtual bool GetKeyUp(int PlayerId, string Name){
        var buttonId = GetButtonId(Name);
        if(buttonId < 0){
            return false;
        }

        for(var i = 0; i < ButtonConfig[buttonId].Input.Length; ++i)
        {
            if(GetKeyUp(PlayerId, ButtonConfig[buttonId].Input[i]))
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// These InputDevice overloads are the ones MassInputConfig calls. They test the real device
    /// through the control-level methods at the end of this class.
    /// </summary>
    public virtual bool GetKey(InputDevice inputDevice, string Name){
        var buttonId = GetButtonId(Name);
        if(buttonId < 0){
            return false;
        }

        for(var i = 0; i < ButtonConfig[buttonId].Input.Length; ++i)
        {
            if(GetKey(inputDevice, ButtonConfig[buttonId].Input[i]))
            {
                return true;
            }
        }

        return false;
    }

    public virtual bool GetKeyDown(InputDevice inputDevice, string Name){
        var buttonId = GetButtonId(Name);
        if(buttonId < 0){
            return false;
        }

        for(var i = 0; i < ButtonConfig[buttonId].Input.Length; ++i)
        {
            if(GetKeyDown(inputDevice, ButtonConfig[buttonId].Input[i]))
            {
                return true;
            }
        }

        return false;
    }

    public virtual bool GetKeyUp(InputDevice inputDevice, string Name){
        var buttonId = GetButtonId(Name);
        if(buttonId < 0){
            return false;
        }

        for(var i = 0; i < ButtonConfig[buttonId].Input.Length; ++i)
        {
            if(GetKeyUp(inputDevice, ButtonConfig[buttonId].Input[i]))
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Passes the single control type straight to the device's own pressed check.
    /// </summary>
    public virtual bool GetKey(InputDevice inputDevice, InputControlType input)
    {
        return inputDevice.IsPressed(input);
    }

    public virtual bool GetKeyDown(InputDevice inputDevice, InputControlType input)
    {
        return inputDevice.WasPressed(input);
    }

    public virtual bool GetKeyUp(InputDevice inputDevice, InputControlType input)
    {
        return inputDevice.WasReleased(input);
    }
}
