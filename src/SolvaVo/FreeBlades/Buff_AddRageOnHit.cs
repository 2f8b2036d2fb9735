/*
 * Attaches a TargetableAddRageOnHit component to the target's GameObject for the buff's lifetime.
 * DoStart adds the component and sets its focusAmount from float slot 1. DoUpdate runs the timer
 * in slot 0. DoEnd destroys the component it finds. Both start and end act only when the object
 * has a GameCharacter.
 */
using UnityEngine;

namespace SolvaVo.FreeBlades {
	public class Buff_AddRageOnHit : BuffRun {
		public const int ID = 127;
		
		public const int timerFloatParameter = 0;
		public const int focusAmountIntParameter = 1;
		
		public override void DoStart (BuffElement buff, IBuffTarget target)
		{
			GameObject go = target.buffComponent.gameObject;
			if(go != null && go.GetComponent<GameCharacter>() != null) {
				TargetableAddRageOnHit targetableDamageBoost = go.AddComponent<TargetableAddRageOnHit>();
				if(targetableDamageBoost != null) {
					// The amount is read from the float array, at the index named by
					// focusAmountIntParameter.
					targetableDamageBoost.focusAmount = buff.f[focusAmountIntParameter];
				}
			}
		}
		public override bool DoUpdate (float timer, float time, BuffElement buff, IBuffTarget target)
		{
			return BuffRun.DoUpdateTimer(timer, buff, timerFloatParameter);
		}
		public override void DoEnd (BuffElement buff, IBuffTarget target, bool IsFinish = true)
		{
			GameObject go = target.buffComponent.gameObject;
			if(go != null && go.GetComponent<GameCharacter>() != null) {
				TargetableAddRageOnHit targetableDamageBoost = go.GetComponent<TargetableAddRageOnHit>();
				if(targetableDamageBoost != null) {
					// Destroying the component removes only that component. The GameObject stays.
					GameObject.Destroy(targetableDamageBoost);
				}
			}
		}
		
		public override int floatArrayLength {
			get {
				return 2;
			}
		}
	}
}
