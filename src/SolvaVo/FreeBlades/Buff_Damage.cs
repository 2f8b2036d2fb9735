/*
 * Base for timed damage buffs put on a hit target: damage and duration floats, one int slot
 * reported as the finisher FX id, and a countdown on the timer slot.
 */
namespace SolvaVo.FreeBlades {
	public abstract class Buff_Damage : BuffRunWithFx {
		public const int damageFloatParameter = 0;
		public const int timerFloatParameter = 1;
		public override int floatArrayLength {
			get {
				return 2;
			}
		}

		public const int FinisherFxIdIntParameter = 0;
		public override int intArrayLength {
			get {
				return 1;
			}
		}

		public override bool DoUpdate(float timer, float time, BuffElement buff, IBuffTarget target) {
			return DoUpdateTimer(timer, buff, timerFloatParameter);
		}

		public override int FxIdIntParameter() {
			return FinisherFxIdIntParameter;
		}
	}
}
