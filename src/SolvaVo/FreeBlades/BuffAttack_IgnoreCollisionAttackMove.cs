/*
 * Sets the IgnoreCollisionAttackMove attack flag. Queries for
 * BuffAttackParameter.IgnoreCollisionAttackMove return true; any other parameter passes through
 * unchanged.
 */
using UnityEngine;

namespace SolvaVo.FreeBlades {
	public class BuffAttack_IgnoreCollisionAttackMove : BuffRun {
		public const int ID = 91;
		internal override int BoolParameterType() {
			return BuffAttackParameter.IgnoreCollisionAttackMove;
		}
		
		public override bool ModifyBoolParameter(BuffElement buff, int parameterType, bool startValue) {
			if(parameterType == BuffAttackParameter.IgnoreCollisionAttackMove) {
				return true;
			}
			return startValue;
		}
	}
}
