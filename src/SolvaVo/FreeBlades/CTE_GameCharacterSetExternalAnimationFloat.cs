/*
 * Blends one float on the external animator chosen by externalNumber, found by parameter hash,
 * from its value at start to a stored end value, through the three steps of the shared animation
 * parameter event.
 */
using BrinoVel.Utils;
using UnityEngine;

namespace SolvaVo.FreeBlades {
	public class CTE_GameCharacterSetExternalAnimationFloat : CTE_GameCharacterSetAnimationParameter {
		protected float startValue;
		protected float endValue;
		protected int externalNumber;
		
		public CTE_GameCharacterSetExternalAnimationFloat(int externalNumber, string name, float endValue, MassBlendType blend) : base(name, blend) {
			this.externalNumber = externalNumber;
			this.endValue = endValue;
		}
		
		public override string Info() {
			return "CTE_GameCharacterSetExternalAnimationFloat externalNumber: "
				+ externalNumber + " nameHash: " + nameHash + " endValue: " + endValue + " blend: " + blend;
		}
		
		public override void SetAnimationParameterBlendValue(float progress, MassBlendType blend) {
			gameCharacter.AnimationSetExternalFloat(externalNumber, nameHash, MassBlendTypeUtils.Blend(startValue, endValue, progress, blend));
		}
		
		/// <summary>
		/// Read from the same external animator and hash that the blend and end steps write, so the
		/// blend starts where that parameter stood.
		/// </summary>
		public override void GetAnimationParameterStartValue() {
			startValue = gameCharacter.AnimationGetExternalFloat(externalNumber, nameHash);
		}
		
		public override void SetAnimationParameterEndValue() {
			gameCharacter.AnimationSetExternalFloat(externalNumber, nameHash, endValue);
		}
	}
}
