/*
 * Sets the IgnoreAttackMoveUp attack flag. Queries for BuffAttackParameter.IgnoreAttackMoveUp
 * return true; any other parameter passes through unchanged.
 */
using UnityEngine;

namespace SolvaVo.FreeBlades {
	public class BuffAttack_IgnoreAttackMoveUp : BuffRun {
		public const int ID = 21;
		internal override int BoolParameterType() {
			return BuffAttackParameter.IgnoreAttackMoveUp;
		}
		
		public override bool ModifyBoolParameter(BuffElement buff, int parameterType, bool startValue) {
			if(parameterType == BuffAttackParameter.IgnoreAttackMoveUp) {
				return true;
			}
			return startValue;
		}
	}
}
