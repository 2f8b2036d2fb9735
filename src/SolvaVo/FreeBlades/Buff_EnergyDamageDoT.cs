/*
 * Energy damage-over-time buff feeding the energy time-damage parameter, with the Electric FX
 * type.
 */
namespace SolvaVo.FreeBlades {
	public class Buff_EnergyDamageDoT : Buff_DamageDoT {
		public const int ID = 101;

		public override int FloatDamageDoTId() {
			return BuffComponent.PARAMETER_FLOAT_ENERGY_TIME_DAMAGE;
		}

		public override FXManager.BuffTypes BuffType() {
			return FXManager.BuffTypes.Electric;
		}
	}
}
