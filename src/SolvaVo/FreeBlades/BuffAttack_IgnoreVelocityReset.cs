/*
 * Sets the IgnoreVelocityReset attack flag. Queries for BuffAttackParameter.IgnoreVelocityReset
 * return true; any other parameter passes through unchanged.
 */
using UnityEngine;

namespace SolvaVo.FreeBlades {
	public class BuffAttack_IgnoreVelocityReset : BuffRun {
		public const int ID = 5;
		internal override int BoolParameterType() {
			return BuffAttackParameter.IgnoreVelocityReset;
		}
		
		public override bool ModifyBoolParameter(BuffElement buff, int parameterType, bool startValue) {
			if(parameterType == BuffAttackParameter.IgnoreVelocityReset) {
				return true;
			}
			return startValue;
		}
	}
}
