/*
 * Damage-over-time buff: while its timer runs, it adds its stored per-time rate to one time-damage
 * parameter chosen by subclasses.
 */
namespace SolvaVo.FreeBlades {
	public abstract class Buff_DamageDoT : Buff_Damage {

		//float
		public const int dpsDamageFloatParameter = 2;
		public override int floatArrayLength { 
			get { 
				return 3; 
			}
		}

		public abstract int FloatDamageDoTId();

		internal override int FloatParameterType() {
			return FloatDamageDoTId();
		}

		public override float ModifyFloatParameter(BuffElement buff, int parameterType, float startValue, IBuffTarget target, IBuffTarget owner) {
			if (parameterType == FloatDamageDoTId()) {
				// The rate is additive: a start of 2 with a rate of 3 gives 5.
				return startValue + buff.f[dpsDamageFloatParameter];
			}
			return startValue;
		}

		public override bool DoUpdate(float timer, float time, BuffElement buff, IBuffTarget target) {
			return DoUpdateTimer(timer, buff, timerFloatParameter);
		}
	}
}
