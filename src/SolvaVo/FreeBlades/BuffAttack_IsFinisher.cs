/*
 * Marks an attack as a finisher. A query for BuffAttackParameter.IsFinisher returns true; every
 * other query keeps its incoming value.
 */
using UnityEngine;

namespace SolvaVo.FreeBlades {
	public class BuffAttack_IsFinisher : BuffRun {
		public const int ID = 54;
		internal override int BoolParameterType() {
			return BuffAttackParameter.IsFinisher;
		}
		
		public override bool ModifyBoolParameter(BuffElement buff, int parameterType, bool startValue) {
			if(parameterType == BuffAttackParameter.IsFinisher) {
				return true;
			}
			return startValue;
		}
	}
}
