/*
 * Carries rotation settings on an attack, in two floats and two ints. When ApplyBuffs sees
 * parameter type 61, it adds a buff with id 81 to the target. It fills that buff through
 * Buff_ForceRotate.SetParameters, zeroes its timer and starts it on the target's buffTarget.
 */
using UnityEngine;

namespace SolvaVo.FreeBlades {
	public class BuffAttack_ForceRotate : BuffRun {
		public const int ID = 82;
		
		public const int startTimeFloatParameter = 0;
		public const int rotationTimeFloatParameter = 1;

		public const int facingLeftTypeIntParameter = 0;
		public const int facingRightTypeIntParameter = 1;
		
		public override int floatArrayLength {
			get {
				return 2;
			}
		}
		public override int intArrayLength {
			get {
				return 2;
			}
		}

		internal override int ApplyParameterType() {
			return 61;
		}
		public override void ApplyBuffs(BuffElement buff, int parameterType, BuffComponent target, IBuffTarget owner, int depth) {
			if(parameterType == ApplyParameterType()) {
				BuffElement rotateBuff = target.AddBuffCached(81);
				// AddBuffCached can give null, and then nothing is set up or started.
				if(rotateBuff != null) {
					Buff_ForceRotate.SetParameters(rotateBuff, buff);
					rotateBuff.SetTimer(0f);
					rotateBuff.DoStart(target.buffTarget);
				}
			}
		}
	}
}
