/*
 * Timed heavy cut damage buff on a hit target, with no FX buff type.
 */
namespace SolvaVo.FreeBlades {
	public class Buff_CutHeavyDamage : Buff_Damage {
		public const int ID = 119;

		public override FXManager.BuffTypes BuffType() {
			return FXManager.BuffTypes.None;
		}
	}
}
