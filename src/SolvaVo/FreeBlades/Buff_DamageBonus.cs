/*
 * Timed multiplier on one damage bonus parameter, chosen by subclasses.
 */
namespace SolvaVo.FreeBlades {
	public abstract class Buff_DamageBonus : BuffRun {
		public const int parameterFloatParameter = 0;
		public const int timerFloatParameter = 1;
		public override int floatArrayLength { 
			get { 
				return 2; 
			}
		}

		public abstract int FloatDamageBonusId();

		internal override int FloatParameterType() {
			return FloatDamageBonusId();
		}

		public override float ModifyFloatParameter(BuffElement buff, int parameterType, float startValue, IBuffTarget target, IBuffTarget owner) {
			// Zero is returned untouched; otherwise the bonus is multiplied, so 0.4 with a factor
			// of 1.5 becomes 0.6.
			if (startValue != 0 && parameterType == FloatDamageBonusId()) {
				return startValue * buff.f[parameterFloatParameter];
			}
			return startValue;
		}

		/// <summary>
		/// Counts down on timerFloatParameter through DoUpdateTimer.
		/// </summary>
		public override bool DoUpdate(float timer, float time, BuffElement buff, IBuffTarget target) {
			return DoUpdateTimer(timer, buff, timerFloatParameter);
		}
	}
}
