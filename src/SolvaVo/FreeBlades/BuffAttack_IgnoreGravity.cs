/*
 * Sets the IgnoreGravity attack flag. A query for BuffAttackParameter.IgnoreGravity returns true;
 * other queries keep their incoming value.
 */
using UnityEngine;

namespace SolvaVo.FreeBlades {
	public class BuffAttack_IgnoreGravity : BuffRun {
		public const int ID = 7;
		internal override int BoolParameterType() {
			return BuffAttackParameter.IgnoreGravity;
		}
		
		public override bool ModifyBoolParameter(BuffElement buff, int parameterType, bool startValue) {
			if(parameterType == BuffAttackParameter.IgnoreGravity) {
				return true;
			}
			return startValue;
		}
	}
}
