/*
 * Cut damage-over-time buff adding its rate to the cut time-damage parameter, shown with the HP FX
 * type.
 */
namespace SolvaVo.FreeBlades {
	public class Buff_CutDamageDoT : Buff_DamageDoT {
		public const int ID = 103;

		public override int FloatDamageDoTId() {
			return BuffComponent.PARAMETER_FLOAT_CUT_TIME_DAMAGE;
		}

		public override FXManager.BuffTypes BuffType() {
			return FXManager.BuffTypes.HP;
		}
	}
}
