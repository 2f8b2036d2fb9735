/*
 * When an attack applies any damage type, records a Buff_HitInfo on the attacker's own buff
 * component. The record holds this buff's timer, the damage type and the hit target's game object.
 * SetApplyCache registers the buff under every PARAMETER_BOOL_DAMAGE entry, so ApplyBuffs is
 * reached for each damage type.
 */
namespace SolvaVo.FreeBlades {
	public class BuffAttackHit_AddHitInfo : BuffRun {
		public const int ID = 153;

		//float
		public const int timerFloatParameter = 0;
		public override int floatArrayLength { 
			get { 
				return 1; 
			}
		}

		internal override int ApplyParameterType() {
			return -1;
		}

		public override void SetApplyCache(BuffElementArray buffArray, BuffElement buff, int element) {
			for (int i = BuffComponent.PARAMETER_BOOL_DAMAGE.Length - 1; i >= 0; i--) {
				buffArray.AddApplyParameterCache(BuffComponent.PARAMETER_BOOL_DAMAGE[i], element);
			}
		}

		public override void ApplyBuffs(BuffElement buff, int parameterType, BuffComponent target, IBuffTarget owner, int depth) {
			if (BuffComponent.IsAnyDamageType(parameterType) && owner != null && owner.buffComponent != null) {
				// AddBuffCached may return null, in which case no hit is recorded for this
				// application.
				BuffElement hitInfo = owner.buffComponent.AddBuffCached(Buff_HitInfo.ID);
				if (hitInfo != null) {
					hitInfo.f[Buff_HitInfo.timerFloatParameter] = buff.f[timerFloatParameter];
					hitInfo.i[Buff_HitInfo.damageTypeIntParameter] = parameterType;
					hitInfo.g[Buff_HitInfo.targetGameObjectParameter] = target.gameObject;
					// Started against the owner, whose buff list holds it.
					hitInfo.DoStart(owner.buffComponent.buffTarget);
				}
			}
		}
	}
}
