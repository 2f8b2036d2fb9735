/*
 * Per-attacker multiplier on heavy cut damage resistance, added by
 * BuffAttackHit_CutHeavyUniqueHitDamage.
 */
namespace SolvaVo.FreeBlades {
	public class Buff_CutHeavyUniqueHitDamageResistance : Buff_UniqueHitDamageResistance {

		public const int ID = 126;

		public override int FloatDamageResistanceId() {
			return BuffComponent.PARAMETER_FLOAT_CUT_HEAVY_DAMAGE_RESISTANCE;
		}
	}
}
