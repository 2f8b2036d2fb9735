/*
 * Timed energy damage buff on a hit target, using the Electric FX type.
 */
namespace SolvaVo.FreeBlades {
	public class Buff_EnergyDamage : Buff_Damage {
		public const int ID = 29;

		public override FXManager.BuffTypes BuffType() {
			return FXManager.BuffTypes.Electric;
		}
	}
}
