/*
 * Byte-sized trigger effect kinds, stored at offset 0 of DualSenseTriggerState.
 */
namespace UniSense
{
	public enum DualSenseTriggerEffectType : byte
	{
		NoResistance = 0,
		ContinuousResistance = 1,
		SectionResistance = 2,
		EffectEx = 3,
		Calibrate = 4
	}
}
