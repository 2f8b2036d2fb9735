/*
 * Multiplies FieldParameter.AttackedPushMultiplier by float slot 0 while the timer in slot 1 runs.
 * Other float queries pass through unchanged.
 */
using UnityEngine;

namespace SolvaVo.FreeBlades {
	public class Buff_AttackPushMultiplier : BuffRun {
		public const int ID = 165;
		
		public const int parameterFloatParameter = 0;
		public const int timerFloatParameter = 1;
		
		internal override int FloatParameterType() {
			return FieldParameter.AttackedPushMultiplier;
		}
		public override float ModifyFloatParameter(BuffElement buff, int parameterType, float startValue, IBuffTarget target, IBuffTarget owner) {
			if(parameterType == FieldParameter.AttackedPushMultiplier) {
				// For example, startValue 0.5 with f[0] = 2 returns 1.
				return startValue * buff.f[parameterFloatParameter];
			}
			return startValue;
		}
		
		public override int floatArrayLength {
			get {
				return 2;
			}
		}

		public override bool DoUpdate(float timer, float time, BuffElement buff, IBuffTarget target) {
			return DoUpdateTimer(timer, buff, timerFloatParameter);
		}
	}
}
