/*
 * Applies a set of movement and action limits to a character: two maximum speeds and on or off
 * switches for jump, attack, evade, guard, run stop, facing and idle wait. All of it happens in
 * one pass inside Init, called from StartEvent, or from SkipEvent when the event never started.
 * The event therefore acts once at start and keeps no character reference.
 */
using UnityEngine;

namespace SolvaVo.FreeBlades {
	public class CTE_GameCharacterSetCustomControl : CutsceneTimelineEvent {
		private GameObject gameObject;
		/// <summary>
		/// Passed straight to the character's speed setters; no range check is made here.
		/// </summary>
		private float maxMoveSpeed;
		private float maxMoveBackSpeed;
		private bool enableJump;
		private bool enableAttack;
		private bool enableEvade;
		private bool enableGuard;
		private bool enableRunStop;
		private bool enableFacing;
		private bool enableIdleWait;
		
		public CTE_GameCharacterSetCustomControl(float maxMoveSpeed, float maxMoveBackSpeed, bool enableJump, bool enableAttack, bool enableEvade, bool enableGuard, bool enableRunStop, bool enableFacing, bool enableIdleWait) {
			this.maxMoveSpeed =maxMoveSpeed;
			this.maxMoveBackSpeed = maxMoveBackSpeed;
			this.enableJump = enableJump;
			this.enableAttack = enableAttack;
			this.enableEvade = enableEvade;
			this.enableGuard = enableGuard;
			this.enableRunStop = enableRunStop;
			this.enableFacing = enableFacing;
			this.enableIdleWait = enableIdleWait;
		}
		
		public override void ResetEvent(GameObject ownerGameObject) {
			gameObject = null;
		}
		
		public override bool StartEvent(CutsceneTimeline cutsceneTimeline, CutsceneTimeline.Timeline timeline, float start, float length) {
			ResetTimer(start, length);
			
			if(Init(cutsceneTimeline, timeline)) {
				return true;
			}
			
			// Settings are already applied by now; the length only decides the return value.
			return (length <= 0.0f);
		}
		
		public override string Info() {
			return "CTE_GameCharacterSetCustomControl maxMoveSpeed: " + maxMoveSpeed + " maxMoveBackSpeed: " + maxMoveBackSpeed
				+ " enableJump: " + enableJump + " enableAttack: " + enableAttack + " enableEvade: " + enableEvade
				+ " enableRunStop: " + enableRunStop + " enableFacing: " + enableFacing + " enableIdleWait: " + enableIdleWait;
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
			
			// Each switch calls either its enable or its disable method, so every setting is
			// written each time and none keeps a value from an earlier event.
			gameCharacter.SetMaxMoveSpeed(maxMoveSpeed);
			gameCharacter.SetMaxMoveBackSpeed(maxMoveBackSpeed);
			
			if(enableJump) {
				gameCharacter.EnableJump();
			} else {
				gameCharacter.DisableJump();
			}
			
			if(enableAttack) {
				gameCharacter.EnableAttack();
			} else {
				gameCharacter.DisableAttack();
			}
			
			if(enableEvade) {
				gameCharacter.EnableEvade();
			} else {
				gameCharacter.DisableEvade();
			}
			
			if(enableGuard) {
				gameCharacter.EnableGuard();
			} else {
				gameCharacter.DisableGuard();
			}
			
			if(enableRunStop) {
				gameCharacter.EnableRunStop();
			} else {
				gameCharacter.DisableRunStop();
			}
			
			if(enableFacing) {
				gameCharacter.EnableFacing();
			} else {
				gameCharacter.DisableFacing();
			}
			
			if(enableIdleWait) {
				gameCharacter.EnableIdleWait();
			} else {
				gameCharacter.DisableIdleWait();
			}
			
			return false;
		}

		public override bool SkipEvent(CutsceneTimeline cutsceneTimeline, CutsceneTimeline.Timeline timeline, bool IsRunning) {
			// When the event is running, StartEvent has already applied everything, so only an
			// unstarted event applies it here.
			if(IsRunning == false) {
				Init(cutsceneTimeline, timeline);
			}

			return true;
		}
	}
}
