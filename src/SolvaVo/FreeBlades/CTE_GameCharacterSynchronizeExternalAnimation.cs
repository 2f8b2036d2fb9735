/*
 * Cutscene event that keeps one animator layer of a GameCharacter in step with a layer of one of
 * its external animators, and copies up to five named float parameters to that external animator.
 * Names are hashed once in the constructor and layer names are resolved to numbers in Init.
 * SynchronizeAnimation then passes the stored numbers on every call the base class makes.
 */
namespace SolvaVo.FreeBlades
{
	public class CTE_GameCharacterSynchronizeExternalAnimation : CTE_GameCharacterSynchronizeAnimationBase
	{
		protected int layerNumber, animationNameHash;
		protected int externalNumber, externalLayerNumber, externalAnimationNameHash;
		public const int FLOAT_PARAMETER_NUMBER_MAX = 5;
		/// <summary>
		/// A zero entry marks an unused slot, and SynchronizeAnimation skips it.
		/// </summary>
		int[] floatParameterHash = new int[FLOAT_PARAMETER_NUMBER_MAX];
		protected string layerName, externalLayerName;

		public CTE_GameCharacterSynchronizeExternalAnimation(
			string layerName,
			string animationName,
			int externalNumber,
			string externalLayerName,
			string externalAnimationName,
			string floatParameter1,
			string floatParameter2,
			string floatParameter3,
			string floatParameter4,
			string floatParameter5)
		{
			this.layerName = layerName;
			this.animationNameHash = GameCharacter.GetAnimatorAnimationNameHash(animationName);
			this.externalNumber = externalNumber;
			this.externalLayerName = externalLayerName;
			this.externalAnimationNameHash = GameCharacter.GetAnimatorAnimationNameHash(externalAnimationName);
			// Null or empty names store zero instead of being hashed.
			floatParameterHash[0] = string.IsNullOrEmpty(floatParameter1) ? 0 : GameCharacter.GetAnimatorParameterHash(floatParameter1);
			floatParameterHash[1] = string.IsNullOrEmpty(floatParameter2) ? 0 : GameCharacter.GetAnimatorParameterHash(floatParameter2);
			floatParameterHash[2] = string.IsNullOrEmpty(floatParameter3) ? 0 : GameCharacter.GetAnimatorParameterHash(floatParameter3);
			floatParameterHash[3] = string.IsNullOrEmpty(floatParameter4) ? 0 : GameCharacter.GetAnimatorParameterHash(floatParameter4);
			floatParameterHash[4] = string.IsNullOrEmpty(floatParameter5) ? 0 : GameCharacter.GetAnimatorParameterHash(floatParameter5);
		}

		public override string Info()
		{
			return "CTE_GameCharacterSynchronizeExternalAnimation layerName: " + layerName + " animationNameHash: " + animationNameHash + " externalNumber: " + externalNumber + " externalLayerName: " + externalLayerName + " externalAnimationNameHash: " + externalAnimationNameHash;
		}

		protected override bool Init(CutsceneTimeline cutsceneTimeline, CutsceneTimeline.Timeline timeline)
		{
			if (base.Init(cutsceneTimeline, timeline)) return true;
			layerNumber = gameCharacter.GetAnimatorLayerHash(layerName);
			// A negative result is treated as not found and fails Init.
			if (layerNumber < 0) return true;
			externalLayerNumber = gameCharacter.GetExternalAnimatorLayerHash(externalNumber, externalLayerName);
			// The external layer is resolved against the external animator chosen by
			// externalNumber.
			if (externalLayerNumber < 0) return true;
			return false;
		}

		public override void SynchronizeAnimation()
		{
			gameCharacter.AnimationSynchronizeExternalAnimation(layerNumber, animationNameHash, externalNumber, externalLayerNumber, externalAnimationNameHash);
			for (int n = 0; n < FLOAT_PARAMETER_NUMBER_MAX; n++)
			{
				if (floatParameterHash[n] != 0)
				{
					// Each non-zero slot makes one copy call aimed at the external animator
					// numbered externalNumber.
					gameCharacter.AnimationCopyToExternalFloat(externalNumber, floatParameterHash[n]);
				}
			}
		}
	}
}
