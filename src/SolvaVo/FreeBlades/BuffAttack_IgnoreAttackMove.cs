/*
 * Sets the IgnoreAttackMove attack flag. A query for BuffAttackParameter.IgnoreAttackMove returns
 * true; other queries keep their incoming value.
 */
using UnityEngine;

namespace SolvaVo.FreeBlades {
	public class BuffAttack_IgnoreAttackMove : BuffRun {
		public const int ID = 4;
		internal override int BoolParameterType() {
			return BuffAttackParameter.IgnoreAttackMove;
		}
		
		public override bool ModifyBoolParameter(BuffElement buff, int parameterType, bool startValue) {
			if(parameterType == BuffAttackParameter.IgnoreAttackMove) {
				return true;
			}
			return startValue;
		}
	}
}
