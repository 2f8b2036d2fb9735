/*
 * Declares an empty abstract base class whose constructor is protected, so only subclasses
 * construct it.
 */
using UnityEngine.InputSystem;

namespace BrataDor.InputControl {
    public abstract class CustomInputDevice {
        

        protected CustomInputDevice() {
            
        }
    }
}
