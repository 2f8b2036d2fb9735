/*
 * Gives attack hits a parameter type, taken straight from int slot 0 with no tag lookup. That type
 * is put in the bool cache and reads true when queried. Top-level damage applications on a target
 * with a buff array are forwarded to that type's buffs.
 */
using UnityEngine;

namespace SolvaVo.FreeBlades {
	public class BuffAttackHit_Type : BuffRun {
		public const int ID = 94;
		
		public const int typeIntParameter = 0;
		
		public override int intArrayLength {
			get {
				return 1;
			}
		}

		internal override int ApplyParameterType() {
			return -1;
		}
		public override void SetApplyCache(BuffElementArray buffArray, BuffElement buff, int element) {
			// The buff is listed under every bool damage type, so each damage application reaches
			// ApplyBuffs.
			for(int i=BuffComponent.PARAMETER_BOOL_DAMAGE.Length-1 ; i>=0 ; i-- ) {
				buffArray.AddApplyParameterCache(BuffComponent.PARAMETER_BOOL_DAMAGE[i], element);
			}
		}
		public override void ApplyBuffs(BuffElement buff, int parameterType, BuffComponent target, IBuffTarget owner, int depth) {
			// Forwarding only at depth 0 and passing depth+1 means a second pass through this buff
			// does nothing.
			if(depth == 0 && BuffComponent.IsAnyDamageType(parameterType) && target != null && target.buffArray != null) {
				target.buffArray.ApplyBuffs(buff.i[typeIntParameter], target, owner, depth+1);
			}
		}

		internal override int BoolParameterType() {
			return -1;
		}
		public override void SetBoolCache(BuffElementArray buffArray, BuffElement buff, int element) {
			buffArray.AddBoolParameterCache(buff.i[typeIntParameter], element);
		}
		public override bool ModifyBoolParameter(BuffElement buff, int parameterType, bool startValue) {
			if(parameterType == buff.i[typeIntParameter]) { //Check if attacks have this type
				return true;
			}
			return startValue;
		}
	}
}
