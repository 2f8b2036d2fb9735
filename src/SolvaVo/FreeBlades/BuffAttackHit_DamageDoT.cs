/*
 * Damage-over-time hit: each hit adds or refreshes one unique DoT buff on the target instead of
 * stacking new ones. ApplyDoTBuff turns the total DoT damage into a rate with GetDpsDamage and
 * merges it with any DoT already running.
 */
namespace SolvaVo.FreeBlades {
	public abstract class BuffAttackHit_DamageDoT : BuffAttackHit_Damage {

		//float
		public const int dotDamageFloatParameter = 2;
		public override int floatArrayLength { 
			get { 
				return 3; 
			}
		}

		internal override int ApplyParameterType() {
			return BoolDamageId();
		}

		public override void ApplyBuffs(BuffElement buff, int parameterType, BuffComponent target, IBuffTarget owner, int depth) {
			if (parameterType == BoolDamageId()) {
				ApplyDoTBuff(buff, parameterType, target, owner, BuffDamageId(), buff.f[damageFloatParameter], buff.f[timerFloatParameter], buff.f[dotDamageFloatParameter]);
			}
		}

		public static void ApplyDoTBuff(BuffElement buff, int parameterType, BuffComponent target, IBuffTarget owner, int buffDamageId, float damage, float dotTime, float dotDamage) {
			bool isNew = false;
			BuffElement dotBuff = target.AddUniqueBuffCached(buffDamageId, out isNew);
			if (dotBuff != null) {
				float doTTime = dotTime;
				float doTDamage = GetDpsDamage(dotTime, dotDamage);
				if (!isNew) {
					float lastDamage = dotBuff.f[Buff_DamageDoT.dpsDamageFloatParameter];
					// A refresh never lowers the rate: the higher of the old and new values is
					// kept.
					if (doTDamage < lastDamage) {
						doTDamage = lastDamage;
					}
					float dotBuffNewTimer = dotBuff.GetTimer();
					float dotBuffTotalTime = dotBuff.f[Buff_Damage.timerFloatParameter];
					if (doTTime > 0) {
						// Example: an old total of 6 with timer 2 leaves a gap of 4. A new
						// duration of 3 is under that gap, so total 6 is kept and the timer runs
						// on. A new duration of 5 resets the timer and sets the total to 5. An old
						// total of 0 or less is kept.
						if (dotBuffTotalTime <= 0 || dotBuffTotalTime - dotBuffNewTimer > doTTime) {
							doTTime = dotBuffTotalTime;
						} else {
							dotBuff.SetTimer(0);
						}
					} else {
						dotBuff.SetTimer(0);
					}
				}
				dotBuff.f[Buff_Damage.damageFloatParameter] = damage;
				dotBuff.f[Buff_Damage.timerFloatParameter] = doTTime;
				dotBuff.f[Buff_DamageDoT.dpsDamageFloatParameter] = doTDamage;
				if (isNew) {
					dotBuff.DoStart(target.buffTarget);
				}
			}
		}

		public static float GetDpsDamage(float time, float damage) {
			if (time <= 0) {
				return damage;
			} else {
				return damage / time;
			}
		}
	}
}
