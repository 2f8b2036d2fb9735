/*
 * Scales every damage-type bonus by one of four factors, picked by the current level difficulty.
 * FloatParameterType returns -1, so SetFloatCache registers all nine bonus parameters instead.
 */
namespace SolvaVo.FreeBlades {
	using UnityEngine;

	public class Buff_AllDamageBonusDifficulty : BuffRun {
		public const int ID = 171;

		//float
		public const int difficulty0FloatParameter = 0;
		public const int difficulty1FloatParameter = 1;
		public const int difficulty2FloatParameter = 2;
		public const int difficulty3FloatParameter = 3;
		public override int floatArrayLength { 
			get { 
				return 4; 
			}
		}

		internal override int FloatParameterType() {
			return -1;
		}

		/// <summary>
		/// Registers the bonus parameter of every damage type.
		/// </summary>
		public override void SetFloatCache(BuffElementArray buffArray, BuffElement buff, int element) {
			buffArray.AddFloatParameterCache(BuffComponent.PARAMETER_FLOAT_CUT_DAMAGE_BONUS, element);
			buffArray.AddFloatParameterCache(BuffComponent.PARAMETER_FLOAT_ENERGY_DAMAGE_BONUS, element);
			buffArray.AddFloatParameterCache(BuffElement.PARAMETER_FLOAT_POISON_DAMAGE_BONUS, element);
			buffArray.AddFloatParameterCache(BuffComponent.PARAMETER_FLOAT_FIRE_DAMAGE_BONUS, element);
			buffArray.AddFloatParameterCache(BuffElement.PARAMETER_FLOAT_ICE_DAMAGE_BONUS, element);
			buffArray.AddFloatParameterCache(BuffElement.PARAMETER_FLOAT_STONE_DAMAGE_BONUS, element);
			buffArray.AddFloatParameterCache(BuffElement.PARAMETER_FLOAT_WIND_DAMAGE_BONUS, element);
			buffArray.AddFloatParameterCache(BuffElement.PARAMETER_FLOAT_WATER_DAMAGE_BONUS, element);
			buffArray.AddFloatParameterCache(BuffComponent.PARAMETER_FLOAT_CUT_HEAVY_DAMAGE_BONUS, element);
		}

		public override float ModifyFloatParameter(BuffElement buff, int parameterType, float startValue, IBuffTarget target, IBuffTarget owner) {
			// A zero bonus is returned as it is.
			if (startValue == 0) {
				return startValue;
			}
			// IsAllDamageBonus decides which parameter types are scaled.
			if (IsAllDamageBonus(parameterType)) {
                int difficulty = StoryData.GetLevelDiffculty();
                // The difficulty is used directly as a float index, so it must be 0 to 3. For
                // example, difficulty 2 with f[2] of 1.5 turns a bonus of 0.4 into 0.6.
                return startValue * buff.f[difficulty];
			}
			return startValue;
		}
	}
}
