/*
 * Tags attack hits through the single int slot, which TagManager turns into a buff parameter type.
 * That type is put in the bool cache and reads true when queried. The buff is also listed under
 * every bool damage type. When ApplyBuffs reaches it at depth 0 with a damage type, it runs the
 * target's buffs for the tag's parameter type once more.
 */
using UnityEngine;

namespace SolvaVo.FreeBlades {
	public class BuffAttackHit_Tag : BuffRun {
		public const int ID = 161;
		
		public const int tagIntParameter = 0;
		
		public override int intArrayLength {
			get {
				return 1;
			}
		}

		internal override int ApplyParameterType() {
			return -1;
		}
		public override void SetApplyCache(BuffElementArray buffArray, BuffElement buff, int element) {
			// Listing the buff under each entry of PARAMETER_BOOL_DAMAGE lets ApplyBuffs see every
			// damage application, not just one.
			for(int i=BuffComponent.PARAMETER_BOOL_DAMAGE.Length-1 ; i>=0 ; i-- ) {
				buffArray.AddApplyParameterCache(BuffComponent.PARAMETER_BOOL_DAMAGE[i], element);
			}
		}
		public override void ApplyBuffs(BuffElement buff, int parameterType, BuffComponent target, IBuffTarget owner, int depth) {
			// The depth check lets the nested call at depth 1 pass through this buff without
			// forwarding again. This stops endless recursion.
			if(depth == 0 && BuffComponent.IsAnyDamageType(parameterType) && target != null && target.buffArray != null) {
				target.buffArray.ApplyBuffs(TagManager.GetBuffParameterTypeFromTagId(buff.i[tagIntParameter]), target, owner, depth+1);
			}
		}

		internal override int BoolParameterType() {
			return -1;
		}
		/// <summary>
		/// The tag is turned into its parameter type here and again in ModifyBoolParameter, so both
		/// sides use the same type.
		/// </summary>
		public override void SetBoolCache(BuffElementArray buffArray, BuffElement buff, int element) {
			buffArray.AddBoolParameterCache(TagManager.GetBuffParameterTypeFromTagId(buff.i[tagIntParameter]), element);
		}
		public override bool ModifyBoolParameter(BuffElement buff, int parameterType, bool startValue) {
			if(parameterType == TagManager.GetBuffParameterTypeFromTagId(buff.i[tagIntParameter])) { //Check if attacks have this tag
				return true;
			}
			return startValue;
		}
	}
}
