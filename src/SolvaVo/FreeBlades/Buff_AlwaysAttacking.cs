/*
 * Reports FieldParameter.IsAlwaysAttacking as true while active, and passes other bool queries
 * through unchanged. It lasts for the time held in float slot 0, through DoUpdateTimer.
 */
using UnityEngine;

namespace SolvaVo.FreeBlades {
	public class Buff_AlwaysAttacking : BuffRun {
		public const int ID = 68;
		
		public const int timerFloatParameter = 0;
		
		internal override int BoolParameterType() {
			return FieldParameter.IsAlwaysAttacking;
		}
		public override bool ModifyBoolParameter(BuffElement buff, int parameterType, bool startValue) {
			if(parameterType == FieldParameter.IsAlwaysAttacking) {
				return true;
			}
			return startValue;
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
