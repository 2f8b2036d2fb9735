/*
 * Timed cut damage buff on a hit target, shown with no FX buff type.
 */
namespace SolvaVo.FreeBlades {
	public class Buff_CutDamage : Buff_Damage {
		public const int ID = 156;

		public override FXManager.BuffTypes BuffType() {
			return FXManager.BuffTypes.None;
		}
	}
}
