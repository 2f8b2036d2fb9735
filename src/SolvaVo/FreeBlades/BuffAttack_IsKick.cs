/*
 * Marks an attack as a kick. A query for BuffAttackParameter.IsKick returns true; every other
 * query keeps its incoming value.
 */
using UnityEngine;

namespace SolvaVo.FreeBlades {
	public class BuffAttack_IsKick : BuffRun {
		public const int ID = 66;
		internal override int BoolParameterType() {
			return BuffAttackParameter.IsKick;
		}
		
		public override bool ModifyBoolParameter(BuffElement buff, int parameterType, bool startValue) {
			if(parameterType == BuffAttackParameter.IsKick) {
				return true;
			}
			return startValue;
		}
	}
}
