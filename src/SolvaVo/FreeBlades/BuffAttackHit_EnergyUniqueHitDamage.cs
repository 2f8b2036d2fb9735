/*
 * On an energy hit, gives the target a Buff_EnergyUniqueHitDamageResistance that applies only
 * against this attacker.
 */
namespace SolvaVo.FreeBlades {
	public class BuffAttackHit_EnergyUniqueHitDamage : BuffAttackHit_UniqueHitDamage {
		public const int ID = 55;

		public override int BoolDamageId() {
			return BuffComponent.PARAMETER_BOOL_ENERGY_DAMAGE;
		}

		public override int BuffDamageId() {
			return Buff_EnergyUniqueHitDamageResistance.ID;
		}
	}
}
