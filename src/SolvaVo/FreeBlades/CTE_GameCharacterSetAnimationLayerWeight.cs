/*
 * Moves the weight of one animator layer, looked up by name, from its weight at start to a stored
 * target. The change is made at once when length is zero or below and blended over time otherwise.
 * Init resolves the object, character and layer number, and StartEvent, RunEvent and SkipEvent all
 * use that cached layer number.
 */
using BrinoVel.Utils;
using UnityEngine;

namespace SolvaVo.FreeBlades {
	public class CTE_GameCharacterSetAnimationLayerWeight : CutsceneTimelineEvent {
		private GameObject gameObject;
		private int layerNumber;
		private string layerName;
		private float weight;

		private float startWeight;
		private MassBlendType blend;

		private GameCharacter gameCharacter;

		public CTE_GameCharacterSetAnimationLayerWeight(string layerName, float weight, MassBlendType blend) {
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
				gameCharacter.SetAnimationLayerWeight(layerNumber, weight);
			} else {
				// Kept for RunEvent, which blends from this weight toward the target.
				startWeight = gameCharacter.GetAnimationLayerWeight(layerNumber);
			}

			return (length <= 0.0f);
		}

		public override string Info() {
			return "CTE_GameCharacterSetAnimationLayerWeight layerName: "
				+ layerName + " weight: " + weight + " blend: " + blend;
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

			// A negative result means the name matched no layer, and Init then fails like a
			// missing character.
			layerNumber = gameCharacter.GetAnimatorLayerHash(layerName);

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
			// Example: start 1, length 0.5, clock 1.25 gives timer 0.25 and progress 0.5.
			timer = _timer - start;

			gameCharacter.SetAnimationLayerWeight(
				layerNumber,
				MassBlendTypeUtils.Blend(startWeight, weight, timer / length, blend)
			);

			return (timer >= length);
		}

		public override bool SkipEvent(CutsceneTimeline cutsceneTimeline, CutsceneTimeline.Timeline timeline, bool IsRunning) {
			// Init runs only if the event never started; otherwise the cached layer number is
			// reused.
			if(IsRunning == false) {
				if(Init(cutsceneTimeline, timeline)){
					return true;
				}
			}

			gameCharacter.SetAnimationLayerWeight(layerNumber, weight);

			return true;
		}
	}
}
