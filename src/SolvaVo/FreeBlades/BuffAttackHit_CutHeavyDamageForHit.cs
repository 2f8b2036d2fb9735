/*
 * Hit-sequence damage for heavy cut, sharing bonus, flag and Buff_CutHeavyDamage with
 * BuffAttackHit_CutHeavyDamage but gated by CanHit.
 */
namespace SolvaVo.FreeBlades {
	public class BuffAttackHit_CutHeavyDamageForHit : BuffAttackHit_DamageForHit {
		public const int ID = 158;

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
