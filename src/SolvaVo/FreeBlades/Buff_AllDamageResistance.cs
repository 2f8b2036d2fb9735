/*
 * Timed buff that multiplies every damage-type resistance by one factor. SetParameters copies the
 * factor and duration from a giver buff. SetFloatCache registers all nine resistance parameters
 * because FloatParameterType returns -1. DoUpdate counts the duration down through the timer slot.
 */
namespace SolvaVo.FreeBlades {
	public class Buff_AllDamageResistance : BuffRun {

		public const int ID = 170;

		//float
		public const int parameterFloatParameter = 0;
		public const int timerFloatParameter = 1;
		public override int floatArrayLength { 
			get { 
				return 2; 
			}
		}

		/// <summary>
		/// Copies both slots, so the receiver and giver each need a float array of at least 2.
		/// </summary>
		public static void SetParameters(BuffElement receiver, BuffElement giver) {
			receiver.f[parameterFloatParameter] = giver.f[parameterFloatParameter];
			receiver.f[timerFloatParameter] = giver.f[timerFloatParameter];
		}

		internal override int FloatParameterType() {
			return -1;
		}

		/// <summary>
		/// Registers the resistance parameter of every damage type.
		/// </summary>
		public override void SetFloatCache(BuffElementArray buffArray, BuffElement buff, int element) {
			buffArray.AddFloatParameterCache(BuffComponent.PARAMETER_FLOAT_CUT_DAMAGE_RESISTANCE, element);
			buffArray.AddFloatParameterCache(BuffComponent.PARAMETER_FLOAT_ENERGY_DAMAGE_RESISTANCE, element);
			buffArray.AddFloatParameterCache(BuffElement.PARAMETER_FLOAT_POISON_DAMAGE_RESISTANCE, element);
			buffArray.AddFloatParameterCache(BuffElement.PARAMETER_FLOAT_FIRE_DAMAGE_RESISTANCE, element);
			buffArray.AddFloatParameterCache(BuffElement.PARAMETER_FLOAT_ICE_DAMAGE_RESISTANCE, element);
			buffArray.AddFloatParameterCache(BuffElement.PARAMETER_FLOAT_STONE_DAMAGE_RESISTANCE, element);
			buffArray.AddFloatParameterCache(BuffElement.PARAMETER_FLOAT_WIND_DAMAGE_RESISTANCE, element);
			buffArray.AddFloatParameterCache(BuffElement.PARAMETER_FLOAT_WATER_DAMAGE_RESISTANCE, element);
			buffArray.AddFloatParameterCache(BuffComponent.PARAMETER_FLOAT_CUT_HEAVY_DAMAGE_RESISTANCE, element);
		}

		public override float ModifyFloatParameter(BuffElement buff, int parameterType, float startValue, IBuffTarget target, IBuffTarget owner) {
			// IsAllDamageResistance filters which parameter types the factor touches.
			if (IsAllDamageResistance(parameterType)) {
				// The factor is multiplicative: 0.5 turns a resistance of 0.8 into 0.4.
				return startValue * buff.f[parameterFloatParameter];
			}
			return startValue;
		}

		public override bool DoUpdate(float timer, float time, BuffElement buff, IBuffTarget target) {
			return DoUpdateTimer(timer, buff, timerFloatParameter);
		}
	}
}
