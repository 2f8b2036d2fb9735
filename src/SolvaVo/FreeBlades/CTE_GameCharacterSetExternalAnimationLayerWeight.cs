/*
 * Moves the weight of one layer on an external animator from its value at start to a stored
 * target. The change is made at once when length is zero or below and blended over time otherwise.
 * Init resolves the object and character, checks the external number and looks up the layer by
 * name; StartEvent, RunEvent and SkipEvent then share the cached layer number.
 */
using BrinoVel.Utils;
using UnityEngine;

namespace SolvaVo.FreeBlades {
	public class CTE_GameCharacterSetExternalAnimationLayerWeight : CutsceneTimelineEvent {
		private GameObject gameObject;
		private int externalNumber;
		private int layerNumber;
		private string layerName;
		private float weight;

		private float startWeight;
		private MassBlendType blend;

		private GameCharacter gameCharacter;

		public CTE_GameCharacterSetExternalAnimationLayerWeight(int externalNumber, string layerName, float weight, MassBlendType blend) {
			this.externalNumber = externalNumber;
			this.layerName = layerName;
			this.weight = weight;
			this.blend = blend;
		}

		public override void ResetEvent(GameObject ownerGameObject) {
			gameObject = null;
			gameCharacter = null;
		}

		public override bool StartEvent(CutsceneTimeline cutsceneTimeline, CutsceneTimeline.Timeline timeline, float start, float length) {
			ResetTimer(start, length);

			if(Init(cutsceneTimeline, timeline)) {
				return true;
			}

			if(length <= 0.0f) {
				gameCharacter.SetExternalAnimationLayerWeight(externalNumber, layerNumber, weight);
			} else {
				// Kept for RunEvent to blend from.
				startWeight = gameCharacter.GetExternalAnimationLayerWeight(externalNumber, layerNumber);
			}

			return (length <= 0.0f);
		}

		public override string Info() {
			return "CTE_GameCharacterSetExternalAnimationLayerWeight externalNumber: " + externalNumber
				+ " layerName: " + layerName + " weight: " + weight + " blend: " + blend;
		}

		private bool Init(CutsceneTimeline cutsceneTimeline, CutsceneTimeline.Timeline timeline) {
			//Get game object
			gameObject = timeline.GetTimelineGameObject(cutsceneTimeline);

			if(gameObject == null) {
				//No game object
				return true;
			}

			gameCharacter = gameObject.GetComponent<GameCharacter>();

			if(gameCharacter == null) {
				//No game character component
				return true;
			}

			// Checked before the layer lookup so the lookup is only asked about an external number
			// the character accepts.
			if(gameCharacter.IsExternalAnimatorNumberValid(externalNumber) == false) {
				//Bad external animator number.
				return true;
			}
			
			layerNumber = gameCharacter.GetExternalAnimatorLayerHash(externalNumber, layerName);

			// A negative number means no layer of that name, which fails Init like the other
			// checks.
			if(layerNumber < 0) {
				//No animator layer
				return true;
			}

			return false;
		}
		
		public override bool IsValid() {
			return (gameObject != null && gameCharacter != null);
		}
		
		public override bool RunEvent(float _timer, float time) {
			// Progress is timer over length; start 3, length 1, clock 3.5 gives 0.5.
			timer = _timer - start;
			
			gameCharacter.SetExternalAnimationLayerWeight(
				externalNumber,
				layerNumber,
				MassBlendTypeUtils.Blend(startWeight, weight, timer / length, blend)
			);
			
			return (timer >= length);
		}
		
		public override bool SkipEvent(CutsceneTimeline cutsceneTimeline, CutsceneTimeline.Timeline timeline, bool IsRunning) {
			// Only an event that never started calls Init; a running one reuses the cached
			// external number and layer.
			if(IsRunning == false) {
				if(Init(cutsceneTimeline, timeline)){
					return true;
				}
			}

			gameCharacter.SetExternalAnimationLayerWeight(externalNumber, layerNumber, weight);
			
			return true;
		}
	}
}
