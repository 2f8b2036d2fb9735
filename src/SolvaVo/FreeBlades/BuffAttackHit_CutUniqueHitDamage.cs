/*
 * On a cut hit, gives the target a Buff_CutUniqueHitDamageResistance that applies only against
 * this attacker.
 */
namespace SolvaVo.FreeBlades {
	public class BuffAttackHit_CutUniqueHitDamage : BuffAttackHit_UniqueHitDamage {
		public const int ID = 79;

		public override int BoolDamageId() {
			return BuffComponent.PARAMETER_BOOL_CUT_DAMAGE;
		}

		public override int BuffDamageId() {
			return Buff_CutUniqueHitDamageResistance.ID;
		}
	}
}
