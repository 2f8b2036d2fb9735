/*
 * Marks an attack as a spin. A query for BuffAttackParameter.IsSpin returns true; every other
 * query keeps its incoming value.
 */
using UnityEngine;

namespace SolvaVo.FreeBlades {
	public class BuffAttack_IsSpin : BuffRun {
		public const int ID = 89;
		internal override int BoolParameterType() {
			return BuffAttackParameter.IsSpin;
		}
		
		public override bool ModifyBoolParameter(BuffElement buff, int parameterType, bool startValue) {
			if(parameterType == BuffAttackParameter.IsSpin) {
				return true;
			}
			return startValue;
		}
	}
}
