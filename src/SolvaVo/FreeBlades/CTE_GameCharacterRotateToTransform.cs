/*
 * Turns a character to match the rotation of a target object's transform. With a length of zero or
 * below it turns at once; otherwise it blends from the rotation held at start. StartEvent caches
 * the object, character and target transform through Init, and RunEvent and SkipEvent rely on
 * those cached fields. The facing direction is refreshed only once the rotation has reached the
 * target.
 */
using UnityEngine;
using BrinoVel.Utils;

namespace SolvaVo.FreeBlades {
	public class CTE_GameCharacterRotateToTransform : CutsceneTimelineEvent {
		private GameObject gameObject;
		private GameCharacter gameCharacter;
		private Transform moveToTransform;
		private GameObject moveToGameObject;
		
		private Quaternion startRotation;
		private MassBlendType blend;
		
		public CTE_GameCharacterRotateToTransform(GameObject moveToGameObject, MassBlendType blend) {
			this.moveToGameObject = moveToGameObject;
			this.blend = blend;
		}
		
		public override void ResetEvent(GameObject ownerGameObject) {
			gameObject = null;
			gameCharacter = null;
			moveToTransform = null;
		}
		
		public override bool StartEvent(CutsceneTimeline cutsceneTimeline, CutsceneTimeline.Timeline timeline, float start, float length) {
			ResetTimer(start, length);
			
			if(Init(cutsceneTimeline, timeline)) {
				return true;
			}
			
			if(length <= 0.0f) {
				SetRotation(gameCharacter, moveToTransform.rotation);
				RefreshFacingDirection(gameCharacter);
				
				return true;
			}
			
			// Taken only for a timed turn; RunEvent blends from this toward the target each frame.
			startRotation = gameObject.transform.rotation;
			
			// Length is positive here, so this always returns false.
			return (length <= 0.0f);
		}
		
		public override string Info() {
			return "CTE_GameCharacterRotateToTransform blend: " + blend;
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
			
			if(moveToGameObject == null) {
				//No game object found to move to
				return true;
			}
			
			moveToTransform = moveToGameObject.transform;
			
			return false;
		}

		public override bool SkipEvent(CutsceneTimeline cutsceneTimeline, CutsceneTimeline.Timeline timeline, bool IsRunning) {
			// Only an unstarted event needs Init; a running one already holds the cached character
			// and target.
			if(IsRunning == false) {
				if(Init(cutsceneTimeline, timeline)){
					return true;
				}
			}

			SetRotation(gameCharacter, moveToTransform.rotation);
			RefreshFacingDirection(gameCharacter);

			return true;
		}
		
		public override bool IsValid() {
			return (gameObject != null && gameCharacter != null && moveToGameObject != null && moveToTransform != null);
		}
		
		public override bool RunEvent(float _timer, float time) {
			// Example: start 2, length 4, clock 3 gives timer 1 and progress 0.25; at clock 6
			// progress reaches 1 and the facing refresh runs.
			timer = _timer - start;
			
			SetRotation(
				gameCharacter,
				MassBlendTypeUtils.Blend(startRotation, moveToTransform.rotation, timer / length, blend)
			);
			
			if(timer >= length) {
				RefreshFacingDirection(gameCharacter);
				
				return true;
			}
			
			return false;
		}
		
		private static void SetRotation(GameCharacter _gameCharacter, Quaternion rotation) {
			if(_gameCharacter != null) {
				_gameCharacter.gameObject.transform.rotation = rotation;
				
				// The y Euler angle of the final rotation, for example 90 for a quarter turn about
				// the up axis, becomes the character's target angle and is forced at once so it
				// matches the transform just set.
				float targetYRotation = rotation.eulerAngles.y;
	
				_gameCharacter.SetTargetGameTransformRotationAngle(targetYRotation);
				_gameCharacter.ForceGameTransformRotationToTarget();
			}
		}
		
		private static void RefreshFacingDirection(GameCharacter _gameCharacter) {
			if(_gameCharacter != null) {
				_gameCharacter.RefreshFacingDirection();
			}
		}
	}
}
