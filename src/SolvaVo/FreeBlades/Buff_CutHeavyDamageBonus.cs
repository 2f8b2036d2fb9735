/*
 * Damage bonus multiplier applied to the heavy cut damage bonus parameter.
 */
namespace SolvaVo.FreeBlades {
	public class Buff_CutHeavyDamageBonus : Buff_DamageBonus {
		public const int ID = 120;

		public override int FloatDamageBonusId() {
			return BuffComponent.PARAMETER_FLOAT_CUT_HEAVY_DAMAGE_BONUS;
		}
	}
}
