/*
 * Timed multiplier on the target's heavy cut damage resistance parameter.
 */
namespace SolvaVo.FreeBlades {
	public class Buff_CutHeavyDamageResistance : Buff_DamageResistance {
		public const int ID = 121;

		public override int FloatDamageResistanceId() {
			return BuffComponent.PARAMETER_FLOAT_CUT_HEAVY_DAMAGE_RESISTANCE;
		}
	}
}
