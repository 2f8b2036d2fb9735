/*
 * Watches for one attack type, stored in int slot 0. Each time ApplyBuffs is called with that
 * type, it adds a timed buff to the target for each of the six bool slots that is set. Every added
 * buff takes its duration from float slot 1 through its own SetParameters, gets its timer zeroed
 * and is started on the target's buffTarget. This buff's own lifetime uses float slot 0 through
 * DoUpdateTimer. A later match adds the chosen buffs again, through AddBuffCached.
 */
using UnityEngine;

namespace SolvaVo.FreeBlades {
	public class Buff_DisableIgnoreOnAttackType : BuffRun {
		public const int ID = 93;
		
		/// <summary>
		/// typeIntParameter and timerFloatParameter are both 0 because they index different arrays
		/// (i and f). The six flag constants index b.
		/// </summary>
		public const int typeIntParameter = 0;
		public const int timerFloatParameter = 0;
		public const int disableTimerFloatParameter = 1;
		public const int disableIgnoreFsmStaggerParameter = 0; //FieldParameter.CanIgnoreFsmStagger
		public const int disableIgnoreInterruptOnHitParameter = 1; //FieldParameter.CanIgnoreInterruptOnHit
		public const int disableIgnoreAttackStopframeParameter = 2; //FieldParameter.CanIgnoreAttackStopframe
		public const int disableIgnoreAttackPushParameter = 3; //FieldParameter.CanIgnoreAttackPush
		public const int disableIgnoreAttackStaggerParameter = 4; //FieldParameter.CanIgnoreAttackStagger
		public const int disableKnockdownResistanceParameter = 5; //FieldParameter.KnockdownResistance
		
		public override int intArrayLength {
			get {
				return 1;
			}
		}

		public override int floatArrayLength {
			get {
				return 2;
			}
		}

		public override int boolArrayLength {
			get {
				return 6;
			}
		}

		internal override int ApplyParameterType() {
			return -1;
		}
		/// <summary>
		/// Registers only under the stored type, so ApplyBuffs is reached just for that type.
		/// </summary>
		public override void SetApplyCache(BuffElementArray buffArray, BuffElement buff, int element) {
			buffArray.AddApplyParameterCache(buff.i[typeIntParameter], element);
		}
		public override void ApplyBuffs(BuffElement buff, int parameterType, BuffComponent target, IBuffTarget owner, int depth) {
			if(parameterType == buff.i[typeIntParameter]) { //Check if attacks have this type
				// The six checks are independent. For example, with b[0] and b[3] set, a match
				// adds Buff_DisableIgnoreFsmStagger and Buff_DisableIgnoreAttackPush, both timed
				// by f[1].
				if(buff.b[disableIgnoreFsmStaggerParameter]) {
					BuffElement newBuff = target.AddBuffCached(Buff_DisableIgnoreFsmStagger.ID);
					// A null from AddBuffCached skips this buff only. The remaining flags are
					// still handled.
					if(newBuff != null) {
						Buff_DisableIgnoreFsmStagger.SetParameters(newBuff, buff, disableTimerFloatParameter);
						// The timer is zeroed before DoStart, so the copied duration is counted
						// from this hit.
						newBuff.SetTimer(0);
						newBuff.DoStart(target.buffTarget);
					}
				}
				if(buff.b[disableIgnoreInterruptOnHitParameter]) {
					BuffElement newBuff = target.AddBuffCached(Buff_DisableIgnoreInterruptOnHit.ID);
					if(newBuff != null) {
						Buff_DisableIgnoreInterruptOnHit.SetParameters(newBuff, buff, disableTimerFloatParameter);
						newBuff.SetTimer(0);
						newBuff.DoStart(target.buffTarget);
					}
				}
				if(buff.b[disableIgnoreAttackStopframeParameter]) {
					BuffElement newBuff = target.AddBuffCached(Buff_DisableIgnoreAttackStopframe.ID);
					if(newBuff != null) {
						Buff_DisableIgnoreAttackStopframe.SetParameters(newBuff, buff, disableTimerFloatParameter);
						newBuff.SetTimer(0);
						newBuff.DoStart(target.buffTarget);
					}
				}
				if(buff.b[disableIgnoreAttackPushParameter]) {
					BuffElement newBuff = target.AddBuffCached(Buff_DisableIgnoreAttackPush.ID);
					if(newBuff != null) {
						Buff_DisableIgnoreAttackPush.SetParameters(newBuff, buff, disableTimerFloatParameter);
						newBuff.SetTimer(0);
						newBuff.DoStart(target.buffTarget);
					}
				}
				if(buff.b[disableIgnoreAttackStaggerParameter]) {
					BuffElement newBuff = target.AddBuffCached(Buff_DisableIgnoreAttackStagger.ID);
					if(newBuff != null) {
						Buff_DisableIgnoreAttackStagger.SetParameters(newBuff, buff, disableTimerFloatParameter);
						newBuff.SetTimer(0);
						newBuff.DoStart(target.buffTarget);
					}
				}
				// The knockdown case uses Buff_DisableKnockdownResistance with the same slot 1
				// duration, like the other five.
				if(buff.b[disableKnockdownResistanceParameter]) {
					BuffElement newBuff = target.AddBuffCached(Buff_DisableKnockdownResistance.ID);
					if(newBuff != null) {
						Buff_DisableKnockdownResistance.SetParameters(newBuff, buff, disableTimerFloatParameter);
						newBuff.SetTimer(0);
						newBuff.DoStart(target.buffTarget);
					}
				}
			}
		}
		
		public override bool DoUpdate(float timer, float time, BuffElement buff, IBuffTarget target) {
			// Uses slot 0, so this buff can outlast or expire before the buffs it hands out.
			return DoUpdateTimer(timer, buff, timerFloatParameter);
		}
	}
}
