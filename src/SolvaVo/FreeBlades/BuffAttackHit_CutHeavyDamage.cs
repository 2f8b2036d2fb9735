/*
 * Flat hit damage for heavy cut: heavy cut bonus and flag, with Buff_CutHeavyDamage as the timed
 * buff put on the target.
 */
namespace SolvaVo.FreeBlades {
	public class BuffAttackHit_CutHeavyDamage : BuffAttackHit_Damage {
		public const int ID = 122;

		public override int FloatDamageBonusId() {
			return BuffComponent.PARAMETER_FLOAT_CUT_HEAVY_DAMAGE_BONUS;
		}

		public override int BoolDamageId() {
			return BuffComponent.PARAMETER_BOOL_CUT_HEAVY_DAMAGE;
		}

		public override int BuffDamageId() {
			return Buff_CutHeavyDamage.ID;
		}
	}
}
