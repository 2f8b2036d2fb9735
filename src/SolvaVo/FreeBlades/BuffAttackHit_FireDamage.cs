/*
 * Flat hit damage for fire: fire bonus and flag, adding a timed Buff_FireDamage to the target on
 * each hit.
 */
namespace SolvaVo.FreeBlades {
	public class BuffAttackHit_FireDamage : BuffAttackHit_Damage {
		public const int ID = 37;

		public override int FloatDamageBonusId() {
			return BuffComponent.PARAMETER_FLOAT_FIRE_DAMAGE_BONUS;
		}

		public override int BoolDamageId() {
			return BuffComponent.PARAMETER_BOOL_FIRE_DAMAGE;
		}

		public override int BuffDamageId() {
			return Buff_FireDamage.ID;
		}
	}
}
