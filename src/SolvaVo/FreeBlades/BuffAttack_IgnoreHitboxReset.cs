/*
 * Sets the IgnoreHitboxReset attack flag. A query for BuffAttackParameter.IgnoreHitboxReset
 * returns true; others keep their incoming value.
 */
using UnityEngine;

namespace SolvaVo.FreeBlades {
	public class BuffAttack_IgnoreHitboxReset : BuffRun {
		public const int ID = 6;
		internal override int BoolParameterType() {
			return BuffAttackParameter.IgnoreHitboxReset;
		}
		
		public override bool ModifyBoolParameter(BuffElement buff, int parameterType, bool startValue) {
			if(parameterType == BuffAttackParameter.IgnoreHitboxReset) {
				return true;
			}
			return startValue;
		}
	}
}
