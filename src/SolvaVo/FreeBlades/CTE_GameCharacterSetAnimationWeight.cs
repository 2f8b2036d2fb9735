/*
 * Moves the character's overall animation weight from its value at start to a stored weight. The
 * weight is set at once for a zero or negative length and blended over time otherwise. Init only
 * has to find the object and its character, and SkipEvent writes the final weight.
 */
using BrinoVel.Utils;
using UnityEngine;

namespace SolvaVo.FreeBlades {
	public class CTE_GameCharacterSetAnimationWeight : CutsceneTimelineEvent {
		private GameObject gameObject;
		private float weight;
		
		private float startWeight;
		private MassBlendType blend;
		
		private GameCharacter gameCharacter;
		
		public CTE_GameCharacterSetAnimationWeight(float weight, MassBlendType blend) {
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
				gameCharacter.SetAnimationWeight(weight);
			} else {
				// Stored for RunEvent to blend from.
				startWeight = gameCharacter.GetAnimationWeight();
			}
			
			// True both here and on a failed Init, so an instant change and a missing character
			// look the same to the caller.
			return (length <= 0.0f);
		}
		
		public override string Info() {
			return "CTE_GameCharacterSetAnimationWeight weight: " + weight + " blend: " + blend;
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
			
			return false;
		}
		
		public override bool IsValid() {
			return (gameObject != null && gameCharacter != null);
		}
		
		public override bool RunEvent(float _timer, float time) {
			// Example: start 0, length 2, clock 0.5 gives timer 0.5 and progress 0.25 toward
			// weight.
			timer = _timer - start;
			
			gameCharacter.SetAnimationWeight(MassBlendTypeUtils.Blend(startWeight, weight, timer / length, blend));
			
			return (timer >= length);
		}
		
		public override bool SkipEvent(CutsceneTimeline cutsceneTimeline, CutsceneTimeline.Timeline timeline, bool IsRunning) {
			// A running event keeps the character cached at start, so Init is needed only for one
			// that never began.
			if(IsRunning == false) {
				if(Init(cutsceneTimeline, timeline)){
					return true;
				}
			}

			gameCharacter.SetAnimationWeight(weight);
			
			return true;
		}
	}
}
