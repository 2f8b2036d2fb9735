/*
 * Spawns an attack projectile when an evasion is applied. On BuffAttackParameter.Evasion it adds a
 * Buff_SpawnAttackProjectile to the target. It copies this buff's settings into it, zeroes its
 * timer and starts it. The buff's own lifetime uses float slot 1, not slot 0.
 */
using UnityEngine;

namespace SolvaVo.FreeBlades {
	public class BuffEvade_SpawnAttackProjectile : BuffRun {
		public const int ID = 84;
		
		public const int startTimeFloatParameter = 0;
		public const int timerFloatParameter = 1;

		public const int attackIdIntParameter = 0;
		
		public override int floatArrayLength {
			get {
				return 2;
			}
		}
		public override int intArrayLength {
			get {
				return 1;
			}
		}

		internal override int ApplyParameterType() {
			return BuffAttackParameter.Evasion;
		}
		public override void ApplyBuffs(BuffElement buff, int parameterType, BuffComponent target, IBuffTarget owner, int depth) {
			if(parameterType == ApplyParameterType()) {
				//Player just started the evade, spawn a projectile
				BuffElement projectileBuff = target.AddBuffCached(Buff_SpawnAttackProjectile.ID);
				// A null from AddBuffCached leaves the evade with no projectile.
				if(projectileBuff != null) {
					Buff_SpawnAttackProjectile.SetParameters(projectileBuff, buff);
					projectileBuff.SetTimer(0f);
					projectileBuff.DoStart(target.buffTarget);
				}
			}
		}
		public override bool DoUpdate(float timer, float time, BuffElement buff, IBuffTarget target) {
			// The timer slot passed here is timerFloatParameter (1). Slot 0 is left as the start
			// time.
			return DoUpdateTimer(timer, buff, timerFloatParameter);
		}
	}
}
