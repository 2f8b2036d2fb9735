/*
 * Gives the target a timed damage-resistance buff when an attack starts, rather than on a hit. The
 * multiplier and duration are copied from this buff through Buff_DamageResistance.SetParameters;
 * subclasses choose the buff id.
 */
namespace SolvaVo.FreeBlades {
	public abstract class BuffAttack_DamageResistance : BuffRun {

		//float
		public const int parameterFloatParameter = 0;
		public const int timerFloatParameter = 1;
		public override int floatArrayLength { 
			get { 
				return 2; 
			}
		}

		public abstract int BuffDamageResistanceId();

		public abstract int FloatDamageResistanceId();

		internal override int ApplyParameterType() {
			return BuffType.SERVICE_ATTACK_START;
		}

		public override void ApplyBuffs(BuffElement buff, int parameterType, BuffComponent target, IBuffTarget owner, int depth) {
			// Runs with the attack-start buffs, so the resistance lasts from the start of the attack.
			if (parameterType == BuffType.SERVICE_ATTACK_START) {
				BuffElement addedBuff = target.AddBuffCached(BuffDamageResistanceId());
				if (addedBuff != null) {
					Buff_DamageResistance.SetParameters(addedBuff, buff);
					// Restarts the duration from zero before DoStart.
					addedBuff.SetTimer(0);
					addedBuff.DoStart(target.buffTarget);
				}
			}
		}
	}
}
