/*
 * Timed multiplier on the target's cut damage resistance parameter.
 */
namespace SolvaVo.FreeBlades {
	public class Buff_CutDamageResistance : Buff_DamageResistance {
		public const int ID = 2;

		public override int FloatDamageResistanceId() {
			return BuffComponent.PARAMETER_FLOAT_CUT_DAMAGE_RESISTANCE;
		}
	}
}
