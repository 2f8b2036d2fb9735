/*
 * Attack-hit damage that lands only on chosen hits of a sequence, counted through Buff_HitInfo
 * entries on the attacker. CanHit counts earlier hits and checks the count against a minimum and
 * maximum. It counts either every hit of the damage type, through the owner's int parameter, or
 * only hits on this target, through GetUniqueHitCount. When the check passes, ApplyBuffs adds the
 * timed damage buff to the target and runs the nested pass. It then records a new hit-info entry
 * on the owner unless IsUnique finds a matching one.
 */
namespace SolvaVo.FreeBlades {
	using UnityEngine;

	public abstract class BuffAttackHit_DamageForHit : BuffAttackHit_Damage {
		/// <summary>
		/// Lifetime copied into each Buff_HitInfo that ApplyBuffs records.
		/// </summary>
		public const int hitInfoTimerFloatParameter = 2;
		public override int floatArrayLength { 
			get { 
				return 3; 
			}
		}

		/// <summary>
		/// These are 1-based hit numbers; a maximum of -100 removes the upper limit.
		/// </summary>
		public const int minHitIntParameter = 0;
		public const int maxHitIntParameter = 1;
		public override int intArrayLength { 
			get { 
				return 2; 
			}
		}

		/// <summary>
		/// When true, only earlier hits on the same target are counted.
		/// </summary>
		public const int uniqueTargetBoolParameter = 0;
		public override int boolArrayLength { 
			get { 
				return 1; 
			}
		}

		/// <summary>
		/// Overload for a BuffComponent target, used by ApplyBuffs.
		/// </summary>
		public bool CanHit(BuffElement buff, BuffComponent targetBuffComponent, IBuffTarget owner) {
			int hitNumber = 0;
			if (owner != null && owner.buffComponent != null) {
				if (buff.b[uniqueTargetBoolParameter]) {
					if (targetBuffComponent != null) {
						hitNumber = GetUniqueHitCount(GetHitInfoDamageType(BoolDamageId()), buff, targetBuffComponent.gameObject, owner);
					}
				} else {
					// Each Buff_HitInfo of this type on the owner adds 1 in its
					// ModifyIntParameter, so this is the owner's count of recorded hits.
					hitNumber = owner.buffComponent.ModifyIntParameter(GetHitInfoDamageType(BoolDamageId()), 0, owner);
				}
			}
			// Example: a minimum of 2 and maximum of 3 accept a count of 1 or 2, which are the 2nd
			// and 3rd hits. With no owner component the count is 0.
			return hitNumber >= buff.i[minHitIntParameter] - 1 && (hitNumber <= buff.i[maxHitIntParameter] - 1 || buff.i[maxHitIntParameter] == -100);
		}

		public bool CanHit(BuffElement buff, IBuffTarget target, IBuffTarget owner) {
			int hitNumber = 0;
			if (owner != null && owner.buffComponent != null) {
				if (buff.b[uniqueTargetBoolParameter]) {
					if (target != null && target.buffComponent != null) {
						hitNumber = GetUniqueHitCount(GetHitInfoDamageType(BoolDamageId()), buff, target.buffComponent.gameObject, owner);
					}
				} else {
					hitNumber = owner.buffComponent.ModifyIntParameter(GetHitInfoDamageType(BoolDamageId()), 0, owner);
				}
			}
			return hitNumber >= buff.i[minHitIntParameter] - 1 && (hitNumber <= buff.i[maxHitIntParameter] - 1 || buff.i[maxHitIntParameter] == -100);
		}

		/// <summary>
		/// Counts Buff_HitInfo entries on the owner that match both the damage type and this
		/// target; callers check owner.buffComponent first.
		/// </summary>
		public int GetUniqueHitCount(int damageType, BuffElement buff, GameObject targetGameObject, IBuffTarget owner) {
			int result = 0;
			BuffComponent buffComponent = owner.buffComponent;
			for (int i = 0, count = buffComponent.buffArray.Buffs.Length; i < count; i++) {
				BuffElement buffElement = buffComponent.buffArray.Buffs[i];
				if (buffElement.type == Buff_HitInfo.ID && buffElement.i[Buff_HitInfo.damageTypeIntParameter] == damageType && buffElement.g[Buff_HitInfo.targetGameObjectParameter] == targetGameObject) {
					result++;
				}
			}
			return result;
		}

		internal override int FloatParameterType() {
			return FloatDamageBonusId();
		}

		public override float ModifyFloatParameter(BuffElement buff, int parameterType, float startValue, IBuffTarget target, IBuffTarget owner) {
			if (parameterType == FloatDamageBonusId() && CanHit(buff, target, owner)) {
				return startValue + buff.f[damageFloatParameter];
			}
			return startValue;
		}

		internal override int ApplyParameterType() {
			return BoolDamageId();
		}

		public override void ApplyBuffs(BuffElement buff, int parameterType, BuffComponent target, IBuffTarget owner, int depth) {
			if (depth == 0 && parameterType == BoolDamageId() && CanHit(buff, target, owner)) {
				BuffElement addedBuff = target.AddBuffCached(BuffDamageId());
				if (addedBuff != null) {
					addedBuff.f[Buff_Damage.damageFloatParameter] = buff.f[damageFloatParameter];
					addedBuff.f[Buff_Damage.timerFloatParameter] = buff.f[timerFloatParameter];
					addedBuff.DoStart(target.buffTarget);
				}
				if (target.buffArray != null) {
					target.buffArray.ApplyBuffs(parameterType, target, owner, depth + 1);
				}
                if (owner != null && owner.buffComponent != null) {
                    BuffComponent ownerBuffComponent = owner.buffComponent;
                    // Maps the bool damage parameter to the same hit-info type that CanHit counts.
                    int damageType = GetHitInfoDamageType(parameterType);
					GameObject targetGameObject = target.gameObject;
					// Recording is skipped when IsUnique finds a matching entry, so that hit adds
					// no further count.
					if (IsUnique(ownerBuffComponent, damageType, targetGameObject)) {
						BuffElement hitInfo = ownerBuffComponent.AddBuffCached(Buff_HitInfo.ID);
						if (hitInfo != null) {
							hitInfo.f[Buff_HitInfo.timerFloatParameter] = buff.f[hitInfoTimerFloatParameter];
							hitInfo.i[Buff_HitInfo.damageTypeIntParameter] = damageType;
							hitInfo.g[Buff_HitInfo.targetGameObjectParameter] = targetGameObject;
							hitInfo.DoStart(ownerBuffComponent.buffTarget);
						}
					}
				}
			}
		}

		/// <summary>
		/// Returns false when an entry with this type and target has a GetFixedTimer() of 0.
		/// </summary>
		public bool IsUnique(BuffComponent buffComponent, int damageType, GameObject targetGameObject) {
			BuffElement buffElement;
			for (int i = 0, count = buffComponent.buffArray.Buffs.Length; i < count; i++) {
				buffElement = buffComponent.buffArray.Buffs[i];
				if (buffElement.type == Buff_HitInfo.ID && buffElement.i[Buff_HitInfo.damageTypeIntParameter] == damageType 
					&& buffElement.g[Buff_HitInfo.targetGameObjectParameter] == targetGameObject && buffElement.GetFixedTimer() == 0) {
					return false;
				}
			}
			return true;
		}

		/// <summary>
		/// Fixed offset between the two id ranges; for example, 10003 maps to 3.
		/// </summary>
		public int GetHitInfoDamageType(int parameterType) {
			return parameterType - 10000;
		}
	}
}
