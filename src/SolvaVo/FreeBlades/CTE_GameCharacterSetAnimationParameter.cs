/*
 * Shared base for events that change one animator parameter over time. The parameter name is
 * hashed once in the constructor, and Init caches the object and character at start. StartEvent
 * then either writes the end value for a zero or negative length or reads the start value.
 * RunEvent hands a progress to the blend step and SkipEvent writes the end value, while the three
 * abstract methods fill in what each step does.
 */
using BrinoVel.Utils;
using UnityEngine;

namespace SolvaVo.FreeBlades {
	public abstract class CTE_GameCharacterSetAnimationParameter : CutsceneTimelineEvent {
		protected GameObject gameObject;
		protected int nameHash;
		protected MassBlendType blend;

		protected GameCharacter gameCharacter;
		
		public abstract void SetAnimationParameterBlendValue(float progress, MassBlendType blend);
		public abstract void GetAnimationParameterStartValue();
		public abstract void SetAnimationParameterEndValue();
		
		public CTE_GameCharacterSetAnimationParameter(string name, MassBlendType blend) {
			// Only the hash is kept, so Info in subclasses prints the hash, not the name.
			this.nameHash = GameCharacter.GetAnimatorParameterHash(name);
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
				SetAnimationParameterEndValue();
			} else {
				GetAnimationParameterStartValue();
			}
			
			return (length <= 0.0f);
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
			timer = _timer - start;
			
			// Progress is timer over length, for example 1.5 of 3 gives 0.5; the blend type passed
			// is this event's own field.
			SetAnimationParameterBlendValue(timer / length, blend);
			
			return (timer >= length);
		}
		
		public override bool SkipEvent(CutsceneTimeline cutsceneTimeline, CutsceneTimeline.Timeline timeline, bool IsRunning) {
			if(IsRunning == false) {
				if(Init(cutsceneTimeline, timeline)){
					return true;
				}
			}

			SetAnimationParameterEndValue();
			
			return true;
		}
	}
}
