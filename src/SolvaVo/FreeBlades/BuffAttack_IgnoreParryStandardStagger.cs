/*
 * Sets the IgnoreParryStandardStagger attack flag. Queries for
 * BuffAttackParameter.IgnoreParryStandardStagger return true; other parameters keep the startValue
 * they came in with.
 */
using UnityEngine;

namespace SolvaVo.FreeBlades {
	public class BuffAttack_IgnoreParryStandardStagger : BuffRun {
		public const int ID = 116;
		internal override int BoolParameterType() {
			return BuffAttackParameter.IgnoreParryStandardStagger;
		}
		
		public override bool ModifyBoolParameter(BuffElement buff, int parameterType, bool startValue) {
			if(parameterType == BuffAttackParameter.IgnoreParryStandardStagger) {
				return true;
			}
			return startValue;
		}
	}
}
