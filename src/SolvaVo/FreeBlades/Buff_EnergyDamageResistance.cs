/*
 * Timed multiplier on the target's energy damage resistance parameter.
 */
namespace SolvaVo.FreeBlades {
	public class Buff_EnergyDamageResistance : Buff_DamageResistance {
		public const int ID = 23;

		public override int FloatDamageResistanceId() {
			return BuffComponent.PARAMETER_FLOAT_ENERGY_DAMAGE_RESISTANCE;
		}
	}
}
