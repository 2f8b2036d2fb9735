/*
 * Damage-over-time hit for cut damage: cut bonus parameter, cut damage flag as trigger, and
 * Buff_CutDamageDoT as the buff added.
 */
namespace SolvaVo.FreeBlades {
	public class BuffAttackHit_CutDamageDoT : BuffAttackHit_DamageDoT {

		public const int ID = 102;

		public override int FloatDamageBonusId() {
			return BuffComponent.PARAMETER_FLOAT_CUT_DAMAGE_BONUS;
		}

		public override int BoolDamageId() {
			return BuffComponent.PARAMETER_BOOL_CUT_DAMAGE;
		}

		public override int BuffDamageId() {
			return Buff_CutDamageDoT.ID;
		}
	}
}
