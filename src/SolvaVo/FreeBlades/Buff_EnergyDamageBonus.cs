/*
 * Damage bonus multiplier applied to the energy damage bonus parameter.
 */
namespace SolvaVo.FreeBlades {
	public class Buff_EnergyDamageBonus : Buff_DamageBonus {
		public const int ID = 22;

		public override int FloatDamageBonusId() {
			return BuffComponent.PARAMETER_FLOAT_ENERGY_DAMAGE_BONUS;
		}
	}
}
