/*
 * Scales a character from its scale at start to a stored vector, at once when the length is zero
 * or below, or blended over time otherwise. Init caches the object and character and also requires
 * the character's Anim to be present, and IsValid checks the same three things. SkipEvent sets the
 * final scale directly.
 */
using BrinoVel.Utils;
using UnityEngine;

namespace SolvaVo.FreeBlades {
	public class CTE_GameCharacterScaleTo : CutsceneTimelineEvent {
		private GameObject gameObject;
		private GameCharacter gameCharacter;
		private MassBlendType blend;
		private Vector3 scale;
		
		private Vector3 startScale;
		
		public CTE_GameCharacterScaleTo(Vector3 scale, MassBlendType blend) {
			this.scale = scale;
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
				gameCharacter.SetScale(scale);
				return true;
			}
			
			// Read only for a timed scale so RunEvent can blend from it.
			startScale = gameCharacter.GetScale();
			
			return (length <= 0.0f);
		}
		
		public override bool IsValid() {
			return (gameObject != null && gameCharacter != null && gameCharacter.Anim != null);
		}
		
		public override bool RunEvent(float _timer, float time) {
			// Progress is timer over length; start 0, length 2, clock 1 gives 0.5, halfway between
			// startScale and scale for a linear blend.
			timer = _timer - start;
			
			gameCharacter.SetScale(MassBlendTypeUtils.Blend(startScale, scale, timer / length, blend));
			
			return (timer >= length);
		}
		
		public override string Info() {
			return "CTE_GameCharacterScaleTo scale: " + scale + " blend: " + blend;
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
			
			if(gameCharacter.Anim == null) {
				//No Animator found
				return true;
			}
			
			return false;
		}

		public override bool SkipEvent(CutsceneTimeline cutsceneTimeline, CutsceneTimeline.Timeline timeline, bool IsRunning) {
			// A running event already has its character from StartEvent, so Init runs only for one
			// that never started.
			if(IsRunning == false) {
				if(Init(cutsceneTimeline, timeline)){
					return true;
				}
			}

			gameCharacter.SetScale(scale);

			return true;
		}
	}
}
