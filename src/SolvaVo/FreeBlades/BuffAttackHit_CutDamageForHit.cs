/*
 * Hit-sequence damage for cut damage, triggered by the cut damage flag and applied as a
 * Buff_CutDamage on the target.
 */
namespace SolvaVo.FreeBlades {
	public class BuffAttackHit_CutDamageForHit : BuffAttackHit_DamageForHit {

		public const int ID = 157;

		public override int FloatDamageBonusId() {
			return BuffComponent.PARAMETER_FLOAT_CUT_DAMAGE_BONUS;
		}

		public override int BoolDamageId() {
			return BuffComponent.PARAMETER_BOOL_CUT_DAMAGE;
		}

		public override int BuffDamageId() {
			return Buff_CutDamage.ID;
		}
	}
}
