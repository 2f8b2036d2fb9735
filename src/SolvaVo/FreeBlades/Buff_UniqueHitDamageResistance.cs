/*
 * Timed resistance modifier on a hit target that applies only when the querying owner's game
 * object is the attacker stored in its game object slot.
 */
namespace SolvaVo.FreeBlades {
	using UnityEngine;

	public abstract class Buff_UniqueHitDamageResistance : BuffRun {
		public const int timerFloatParameter = 0;
		public const int damageBonusFloatParameter = 1;
		public override int floatArrayLength { 
			get { 
				return 2; 
			}
		}

		public const int targetGameObjectParameter = 0;
		public override int gameObjectArrayLength { 
			get { 
				return 1; 
			}
		}

		public abstract int FloatDamageResistanceId();

		internal override int FloatParameterType() {
			return FloatDamageResistanceId();
		}

		public override float ModifyFloatParameter(BuffElement buff, int parameterType, float startValue, IBuffTarget target, IBuffTarget owner) {
			// owner must be non-null; a different attacker leaves the value unchanged.
			if (parameterType == FloatDamageResistanceId() && owner.buffComponent.gameObject == buff.g[targetGameObjectParameter]) {
				// For example, a resistance of 0.5 with a factor of 1.2 gives 0.6.
				return startValue * buff.f[damageBonusFloatParameter];
			}
			return startValue;
		}

		public override bool DoUpdate(float timer, float time, BuffElement buff, IBuffTarget target) {
			return DoUpdateTimer(timer, buff, timerFloatParameter);
		}

		public override void DoEnd(BuffElement buff, IBuffTarget target, bool IsFinish = true) {
			base.DoEnd(buff, target, true);
			// Drops the stored attacker after the base end.
			buff.g[targetGameObjectParameter] = null;
		}
	}
}
