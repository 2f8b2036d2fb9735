/*
 * Damage bonus multiplier applied to the cut damage bonus parameter.
 */
namespace SolvaVo.FreeBlades {
	public class Buff_CutDamageBonus : Buff_DamageBonus {
		public const int ID = 1;

		public override int FloatDamageBonusId() {
			return BuffComponent.PARAMETER_FLOAT_CUT_DAMAGE_BONUS;
		}
	}
}
