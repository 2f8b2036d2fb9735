/*
 * On a hit of its damage type, adds a resistance modifier to the target that stores the attacker's
 * game object, so the modifier applies only against that attacker. Subclasses choose the
 * triggering bool parameter and the buff added.
 */
namespace SolvaVo.FreeBlades {
	public abstract class BuffAttackHit_UniqueHitDamage : BuffRun {

		//float
		public const int timerFloatParameter = 0;
		public const int damageBonusFloatParameter = 1;
		public override int floatArrayLength { 
			get { 
				return 2; 
			}
		}

		public abstract int BoolDamageId();

		public abstract int BuffDamageId();

		internal override int ApplyParameterType() {
			return BoolDamageId();
		}

		public override void ApplyBuffs(BuffElement buff, int parameterType, BuffComponent target, IBuffTarget owner, int depth) {
			if (parameterType == BoolDamageId()) {
				BuffElement addedBuff = target.AddBuffCached(BuffDamageId());
				if (addedBuff != null) {
					addedBuff.f[Buff_UniqueHitDamageResistance.timerFloatParameter] = buff.f[timerFloatParameter];
					addedBuff.f[Buff_UniqueHitDamageResistance.damageBonusFloatParameter] = buff.f[damageBonusFloatParameter];
					// Slot 0 is Buff_UniqueHitDamageResistance.targetGameObjectParameter; owner
					// and its buffComponent must be non-null here.
					addedBuff.g[0] = owner.buffComponent.gameObject;
					addedBuff.DoStart(target.buffTarget);
					FreeBladesNetworkPlayer.NetworkAddBuffCached(SynchronizationType.FromLocalPlayer, target, addedBuff, target.buffTarget);
				}
			}
		}
	}
}
