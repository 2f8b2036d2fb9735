/*
 * Flat hit damage for energy: energy bonus and flag, adding a timed Buff_EnergyDamage to the
 * target on each hit.
 */
namespace SolvaVo.FreeBlades {
	public class BuffAttackHit_EnergyDamage : BuffAttackHit_Damage {
		public const int ID = 28;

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
