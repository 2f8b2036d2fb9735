/*
 * Holds serializable per-platform rumble settings for one effect: a duration, motor values for
 * PS4, PS5, Switch, Xbox and Xbox One, and five PC multiplier entries. CopyFrom and the strength
 * setters on the top-level config update only the time and the five PC entries, and they leave the
 * console entries as they are. Every strength setter multiplies the stored value in place, so
 * repeated calls compound: two calls with 0.5 leave a quarter of the original. Copying into a
 * separate instance with CopyFrom before scaling keeps the source values unchanged.
 */
using System;
using UnityEngine;

namespace BrataDor.InputControl {
    [Serializable]
    public class InputDeviceVibrationConfig {
        /// <summary>
        /// CopyFrom copies this value, and the strength setters never scale it.
        /// </summary>
        [Tooltip("czas trwania wibracji")]
        public float time;
        public Ps4VibrationConfig ps4 = new Ps4VibrationConfig();
        /// <summary>
        /// The ps5 entry uses the PS4 type, so it has the same 0-255 integer motor fields.
        /// </summary>
        public Ps4VibrationConfig ps5 = new Ps4VibrationConfig();
        public NintendoSwitchVibrationConfig nintendoSwitch = new NintendoSwitchVibrationConfig();
        public XboxVibrationConfig xbox = new XboxVibrationConfig();
        public XboxOneVibrationConfig xboxOne = new XboxOneVibrationConfig();
        /// <summary>
        /// Each PC entry holds float left and right multipliers that start at 1. These entries are
        /// the only motor settings that this class's CopyFrom and setters change.
        /// </summary>
        public PcVibrationConfig pcPs4 = new PcVibrationConfig();
        public PcVibrationConfig pcPs5 = new PcVibrationConfig();
        public PcVibrationConfig pcNintendoSwitch = new PcVibrationConfig();
        public PcVibrationConfig pcXbox = new PcVibrationConfig();
        public PcVibrationConfig pcXboxOne = new PcVibrationConfig();

        /// <summary>
        /// Copies field by field into this instance's existing objects, and the console entries
        /// keep their current values. A null copy, or a null PC entry on either side, throws
        /// NullReferenceException.
        /// </summary>
        public void CopyFrom(InputDeviceVibrationConfig copy) {
            this.time = copy.time;
            this.pcPs4.CopyFrom(copy.pcPs4);
            this.pcPs5.CopyFrom(copy.pcPs5);
            this.pcNintendoSwitch.CopyFrom(copy.pcNintendoSwitch);
            this.pcXbox.CopyFrom(copy.pcXbox);
            this.pcXboxOne.CopyFrom(copy.pcXboxOne);
        }

        /// <summary>
        /// Scales the left value of all five PC entries. The WithoutPs4 and WithPs4 setters split
        /// the same work, so pcPs4 can get a different factor from the other four entries.
        /// </summary>
        public void SetLeftMotorStrength(float strength) {
            this.pcPs4.SetLeftMotorStrength(strength);
            this.pcPs5.SetLeftMotorStrength(strength);
            this.pcNintendoSwitch.SetLeftMotorStrength(strength);
            this.pcXbox.SetLeftMotorStrength(strength);
            this.pcXboxOne.SetLeftMotorStrength(strength);
        }
        
        public void SetRightMotorStrength(float strength) {
            this.pcPs4.SetRightMotorStrength(strength);
            this.pcPs5.SetRightMotorStrength(strength);
            this.pcNintendoSwitch.SetRightMotorStrength(strength);
            this.pcXbox.SetRightMotorStrength(strength);
            this.pcXboxOne.SetRightMotorStrength(strength);
        }
        
        /// <summary>
        /// Covers the four PC entries other than pcPs4. Calling this and
        /// SetLeftMotorStrengthWithPs4 with the same value matches a single SetLeftMotorStrength
        /// call.
        /// </summary>
        public void SetLeftMotorStrengthWithoutPs4(float strength) {
            this.pcPs5.SetLeftMotorStrength(strength);
            this.pcNintendoSwitch.SetLeftMotorStrength(strength);
            this.pcXbox.SetLeftMotorStrength(strength);
            this.pcXboxOne.SetLeftMotorStrength(strength);
        }
        
        /// <summary>
        /// Like the left version, this skips only pcPs4, which SetRightMotorStrengthWithPs4
        /// handles.
        /// </summary>
        public void SetRightMotorStrengthWithoutPs4(float strength) {
            this.pcPs5.SetRightMotorStrength(strength);
            this.pcNintendoSwitch.SetRightMotorStrength(strength);
            this.pcXbox.SetRightMotorStrength(strength);
            this.pcXboxOne.SetRightMotorStrength(strength);
        }
        
        /// <summary>
        /// Touches only pcPs4, the PC entry that the WithoutPs4 setters skip.
        /// </summary>
        public void SetLeftMotorStrengthWithPs4(float strength) {
            this.pcPs4.SetLeftMotorStrength(strength);
        }
        
        public void SetRightMotorStrengthWithPs4(float strength) {
            this.pcPs4.SetRightMotorStrength(strength);
        }
    }

    [Serializable]
    public class Ps4VibrationConfig {
        /// <summary>
        /// The Range attribute only bounds the inspector slider; code can still store values
        /// outside 0-255.
        /// </summary>
        [Range(0, 255)] public int largeMotor;

        [Range(0, 255)] public int smallMotor;

        public void CopyFrom(Ps4VibrationConfig copy) {
            this.largeMotor = copy.largeMotor;
            this.smallMotor = copy.smallMotor;
        }

        public void SetLeftMotorStrength(float strength) {
            // The cast truncates toward zero, so 255 at strength 0.5 gives 127 and 1 at 0.9 gives
            // 0. Nothing clamps the result, so a strength of 2 on 200 stores 400.
            this.largeMotor = (int) (this.largeMotor * strength);
        }
        
        public void SetRightMotorStrength(float strength) {
            this.smallMotor = (int) (this.smallMotor * strength);
        }
    }

    [Serializable]
    public class NintendoSwitchVibrationConfig {
        public PositionConfig left = new PositionConfig();
        public PositionConfig right = new PositionConfig();
        
        /// <summary>
        /// These are the starting values of each PositionConfig's frequency fields. Both amplitudes
        /// start at 0, so a new config produces no amplitude until it is set.
        /// </summary>
        public const int FrequencyLowDefault = 160;
        public const int FrequencyHighDefault = 320;

        [Serializable]
        public class PositionConfig {
            public float amplitudeLow;
            public float frequencyLow = FrequencyLowDefault;
            public float amplitudeHigh;
            public float frequencyHigh = FrequencyHighDefault;

            public void CopyFrom(PositionConfig copy) {
                this.amplitudeLow = copy.amplitudeLow;
                this.frequencyLow = copy.frequencyLow;
                this.amplitudeHigh = copy.amplitudeHigh;
                this.frequencyHigh = copy.frequencyHigh;
            }

            /// <summary>
            /// Only the two amplitudes are scaled, and both frequencies stay unchanged. For
            /// example, amplitudeLow 0.8 at strength 0.5 becomes 0.4.
            /// </summary>
            public void SetStrength(float strength) {
                this.amplitudeLow *= strength;
                this.amplitudeHigh *= strength;
            }
        }

        public void CopyFrom(NintendoSwitchVibrationConfig copy) {
            this.left.CopyFrom(copy.left);
            this.right.CopyFrom(copy.right);
        }
        
        /// <summary>
        /// The left setter scales the left PositionConfig, and the right setter scales the right
        /// one.
        /// </summary>
        public void SetLeftMotorStrength(float strength) {
            this.left.SetStrength(strength);
        }
        
        public void SetRightMotorStrength(float strength) {
            this.right.SetStrength(strength);
        }
    }

    [Serializable]
    public class XboxVibrationConfig {
        public float leftMotor;
        public float rightMotor;

        public void CopyFrom(XboxVibrationConfig copy) {
            this.leftMotor = copy.leftMotor;
            this.rightMotor = copy.rightMotor;
        }

        /// <summary>
        /// Scales in place with no clamp, so 0.6 at strength 2 becomes 1.2.
        /// </summary>
        public void SetLeftMotorStrength(float strength) {
            this.leftMotor *= strength;
        }
        
        public void SetRightMotorStrength(float strength) {
            this.rightMotor *= strength;
        }
    }

    [Serializable]
    public class XboxOneVibrationConfig {
        public PositionConfig left = new PositionConfig();
        public PositionConfig right = new PositionConfig();

        [Serializable]
        public class PositionConfig {
            public float motorStartValue;
            public float motorEndValue;

            public float triggerStartValue;
            public float triggerEndValue;

            public void CopyFrom(PositionConfig copy) {
                this.motorStartValue = copy.motorStartValue;
                this.motorEndValue = copy.motorEndValue;
                this.triggerStartValue = copy.triggerStartValue;
                this.triggerEndValue = copy.triggerEndValue;
            }

            /// <summary>
            /// Scales the motor start and end values, while the trigger start and end values keep
            /// their current settings.
            /// </summary>
            public void SetStrength(float strength) {
                this.motorStartValue *= strength;
                this.motorEndValue *= strength;
            }
        }

        public void CopyFrom(XboxOneVibrationConfig copy) {
            this.left.CopyFrom(copy.left);
            this.right.CopyFrom(copy.right);
        }
        
        public void SetLeftMotorStrength(float strength) {
            this.left.SetStrength(strength);
        }
        
        public void SetRightMotorStrength(float strength) {
            this.right.SetStrength(strength);
        }
    }

    [Serializable]
    public class PcVibrationConfig {
        /// <summary>
        /// Because they start at 1, a new entry passes the strength factor through unchanged: after
        /// SetLeftMotorStrength(0.4), leftMotor is 0.4.
        /// </summary>
        public float leftMotor = 1;
        public float rightMotor = 1;

        public void CopyFrom(PcVibrationConfig copy) {
            this.leftMotor = copy.leftMotor;
            this.rightMotor = copy.rightMotor;
        }

        public void SetLeftMotorStrength(float strength) {
            this.leftMotor *= strength;
        }
        
        public void SetRightMotorStrength(float strength) {
            this.rightMotor *= strength;
        }
    }
}
