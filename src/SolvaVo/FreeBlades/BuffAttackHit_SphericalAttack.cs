/*
 * Marks an attack hit with bool parameter 29. When that parameter is queried the buff reports
 * true; any other query keeps its incoming value.
 */
using UnityEngine;

namespace SolvaVo.FreeBlades {
	public class BuffAttackHit_SphericalAttack : BuffRun {
		public const int ID = 27;
		internal override int BoolParameterType() {
			return 29;
		}
		
		public override bool ModifyBoolParameter(BuffElement buff, int parameterType, bool startValue) {
			if(parameterType == 29) {
				return true;
			}
			return startValue;
		}
	}
}
