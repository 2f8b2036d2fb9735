/*
 * Blends one animator float, found by its hash, from the value it holds at start to a stored end
 * value, filling in the three steps of the shared animation parameter event.
 */
using BrinoVel.Utils;
using UnityEngine;

namespace SolvaVo.FreeBlades {
	public class CTE_GameCharacterSetAnimationFloat : CTE_GameCharacterSetAnimationParameter {
		protected float startValue;
		protected float endValue;
		
		public CTE_GameCharacterSetAnimationFloat(string name, float endValue, MassBlendType blend) : base(name, blend) {
			this.endValue = endValue;
		}
		
		public override string Info() {
			return "CTE_GameCharacterSetAnimationFloat nameHash: "
				+ nameHash + " endValue: " + endValue + " blend: " + blend;
		}
		
		public override void SetAnimationParameterBlendValue(float progress, MassBlendType blend) {
			gameCharacter.AnimationSetFloat(nameHash, MassBlendTypeUtils.Blend(startValue, endValue, progress, blend));
		}
		
		/// <summary>
		/// Captured at start so each blend step runs from the value in place then, not from zero.
		/// </summary>
		public override void GetAnimationParameterStartValue() {
			startValue = gameCharacter.AnimationGetFloat(nameHash);
		}
		
		public override void SetAnimationParameterEndValue() {
			gameCharacter.AnimationSetFloat(nameHash, endValue);
		}
	}
}
