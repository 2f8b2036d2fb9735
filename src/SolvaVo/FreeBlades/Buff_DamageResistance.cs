/*
 * Timed multiplier on one damage resistance parameter, chosen by subclasses. SetParameters copies
 * the factor and duration from a giver such as BuffAttack_DamageResistance.
 */
namespace SolvaVo.FreeBlades {
	public abstract class Buff_DamageResistance : BuffRun {

		public const int parameterFloatParameter = 0;
		public const int timerFloatParameter = 1;
		public override int floatArrayLength { 
			get { 
				return 2; 
			}
		}

		public abstract int FloatDamageResistanceId();

		/// <summary>
		/// Both slots are copied; the running timer itself is not touched here.
		/// </summary>
		public static void SetParameters(BuffElement receiver, BuffElement giver) {
			receiver.f[parameterFloatParameter] = giver.f[parameterFloatParameter];
			receiver.f[timerFloatParameter] = giver.f[timerFloatParameter];
		}

		internal override int FloatParameterType() {
			return FloatDamageResistanceId();
		}

		public override float ModifyFloatParameter(BuffElement buff, int parameterType, float startValue, IBuffTarget target, IBuffTarget owner) {
			if (parameterType == FloatDamageResistanceId()) {
				// For example, a resistance of 1.0 with a factor of 0.7 gives 0.7.
				return startValue * buff.f[parameterFloatParameter];
			}
			return startValue;
		}

		public override bool DoUpdate(float timer, float time, BuffElement buff, IBuffTarget target) {
			return DoUpdateTimer(timer, buff, timerFloatParameter);
		}
	}
}
