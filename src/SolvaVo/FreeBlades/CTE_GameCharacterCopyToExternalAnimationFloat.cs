/*
 * Drives the character's copy-to-external float call for one parameter hash and one externalNumber
 * through the shared animation parameter event. The copy happens at every blend step and at the
 * end value step, while the start value step does nothing, so progress and blend type are never
 * used.
 */
using BrinoVel.Utils;
using UnityEngine;

namespace SolvaVo.FreeBlades {
	public class CTE_GameCharacterCopyToExternalAnimationFloat : CTE_GameCharacterSetAnimationParameter {
		protected int externalNumber;
		
		public CTE_GameCharacterCopyToExternalAnimationFloat(int externalNumber, string name) : base(name, MassBlendType.Linear) {
			this.externalNumber = externalNumber;
		}
		
		public override string Info() {
			return "CTE_GameCharacterCopyToExternalAnimationFloat externalNumber: "
				+ externalNumber + " nameHash: " + nameHash;
		}
		
		public override void SetAnimationParameterBlendValue(float progress, MassBlendType blend) {
			CopyAnimationParameter();
		}
		
		public override void GetAnimationParameterStartValue() {
		}
		
		public override void SetAnimationParameterEndValue() {
			CopyAnimationParameter();
		}
		
		private void CopyAnimationParameter() {
			gameCharacter.AnimationCopyToExternalFloat(externalNumber, nameHash);
		}
	}
}
