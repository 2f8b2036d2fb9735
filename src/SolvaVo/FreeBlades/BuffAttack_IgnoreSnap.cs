/*
 * Sets the IgnoreSnap attack flag. A query for BuffAttackParameter.IgnoreSnap returns true; every
 * other query keeps its incoming value.
 */
using UnityEngine;

namespace SolvaVo.FreeBlades {
	public class BuffAttack_IgnoreSnap : BuffRun {
		public const int ID = 3;
		internal override int BoolParameterType() {
			return BuffAttackParameter.IgnoreSnap;
		}
		
		public override bool ModifyBoolParameter(BuffElement buff, int parameterType, bool startValue) {
			if(parameterType == BuffAttackParameter.IgnoreSnap) {
				return true;
			}
			return startValue;
		}
	}
}
