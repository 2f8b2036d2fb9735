/*
 * Multiplies two stop-frame values while the timer in float slot 1 runs. FloatParameterType
 * returns -1, and SetFloatCache lists the buff under both StopframeDurationMultiplier and
 * StopframeEnemyVelocityMultiplier. ModifyFloatParameter then scales each by its own slot.
 */
using UnityEngine;

namespace SolvaVo.FreeBlades {
	public class Buff_AttackHitStopframeMultiplier : BuffRun {
		public const int ID = 159;
		
		public const int parameterFloatParameter = 0;
		public const int timerFloatParameter = 1;
		public const int parameterTimeFloatParameter = 2;
		
		internal override int FloatParameterType() {
			return -1;
		}
		public override void SetFloatCache(BuffElementArray buffArray, BuffElement buff, int element) {
			buffArray.AddFloatParameterCache(FieldParameter.StopframeDurationMultiplier, element);
			buffArray.AddFloatParameterCache(FieldParameter.StopframeEnemyVelocityMultiplier, element);
		}
		public override float ModifyFloatParameter(BuffElement buff, int parameterType, float startValue, IBuffTarget target, IBuffTarget owner) {
			if(parameterType == FieldParameter.StopframeDurationMultiplier) {
				// For example, duration startValue 1 with f[0] = 1.5 returns 1.5.
				return startValue * buff.f[parameterFloatParameter];
			}
			else if(parameterType == FieldParameter.StopframeEnemyVelocityMultiplier) {
				// The enemy velocity multiplier uses slot 2, not slot 0. For example, startValue 2
				// with f[2] = 0.5 returns 1.
				return startValue * buff.f[parameterTimeFloatParameter];
			}
			return startValue;
		}
		
		public override int floatArrayLength {
			get {
				return 3;
			}
		}

		public override bool DoUpdate(float timer, float time, BuffElement buff, IBuffTarget target) {
			return DoUpdateTimer(timer, buff, timerFloatParameter);
		}
	}
}
