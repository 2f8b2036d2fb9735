/*
 * Per-hit record that the attacker carries: a damage type, the hit target's game object and a
 * lifetime. SetIntCache registers it under its stored damage type. ModifyIntParameter adds 1 for
 * that type, so the owner's int parameter counts these entries.
 */
namespace SolvaVo.FreeBlades {
	using UnityEngine;

	public class Buff_HitInfo : BuffRun {
		public const int ID = 154;

		//float
		public const int timerFloatParameter = 0;
		public override int floatArrayLength { 
			get { 
				return 1; 
			}
		}

		//gameObject
		public const int targetGameObjectParameter = 0;
		public override int gameObjectArrayLength { 
			get { 
				return 1; 
			}
		}
		/// <summary>
		/// Index into the int array, although it sits before the int section.
		/// </summary>
		public const int damageTypeIntParameter = 0;

		//int
		public override int intArrayLength { 
			get { 
				return 1; 
			}
		}

		internal override int IntParameterType() {
			return -1;
		}

		public override void SetIntCache(BuffElementArray buffArray, BuffElement buff, int element) {
			// Reads the stored type, so it must be set before the cache is built; the callers
			// shown set it before DoStart.
			buffArray.AddIntParameterCache(buff.i[damageTypeIntParameter], element);
		}

		public override int ModifyIntParameter(BuffElement buff, int parameterType, int startValue, IBuffTarget owner) {
			if (parameterType == buff.i[damageTypeIntParameter]) {
				return startValue + 1;
			}
			return startValue;
		}

		public override bool DoUpdate(float timer, float time, BuffElement buff, IBuffTarget target) {
			return DoUpdateTimer(timer, buff, timerFloatParameter);
		}

		public override void DoEnd(BuffElement buff, IBuffTarget target, bool IsFinish = true) {
			base.DoEnd(buff, target, true);
			// Clears the target reference after the base end.
			buff.g[targetGameObjectParameter] = null;
		}
	}
}
