/*
 * At attack start, gives the target a Buff_EnergyDamageResistance and reports the energy
 * resistance parameter as its id.
 */
namespace SolvaVo.FreeBlades {
	public class BuffAttack_EnergyDamageResistance : BuffAttack_DamageResistance {
		public const int ID = 137;

		public override int BuffDamageResistanceId() {
			return Buff_EnergyDamageResistance.ID;
		}

		public override int FloatDamageResistanceId() {
			return BuffComponent.PARAMETER_FLOAT_ENERGY_DAMAGE_RESISTANCE;
		}
	}
}
