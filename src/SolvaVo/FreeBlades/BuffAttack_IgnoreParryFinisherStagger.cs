/*
 * Sets the IgnoreParryFinisherStagger attack flag. Queries for
 * BuffAttackParameter.IgnoreParryFinisherStagger return true; other parameters keep the startValue
 * they came in with.
 */
using UnityEngine;

namespace SolvaVo.FreeBlades {
	public class BuffAttack_IgnoreParryFinisherStagger : BuffRun {
		public const int ID = 117;
		internal override int BoolParameterType() {
			return BuffAttackParameter.IgnoreParryFinisherStagger;
		}
		
		public override bool ModifyBoolParameter(BuffElement buff, int parameterType, bool startValue) {
			if(parameterType == BuffAttackParameter.IgnoreParryFinisherStagger) {
				return true;
			}
			return startValue;
		}
	}
}
