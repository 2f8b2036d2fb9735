/*
 * Base for attack-hit buffs that add a flat damage bonus and put a timed damage buff on the
 * target. Subclasses give three ids: the float bonus parameter, the bool parameter that triggers
 * ApplyBuffs, and the buff type added to the target.
 */
namespace SolvaVo.FreeBlades {
	public abstract class BuffAttackHit_Damage : BuffRun {

		//float
		public const int damageFloatParameter = 0;
		public const int timerFloatParameter = 1;
		public override int floatArrayLength { 
			get { 
				return 2; 
			}
		}

		public abstract int FloatDamageBonusId();

		public abstract int BoolDamageId();

		public abstract int BuffDamageId();

		internal override int FloatParameterType() {
			return FloatDamageBonusId();
		}

		public override float ModifyFloatParameter(BuffElement buff, int parameterType, float startValue, IBuffTarget target, IBuffTarget owner) {
			if (parameterType == FloatDamageBonusId()) {
				// The bonus is additive: a start of 1.0 with a stored damage of 0.5 gives 1.5.
				return startValue + buff.f[damageFloatParameter];
			}
			return startValue;
		}

		internal override int ApplyParameterType() {
			return BoolDamageId();
		}

		public override void ApplyBuffs(BuffElement buff, int parameterType, BuffComponent target, IBuffTarget owner, int depth) {
			// The nested pass started below at depth + 1 fails this test, so it never adds a
			// second damage buff through this method.
			if (depth == 0 && parameterType == BoolDamageId()) {
				BuffElement addedBuff = target.AddBuffCached(BuffDamageId());
				if (addedBuff != null) {
					addedBuff.f[Buff_Damage.damageFloatParameter] = buff.f[damageFloatParameter];
					addedBuff.f[Buff_Damage.timerFloatParameter] = buff.f[timerFloatParameter];
					addedBuff.DoStart(target.buffTarget);
					FreeBladesNetworkPlayer.NetworkAddBuffCached(SynchronizationType.FromLocalPlayer, target, addedBuff, target.buffTarget);
				}
				if (target.buffArray != null) {
					target.buffArray.ApplyBuffs(parameterType, target, owner, depth + 1);
				}
			}
		}
	}
}
