/*
 * Hit-sequence damage for energy, adding the same Buff_EnergyDamage as the plain energy hit, but
 * only on hits CanHit accepts.
 */
namespace SolvaVo.FreeBlades {
	public class BuffAttackHit_EnergyDamageForHit : BuffAttackHit_DamageForHit {
		public const int ID = 155;

		public override int FloatDamageBonusId() {
			return BuffComponent.PARAMETER_FLOAT_ENERGY_DAMAGE_BONUS;
		}

		public override int BoolDamageId() {
			return BuffComponent.PARAMETER_BOOL_ENERGY_DAMAGE;
		}

		public override int BuffDamageId() {
			return Buff_EnergyDamage.ID;
		}
	}
}
