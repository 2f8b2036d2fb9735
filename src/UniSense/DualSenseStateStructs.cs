/*
 * Data for a DualSense controller: a trigger state with its effect parameters, and pad outputs.
 * Every field of DualSenseGamepadState is nullable, so a caller can leave any output without a
 * value.
 */
using System.Runtime.InteropServices;
using UnityEngine;

namespace UniSense
{
	[StructLayout(LayoutKind.Explicit)]
	public struct DualSenseTriggerState
	{
		[FieldOffset(0)]
		public DualSenseTriggerEffectType EffectType;
		/// <summary>
		/// Continuous, Section and EffectEx all start at byte 1 and overlap, so the struct holds
		/// only one of them at a time. Writing one overwrites the bytes of the others, and
		/// EffectType at byte 0 sits beside them.
		/// </summary>
		[FieldOffset(1)]
		public DualSenseContinuousResistanceProperties Continuous;
		[FieldOffset(1)]
		public DualSenseSectionResistanceProperties Section;
		[FieldOffset(1)]
		public DualSenseEffectExProperties EffectEx;
	}

	public struct DualSenseContinuousResistanceProperties
	{
		public byte StartPosition;
		public byte Force;
	}

	public struct DualSenseSectionResistanceProperties
	{
		public byte StartPosition;
		public byte EndPosition;
		public byte Force;
	}

	public struct DualSenseEffectExProperties
	{
		public byte StartPosition;
		public bool KeepEffect;
		public byte BeginForce;
		public byte MiddleForce;
		public byte EndForce;
		public byte Frequency;
	}

	public struct DualSenseGamepadState
	{
		public Color? LightBarColor;

		public DualSenseMotorSpeed? Motor;

		public DualSenseMicLedState? MicLed;

		public PlayerLedBrightness? PlayerLedBrightness;

		public PlayerLedState? PlayerLed;
	}

}
