/*
 * Sets the IgnoreAttackSpeedMultiplier attack flag. Queries for
 * BuffAttackParameter.IgnoreAttackSpeedMultiplier return true; other parameters keep the
 * startValue they came in with.
 */
using UnityEngine;

namespace SolvaVo.FreeBlades {
	public class BuffAttack_IgnoreAttackSpeedMultiplier : BuffRun {
		public const int ID = 173;
		internal override int BoolParameterType() {
			return BuffAttackParameter.IgnoreAttackSpeedMultiplier;
		}
		
		public override bool ModifyBoolParameter(BuffElement buff, int parameterType, bool startValue) {
			if(parameterType == BuffAttackParameter.IgnoreAttackSpeedMultiplier) {
				return true;
			}
			return startValue;
		}
	}
}
