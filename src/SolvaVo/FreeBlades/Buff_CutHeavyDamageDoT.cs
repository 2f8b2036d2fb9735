/*
 * Heavy cut damage-over-time buff feeding the heavy cut time-damage parameter, with the HP FX
 * type.
 */
namespace SolvaVo.FreeBlades {
	public class Buff_CutHeavyDamageDoT : Buff_DamageDoT {
		public const int ID = 124;

		public override int FloatDamageDoTId() {
			return BuffComponent.PARAMETER_FLOAT_CUT_HEAVY_TIME_DAMAGE;
		}

		public override FXManager.BuffTypes BuffType() {
			return FXManager.BuffTypes.HP;
		}
	}
}
