/*
 * Gives an attack a parameter type stored in int slot 0. The buff is put in the bool cache under
 * that type, and a query for it returns true. This version has no apply-cache or forwarding step.
 */
using UnityEngine;

namespace SolvaVo.FreeBlades {
	public class BuffAttack_Type : BuffRun {
		public const int ID = 90;
		
		public const int typeIntParameter = 0;

		public override int intArrayLength {
			get {
				return 1;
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
