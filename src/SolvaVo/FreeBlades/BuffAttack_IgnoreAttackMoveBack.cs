/*
 * Sets the IgnoreAttackMoveBack attack flag. Queries for BuffAttackParameter.IgnoreAttackMoveBack
 * return true; any other parameter passes through unchanged.
 */
using UnityEngine;

namespace SolvaVo.FreeBlades {
	public class BuffAttack_IgnoreAttackMoveBack : BuffRun {
		public const int ID = 26;
		internal override int BoolParameterType() {
			return BuffAttackParameter.IgnoreAttackMoveBack;
		}
		
		public override bool ModifyBoolParameter(BuffElement buff, int parameterType, bool startValue) {
			if(parameterType == BuffAttackParameter.IgnoreAttackMoveBack) {
				return true;
			}
			return startValue;
		}
	}
}
