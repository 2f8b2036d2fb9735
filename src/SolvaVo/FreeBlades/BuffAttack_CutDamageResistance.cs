/*
 * At attack start, gives the target a Buff_CutDamageResistance and reports the cut resistance
 * parameter as its resistance id.
 */
namespace SolvaVo.FreeBlades {
	public class BuffAttack_CutDamageResistance : BuffAttack_DamageResistance {
		public const int ID = 135;

		public override int BuffDamageResistanceId() {
			return Buff_CutDamageResistance.ID;
		}

		public override int FloatDamageResistanceId() {
			return BuffComponent.PARAMETER_FLOAT_CUT_DAMAGE_RESISTANCE;
		}
	}
}
