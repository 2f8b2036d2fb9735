/*
 * Damage-over-time hit for fire, merging each hit into one Buff_FireDamageDoT on the target
 * through ApplyDoTBuff.
 */
namespace SolvaVo.FreeBlades {
	public class BuffAttackHit_FireDamageDoT : BuffAttackHit_DamageDoT {
		public const int ID = 104;

		public override int FloatDamageBonusId() {
			return BuffComponent.PARAMETER_FLOAT_FIRE_DAMAGE_BONUS;
		}

		public override int BoolDamageId() {
			return BuffComponent.PARAMETER_BOOL_FIRE_DAMAGE;
		}

		public override int BuffDamageId() {
			return Buff_FireDamageDoT.ID;
		}
	}
}
