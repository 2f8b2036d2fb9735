/*
 * Per-attacker multiplier on energy damage resistance, added by
 * BuffAttackHit_EnergyUniqueHitDamage.
 */
namespace SolvaVo.FreeBlades {
	public class Buff_EnergyUniqueHitDamageResistance : Buff_UniqueHitDamageResistance {
		public const int ID = 56;

		public override int FloatDamageResistanceId() {
			return BuffComponent.PARAMETER_FLOAT_ENERGY_DAMAGE_RESISTANCE;
		}
	}
}
