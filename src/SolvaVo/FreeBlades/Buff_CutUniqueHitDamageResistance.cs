/*
 * Per-attacker multiplier on cut damage resistance, added by BuffAttackHit_CutUniqueHitDamage.
 */
namespace SolvaVo.FreeBlades {
	public class Buff_CutUniqueHitDamageResistance : Buff_UniqueHitDamageResistance {
		public const int ID = 80;

		public override int FloatDamageResistanceId() {
			return BuffComponent.PARAMETER_FLOAT_CUT_DAMAGE_RESISTANCE;
		}
	}
}
