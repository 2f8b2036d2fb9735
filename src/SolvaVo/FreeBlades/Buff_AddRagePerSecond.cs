/*
 * Fills rage over time. On each update while the timer runs, a living character not holding heavy
 * attack input gets time / secondsToFill added through GameInputManager. For example, time 0.1
 * with 5 seconds adds 0.02.
 */
using UnityEngine;

namespace SolvaVo.FreeBlades {
	public class Buff_AddRagePerSecond : BuffRun {
		public const int ID = 133;
		
		public const int timerFloatParameter = 0;
		public const int secondsToFillFocusFloatParameter = 1;
		
		public override bool DoUpdate(float timer, float time, BuffElement buff, IBuffTarget target) {
			if(BuffRun.DoUpdateTimer(timer, buff, timerFloatParameter)) {
				GameObject go = target.buffComponent.gameObject;
				if(go != null) {
					GameCharacter gameCharacter = go.GetComponent<GameCharacter>();
					if(gameCharacter != null && gameCharacter.IsAlive() && !gameCharacter.IsHeavyAttackInput()) {
						GameInput gameInput = GameInputManager.GetGameCharacterController(gameCharacter);
						// A value of zero or less in slot 1 skips the division and adds no rage,
						// but the buff keeps running.
						if(gameInput != null && buff.f[secondsToFillFocusFloatParameter] > 0) {
							GameInputManager.AddRageDamagePercent(gameInput, gameCharacter, time / buff.f[secondsToFillFocusFloatParameter]);
						}
					}
				}
				// Returns true whenever the timer is still running, even when no rage was added
				// that frame.
				return true;
			}
			return false;
		}
		
		public override int floatArrayLength {
			get {
				return 2;
			}
		}
	}
}
