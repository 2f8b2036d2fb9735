/*
 * On a heavy cut hit, gives the target a Buff_CutHeavyUniqueHitDamageResistance that applies only
 * against this attacker.
 */
namespace SolvaVo.FreeBlades {
	public class BuffAttackHit_CutHeavyUniqueHitDamage : BuffAttackHit_UniqueHitDamage {
		public const int ID = 125;

		public override int BoolDamageId() {
			return BuffComponent.PARAMETER_BOOL_CUT_HEAVY_DAMAGE;
		}

		public override int BuffDamageId() {
			return Buff_CutHeavyUniqueHitDamageResistance.ID;
		}
	}
}
