/*
 * Returns acceleration for the pad that gave input last, using its default custom config, if that
 * pad is still active. Otherwise it uses the first active pad, and it returns zero when no pad is
 * active.
 */
using UnityEngine;
using BrataDor.InputControl;

namespace UnityEngine.EventSystems
{
    public partial class GamePadInputModule
    {
        /// <summary>
        /// The second loop returns on its first pass, so the fallback is always
        /// mainActiveDeviceJoystickIds[0].
        /// </summary>
        public Vector3 GetAcceleration()
        {
            for (int i = 0; i < mainActiveDeviceJoystickIdNumber; i++)
            {
                if (lastJoystickId == mainActiveDeviceJoystickIds[i])
                {
                    return GetAcceleration(mainActiveDeviceJoystickIds[i], GetCustomConfigDefault(mainActiveDeviceJoystickIds[i]));
                }
            }

            for (int i = 0; i < mainActiveDeviceJoystickIdNumber; i++)
            {
                return GetAcceleration(mainActiveDeviceJoystickIds[i], GetCustomConfigDefault(mainActiveDeviceJoystickIds[i]));
            }

            return Vector3.zero;
        }
        
        public Vector3 GetAcceleration(int padId, int configId)
        {
            return customConfigs[configId].GetAcceleration(GetActiveDevice(padId));
        }
    }
}
