/*
 * Damage-over-time hit for energy, merging each hit into one Buff_EnergyDamageDoT on the target
 * through ApplyDoTBuff.
 */
namespace SolvaVo.FreeBlades {
	public class BuffAttackHit_EnergyDamageDoT : BuffAttackHit_DamageDoT {
		public const int ID = 100;

		public override int FloatDamageBonusId() {
			return BuffComponent.PARAMETER_FLOAT_ENERGY_DAMAGE_BONUS;
		}

		public override int BoolDamageId() {
			return BuffComponent.PARAMETER_BOOL_ENERGY_DAMAGE;
		}

		public override int BuffDamageId() {
			return Buff_EnergyDamageDoT.ID;
		}
	}
}
