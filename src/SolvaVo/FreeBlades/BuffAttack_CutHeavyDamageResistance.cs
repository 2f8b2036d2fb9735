/*
 * At attack start, gives the target a Buff_CutHeavyDamageResistance and reports the heavy cut
 * resistance parameter as its id.
 */
namespace SolvaVo.FreeBlades {
	public class BuffAttack_CutHeavyDamageResistance : BuffAttack_DamageResistance {
		public const int ID = 136;

		public override int BuffDamageResistanceId() {
			return Buff_CutHeavyDamageResistance.ID;
		}

		public override int FloatDamageResistanceId() {
			return BuffComponent.PARAMETER_FLOAT_CUT_HEAVY_DAMAGE_RESISTANCE;
		}
	}
}
