/*
 * Keeps a list of InputDevice objects in step with the Input System's connected gamepads, matching
 * each gamepad to a profile and registering it with InputManager. Start loads the profiles and
 * does a first sync. DoUpdate re-reads Gamepad.all on a timer and resyncs only when a layout-based
 * hash changes or forceUpdate is set. A sync removes devices whose gamepad is gone, then adds new
 * gamepads, giving each a joystick id from 1 to 8 through a static slot table keyed by Input
 * System deviceId. Haptics follow application focus and pause, and are reset on destroy.
 */
using System;
using System.Collections.Generic;
using SolvaVo.Collections;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.InputSystem.Utilities;

namespace BrataDor.InputControl
{
    public class InputDeviceManager : Singleton<InputDeviceManager>
    {
        /// <summary>
        /// Type names are resolved with Type.GetType and instantiated in
        /// AddSupportedDeviceProfiles, so each must name a type the runtime can find. Order matters
        /// because profile lookup uses List.Find, so the earliest profile that claims a layout
        /// wins.
        /// </summary>
        public static string[] Profiles = new string[]
        {
            "BrataDor.InputControl.PlayStation4WinInputSystemProfile",
            "BrataDor.InputControl.PlayStation4WinBluetoothInputSystemProfile",
            "BrataDor.InputControl.PlayStation4OldWinBluetoothInputSystemProfile",
            "BrataDor.InputControl.PlayStation3WinInputSystemProfile",
            "BrataDor.InputControl.PlayStation5WinInputSystemProfile",
            "BrataDor.InputControl.PlayStation5WinBluetoothInputSystemProfile",
            "BrataDor.InputControl.PlayStation5WinBluetoothInputSystemProfile2",
            "BrataDor.InputControl.XInputControllerInputSystemProfile",
            "BrataDor.InputControl.SwitchProControllerHIDInputSystemProfile",
        };

        /// <summary>
        /// Filled lazily, and it grows at runtime because an UnknownInputSystemProfile is appended
        /// for each layout that no profile matches.
        /// </summary>
        private List<InputDeviceProfile> deviceProfiles = new List<InputDeviceProfile>();
        private float                    updateActiveDevicesTimer;
        public const float               UPDATE_ACTIVE_DEVICES_TIMER_MAX = 1f;
        /// <summary>
        /// A zero hash makes DoUpdate rescan on every call, and the hash is also zero when no named
        /// gamepads are present, so an empty setup is polled each tick.
        /// </summary>
        private long                     joystickHash;
        private bool                     forceUpdate;
        private const int                MAX_JOYSTICK_ID = 8;
        /// <summary>
        /// Slot i holds the deviceId that owns joystick id i + 1, and 0 marks a free slot; being
        /// static, the table is shared by every instance.
        /// </summary>
        private static int[]             deviceIds = new int[MAX_JOYSTICK_ID];

        private List<InputDevice> devices = new List<InputDevice>();


        private void OnDestroy()
        {
            InputSystem.ResetHaptics();
        }

        private void OnApplicationFocus(bool hasFocus)
        {
            if (!hasFocus)
                InputSystem.PauseHaptics();
            else
                InputSystem.ResumeHaptics();
        }

        private void OnApplicationPause(bool pauseStatus)
        {
            if (pauseStatus)
                InputSystem.PauseHaptics();
            else
                InputSystem.ResumeHaptics();
        }


        private void Start()
        {
            if (deviceProfiles.Count == 0)
            {
                AddSupportedDeviceProfiles();
            }

            var joystickNames = GetJoystickNames();
            joystickHash = JoystickHash(joystickNames);
            UpdateActiveDevices(joystickNames);
        }

        public static ReadOnlyArray<Gamepad> GetJoystickNames()
        {
            return Gamepad.all;
        }

        public void DoUpdate(ulong currentTick, float deltaTime)
        {
            updateActiveDevicesTimer += deltaTime;
            // Resetting the timer before the hash check keeps the gamepad list from being read
            // more than about once per UPDATE_ACTIVE_DEVICES_TIMER_MAX seconds.
            if (joystickHash == 0 || updateActiveDevicesTimer >= UPDATE_ACTIVE_DEVICES_TIMER_MAX || forceUpdate)
            {
                updateActiveDevicesTimer = 0;
                var joystickNames        = GetJoystickNames();
                if (forceUpdate || joystickHash != JoystickHash(joystickNames))
                {
                    forceUpdate = false;
                    UpdateActiveDevices(joystickNames);
                }
            }
        }

        private void UpdateActiveDevices(ReadOnlyArray<Gamepad> joystickNames)
        {
            UpdateJoystickDevices(joystickNames);
            joystickHash = JoystickHash(joystickNames);
        }

        private void UpdateJoystickDevices(ReadOnlyArray<Gamepad> joystickNames)
        {
            RemoveJoystickDevices(joystickNames);
            AddJoystickDevices(joystickNames);
        }

        /// <summary>
        /// Reuses the slot a deviceId already owns, so a gamepad keeps its id across syncs, or else
        /// claims the first free slot. Example: with slots {5, 0, …}, deviceId 9 takes index 1 and
        /// gets id 2. Returns 0 when all eight slots are taken.
        /// </summary>
        private int GetNextJoystickId(int deviceId)
        {
            for (int i = 0; i < MAX_JOYSTICK_ID; i++)
            {
                if (deviceIds[i] == deviceId)
                {
                    return (i + 1);
                }
            }

            for (int i = 0; i < MAX_JOYSTICK_ID; i++)
            {
                if (deviceIds[i] == 0)
                {
                    deviceIds[i] = deviceId;
                    return (i + 1);
                }
            }

            return 0;
        }

        /// <summary>
        /// Ids outside 1..8 are ignored, including the 0 that GetNextJoystickId returns when the
        /// table is full.
        /// </summary>
        private void RemoveNextJoystickId(int joystickId)
        {
            if (joystickId <= 0 || joystickId > MAX_JOYSTICK_ID)
            {
                return;
            }

            deviceIds[joystickId - 1] = 0;
        }

        /// <summary>
        /// Compares by reference against gamepads already wrapped in devices.
        /// </summary>
        private bool IsAddedGamepad(Gamepad gamepad)
        {
            for (int i = 0, dlen = devices.Count; i < dlen; i++)
            {
                if (devices[i].gamepad == gamepad)
                {
                    return true;
                }
            }

            return false;
        }

        private void AddJoystickDevices(ReadOnlyArray<Gamepad> joystickNames)
        {
            // An exception ends the current pass silently, and any gamepads after the failing one
            // are not added in that pass.
            try
            {
                for (int i = 0; i < joystickNames.Count; i++)
                {
                    if (!IsAddedGamepad(joystickNames[i]))
                    {
                        if (joystickNames[i].added)
                        {
                            var joystickId = GetNextJoystickId(joystickNames[i].deviceId);
                            AddJoystickDevice(joystickId, joystickNames[i],
                                              joystickId);
                        }
                    }
                }
            }
            catch (Exception)
            {
            }
        }

        private void AddJoystickDevice(int unityJoystickId, Gamepad gamepad, int oryginalId)
        {
            // Matching uses the control's layout name, not a product name.
            string    unityJoystickName = GetGamepadName(gamepad);
            if (string.IsNullOrEmpty(unityJoystickName)) return;
            if (unityJoystickName.IndexOf("webcam", StringComparison.OrdinalIgnoreCase) != -1) return;
            if (deviceProfiles.Count == 0)
            {
                AddSupportedDeviceProfiles();
            }

            // An exact-name match is tried across all profiles before any profile's last-resort
            // regex is tried.
            InputDeviceProfile profile = deviceProfiles.Find(delegate(InputDeviceProfile config)
                                                             {
                                                                 return config.HasJoystickName(unityJoystickName);
                                                             });
            if (profile == null)
            {
                profile = deviceProfiles.Find(delegate(InputDeviceProfile config)
                                              {
                                                  return config.HasLastResortRegex(unityJoystickName);
                                              });
            }

            // There are three outcomes. With no match, a new Unknown profile is stored and used.
            // With a match that is not Skip, that profile is used. With a Skip match, profile is
            // nulled so that no device is attached.
            InputDeviceProfile useProfile = null;
            if (profile == null)
            {
                useProfile = new UnknownInputSystemProfile(unityJoystickName);
                deviceProfiles.Add(useProfile);
                profile = useProfile;
            }
            else if (!profile.Skip)
            {
                useProfile = profile;
            }
            else
            {
                profile = null;
            }

            // Returns early if a device already exists for this profile, id and gamepad, which
            // prevents duplicate attachment.
            for (int i = 0, len1 = devices.Count; i < len1; i++)
            {
                InputDevice device = devices[i];
                if (device == null)
                {
                    continue;
                }

                if (device.IsConfiguredWith(useProfile, unityJoystickId, gamepad))
                {
                    return;
                }
            }

            if (profile != null)
            {
                InputDevice device = new InputDevice(useProfile, unityJoystickId, gamepad);
                AttachDevice(device);
            }
        }

        /// <summary>
        /// Indexes the devices list rather than looking up a joystick id, so a device's position
        /// shifts when earlier devices are removed.
        /// </summary>
        public InputDevice GetJoystickInputDevice(int _joystickNumber)
        {
            if (_joystickNumber >= 0 && _joystickNumber < devices.Count)
            {
                return devices[_joystickNumber];
            }

            return null;
        }

        /// <summary>
        /// Linear search on JoystickId, which is 1..8, or 0 for a gamepad added while every slot
        /// was taken.
        /// </summary>
        public InputDevice GetJoystickInputDeviceById(int _joystickId)
        {
            for (int i = 0; i < devices.Count; i++)
            {
                if (devices[i].JoystickId == _joystickId)
                {
                    return devices[i];
                }
            }

            return null;
        }

        /// <summary>
        /// The local list and InputManager are updated together; RemoveJoystickDevices undoes both
        /// steps in the same pairing.
        /// </summary>
        private void AttachDevice(InputDevice device)
        {
            devices.Add(device);
            InputManager.AttachDevice(device);
        }

        private void RemoveJoystickDevices(ReadOnlyArray<Gamepad> joystickNames)
        {
            int joystickNamesLen = joystickNames.Count;
            // Iterating backwards lets devices.Remove run inside the loop without skipping the
            // next element.
            for (int i = devices.Count - 1; i >= 0; i--)
            {
                InputDevice device = devices[i];
                // Devices with non-joystick profiles are never removed here.
                if (device.Profile.IsNotJoystick)
                {
                    continue;
                }

                var gamepad = device.gamepad;
                // A gamepad that is null or no longer added frees its slot and is removed,
                // detached and destroyed.
                if (gamepad == null || !gamepad.added)
                {
                    RemoveNextJoystickId(device.JoystickId);
                    devices.Remove(device);
                    InputManager.DetachDevice(device);
                    device.OnDestroy();
                }
                else
                {
                    // The gamepad is still added but missing from the current list, so it is
                    // dropped the same way.
                    bool hasGamepad = false;
                    for (int j = 0; j < joystickNamesLen; j++)
                    {
                        if (gamepad == joystickNames[j])
                        {
                            hasGamepad = true;
                            break;
                        }
                    }

                    if (!hasGamepad)
                    {
                        RemoveNextJoystickId(device.JoystickId);
                        devices.Remove(device);
                        InputManager.DetachDevice(device);
                        device.OnDestroy();
                    }
                }
            }
        }

        private void AddSupportedDeviceProfiles()
        {
            // Clearing first means a reload discards any cached Unknown profiles.
            deviceProfiles.Clear();
            foreach (var item in Profiles)
            {
                var profile = (InputDeviceProfile)Activator.CreateInstance(Type.GetType(item));
                if (profile.IsSupportedOnThisPlatform)
                {
                    deviceProfiles.Add(profile);
                }
            }
        }

        /// <summary>
        /// The cast to InputControl exposes the layout string used as the device name.
        /// </summary>
        private static string GetGamepadName(Gamepad gamepad)
        {
            return ((UnityEngine.InputSystem.InputControl)gamepad).layout;
        }

        /// <summary>
        /// Sums each layout's hash times its 1-based position plus a bit per position, so both
        /// order and count affect the result. Example: layouts with hashes h0 and h1 give h0·1 + 1
        /// + h1·2 + 2. Empty names are skipped, but they still advance the position.
        /// </summary>
        private static long JoystickHash(ReadOnlyArray<Gamepad> joystickNames)
        {
            long hash = 0;
            for (int i = 0, len = joystickNames.Count; i < len; i++)
            {
                string name = GetGamepadName(joystickNames[i]);
                if (string.IsNullOrEmpty(name))
                {
                    continue;
                }

                // The multiply is done in int and can wrap before the result is widened to long.
                hash += name.GetHashCode() * (i + 1);
                hash += 1 << i;
            }

            return hash;
        }
    }
}
