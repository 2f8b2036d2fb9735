/*
 * Microphone LED modes for a DualSense pad: off, on or pulsating.
 */
namespace UniSense
{
	public enum DualSenseMicLedState
	{
		Off,
		On,
		Pulsating,
	}
}
