/*
 * Revives a character with the stored health percent if it is dead when the event starts, or when
 * it is skipped before it ran. The revive is a single call inside Init, so all of the event's work
 * happens at start.
 */
using UnityEngine;

namespace SolvaVo.FreeBlades {
	public class CTE_GameCharacterRevive : CutsceneTimelineEvent {
		private GameObject gameObject;
		private float healthPercent;
		
		public CTE_GameCharacterRevive(float healthPercent) {
			this.healthPercent = healthPercent;
		}
		
		public override void ResetEvent(GameObject ownerGameObject) {
			gameObject = null;
		}
		
		public override bool StartEvent(CutsceneTimeline cutsceneTimeline, CutsceneTimeline.Timeline timeline, float start, float length) {
			ResetTimer(start, length);
			
			if(Init(cutsceneTimeline, timeline)) {
				return true;
			}
			
			// Reached only after a revive; a positive length returns false here.
			return (length <= 0.0f);
		}
		
		public override string Info() {
			return "CTE_GameCharacterRevive healthPercent: " + healthPercent;
		}
		
		private bool Init(CutsceneTimeline cutsceneTimeline, CutsceneTimeline.Timeline timeline) {
			//Get game object
			gameObject = timeline.GetTimelineGameObject(cutsceneTimeline);
			
			if(gameObject == null) {
				//No game object
				return true;
			}
			
			GameCharacter gameCharacter = gameObject.GetComponent<GameCharacter>();
			
			if(gameCharacter == null) {
				//No game character component
				return true;
			}
			
			// Returns true as for a missing object, so a live character is never revived.
			if(gameCharacter.IsAlive()) {
				return true;
			}
			
			Revive(gameCharacter, healthPercent);
			
			return false;
		}
		
		private void Revive(GameCharacter gameCharacter, float healthPercent) {
			gameCharacter.Revive(healthPercent);
		}
		
		public override bool IsValid() {
			return (gameObject != null);
		}
		
		public override bool SkipEvent(CutsceneTimeline cutsceneTimeline, CutsceneTimeline.Timeline timeline, bool IsRunning) {
			// When the event already ran, StartEvent has done the revive, so only an unstarted
			// event calls Init here.
			if(IsRunning == false) {
				Init(cutsceneTimeline, timeline);
			}
			
			return true;
		}
	}
}
