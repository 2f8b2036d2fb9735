/*
 * Holds FieldParameter.CanIgnoreFsmStagger at true for the time in float slot 0. The OnAttackType
 * and OnDamageType buffs create it and pass it their slot 1 duration through SetParameters before
 * starting it.
 */
using UnityEngine;

namespace SolvaVo.FreeBlades {
	public class Buff_DisableIgnoreFsmStagger : BuffRun {
		public const int ID = 92;
		
		public const int timerFloatParameter = 0;
		
		internal override int BoolParameterType() {
			return FieldParameter.CanIgnoreFsmStagger;
		}
		public override bool ModifyBoolParameter(BuffElement buff, int parameterType, bool startValue) {
			if(parameterType == FieldParameter.CanIgnoreFsmStagger) {
				return true;
			}
			return startValue;
		}
		
		/// <summary>
		/// Copies just the duration. The caller supplies the giver's float slot index.
		/// </summary>
		public static void SetParameters(BuffElement receiver, BuffElement giver, int giverTimerFloatParameter) {
			receiver.f[timerFloatParameter] = giver.f[giverTimerFloatParameter];
		}

		public override int floatArrayLength {
			get {
				return 1;
			}
		}

		public override bool DoUpdate(float timer, float time, BuffElement buff, IBuffTarget target) {
			return DoUpdateTimer(timer, buff, timerFloatParameter);
		}
	}
}
