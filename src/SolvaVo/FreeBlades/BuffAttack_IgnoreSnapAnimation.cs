/*
 * Sets the IgnoreSnapAnimation attack flag. Queries for BuffAttackParameter.IgnoreSnapAnimation
 * return true; any other parameter passes through unchanged.
 */
using UnityEngine;

namespace SolvaVo.FreeBlades {
	public class BuffAttack_IgnoreSnapAnimation : BuffRun {
		public const int ID = 134;
		internal override int BoolParameterType() {
			return BuffAttackParameter.IgnoreSnapAnimation;
		}
		
		public override bool ModifyBoolParameter(BuffElement buff, int parameterType, bool startValue) {
			if(parameterType == BuffAttackParameter.IgnoreSnapAnimation) {
				return true;
			}
			return startValue;
		}
	}
}
