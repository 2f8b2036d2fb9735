/*
 * Damage-over-time hit for heavy cut, triggered by the heavy cut flag and applied as one refreshed
 * Buff_CutHeavyDamageDoT on the target.
 */
namespace SolvaVo.FreeBlades {
	public class BuffAttackHit_CutHeavyDamageDoT : BuffAttackHit_DamageDoT {
		public const int ID = 123;

		public override int FloatDamageBonusId() {
			return BuffComponent.PARAMETER_FLOAT_CUT_HEAVY_DAMAGE_BONUS;
		}

		public override int BoolDamageId() {
			return BuffComponent.PARAMETER_BOOL_CUT_HEAVY_DAMAGE;
		}

		public override int BuffDamageId() {
			return Buff_CutHeavyDamageDoT.ID;
		}
	}
}
