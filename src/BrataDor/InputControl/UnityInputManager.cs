using SolvaVo.Collections;
using UnityEngine;

namespace BrataDor.InputControl
{
    /// <summary>
    /// Drives the pad layer each frame, before any script reads input: InputDeviceManager picks up
    /// plugged and unplugged pads, then every attached pad is sampled.
    /// </summary>
    [DefaultExecutionOrder(-1000)]
    public class UnityInputManager : Singleton<UnityInputManager>
    {
        ulong currentTick;

        void Awake()
        {
            _ = InputDeviceManager.Instance;
        }

        void Update()
        {
            float deltaTime = Time.unscaledDeltaTime;
            InputDeviceManager.Instance.DoUpdate(++currentTick, deltaTime);
            InputManager.UpdateDevices(deltaTime);
        }
    }
}
