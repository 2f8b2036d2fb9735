/*
 * Moves a living GameCharacter on each fixed step by a per-second velocity, through
 * TranslatePlayer with the fixed time step. While the character is in a stop frame with a non-zero
 * StopFramePhysicsMultiply, movement is skipped and the timer is held.
 */
using UnityEngine;

namespace SolvaVo.FreeBlades {
	public class Buff_AddMove : BuffRun {
		public const int ID = 151;
		
		public const int timerFloatParameter = 0;
		public const int moveHorizontalPerSecondFloatParameter = 1;
		public const int moveVerticalPerSecondFloatParameter = 2;
		
		public override bool DoFixedUpdate(float fixedTimer, float fixedTime, BuffElement buff, IBuffTarget target) {
			GameObject go = target.buffComponent.gameObject;
			if(go != null) {
				GameCharacter gameCharacter = go.GetComponent<GameCharacter>();
				if(gameCharacter != null && gameCharacter.IsAlive()) {
					if(gameCharacter.StopFramePhysicsMultiply != 0 && gameCharacter.Stopframe > 0) { //Just don't update timer
						// For example, fixedTimer 0.52 with fixedTime 0.02 is stored as 0.50.
						// Returning true keeps the buff alive through the pause.
						buff.SetFixedTimer(fixedTimer - fixedTime); //Check what's the timer now - get back time delta to prevent timer going down
						return true;
					}
					else if(BuffRun.DoUpdateTimer(fixedTimer, buff, timerFloatParameter)) {
						Vector3 addVelocity = Vector3.zero;
						addVelocity.y = buff.f[moveVerticalPerSecondFloatParameter];
						addVelocity.x = 0;
						// Horizontal movement goes on z, not x. X is always zero.
						addVelocity.z = buff.f[moveHorizontalPerSecondFloatParameter];
						gameCharacter.TranslatePlayer(addVelocity, fixedTime);
						return true;
					}
				}
			}
			// This is reached when the object or character is missing, the character is dead, or
			// DoUpdateTimer returned false.
			return false;
		}
		
		public override int floatArrayLength {
			get {
				return 3;
			}
		}
	}
}
