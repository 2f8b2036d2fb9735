/**
* wykonywanie akcji na podstawie współrzędnych cilu
*/

using SolvaVo.FreeBlades;
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
    [ActionCategory("AI")]
    [Tooltip("sprawdza któóry rzut jest najbliżej danego toru")]
    public class AiFindBestThrow : FsmStateAction
    {
		/// <summary>
		/// One candidate throw: the attack id looked up in the character's attack config, and the
		/// event sent when that throw's path passes closest to the target.
		/// </summary>
		[System.Serializable]
		public class ThrowConfig {
			[Tooltip("id ataku z projectilem")]
			public FsmInt attackId;
			[Tooltip("odpala gdy jest najbliższy tego ")]
			public FsmEvent best;
		}
		public ThrowConfig[] projectileAttacks;


		[Tooltip("odpala gdy jest fail")]
        public FsmEvent failed;
        [Tooltip("jaki czas rzutu sprawdzić")]
        public FsmFloat checkTime;
        [Tooltip("czy przewidywać poruszanie się celu")]
        public FsmBool predictTarget;

        private AiController AiController;
		/// <summary>
		/// This is a squared distance, so 10000 corresponds to 100 units. Every search starts from
		/// it, and it is returned when an attack has no usable projectile.
		/// </summary>
		private const float maxSqrDistance = 10000;
		public override void Reset()
        {
            checkTime = 2f;
        }
        
		private void StartFsm(FsmEvent _event)
		{
			if (_event != null)
			{
				Fsm.Event(_event);
			}
		}
		
		public override void OnEnter()
        {
            AiController = Fsm.GameObject.GetComponent<AiController>();
            // A missing controller or a null or empty projectileAttacks list sends failed.
            if (AiController && projectileAttacks != null && projectileAttacks.Length > 0)
            {
                ITargetable target = AiController.GetTarget();
				if (target != null) {
	                // The strict < keeps the earliest entry on ties. If no entry beats
	                // maxSqrDistance, bestIndex stays 0 and the first entry's event is sent.
	                int bestIndex = 0;
					float minDistance = maxSqrDistance;
					GameCharacter player = AiController.GetPlayer();
					Vector3 playerPosition = player.GetPosition();
					bool playerFacingRight = player.IsFacingRight();
					// The aim point is the target's position plus its collider center offset.
					Vector3 targetPosition = target.GetPosition() + target.GetCharacterColliderCenter();
					Vector3 targetSpeed = target.GetVelocity();
					Vector3 gravity = Physics.gravity;
					for (int i = 0; i < projectileAttacks.Length; i++) {
						float newDistance = GetProjectileNearestDistance(player, playerPosition, playerFacingRight, projectileAttacks[i].attackId.Value, targetPosition, targetSpeed, gravity);
						if (newDistance < minDistance) {
							minDistance = newDistance;
							bestIndex = i;
						}
					}
					StartFsm(projectileAttacks[bestIndex].best);
				} else {
					StartFsm(failed);
				}
            } else {
				StartFsm(failed);
			}
			
            Finish();
        }

		private float GetProjectileNearestDistance(GameCharacter player, Vector3 playerPosition, bool playerFacingRight, int playerAttackId, Vector3 targetPosition, Vector3 targetSpeed, Vector3 gravity) {
			float nearDistance = maxSqrDistance;

			// The configured id is mapped through GetAttackId. An id mapped to 0 or below, or an
			// attack without projectiles, leaves nearDistance at maxSqrDistance. Only the first
			// projectile is simulated.
			int attackId = player.AttacksKonfig.GetAttackId(playerAttackId);
					
			if(attackId > 0 && player.AttacksKonfig.Attacks[attackId].Projectiles.Length > 0)
			{
				AttacksConfig.Projectile p = player.AttacksKonfig.Attacks[attackId].Projectiles[0];
				Vector3 pos = p.Position;
				// The launch direction is +z tilted upward by HorizontalAngle about the x axis.
				// For example, 30 degrees gives (0, 0.5, 0.866) before scaling by p.Speed.
				Vector3 speed = Quaternion.Euler(-p.HorizontalAngle, 0, 0) * Vector3.forward;
				// Facing left mirrors the spawn offset and the direction on x and z, leaving y
				// unchanged.
				if(!playerFacingRight)
				{
					pos.x = -pos.x;
					pos.z = -pos.z;
					speed.x = -speed.x;
					speed.z = -speed.z;
				}
				pos += playerPosition;
				speed *= p.Speed;
				
				// The simulation runs at 30 steps per second: checkTime 2 gives 60 steps of 1/30
				// s, covering 2 seconds of flight.
				int steps = (int)(checkTime.Value * 30);
				float stepTime = 1 * 1f / 30;
				float distance;
						
				if (predictTarget.Value) {
					// The prediction uses only the target's horizontal velocity and moves it in
					// straight lines, unaffected by gravity.
					Vector3 targetStepSpeed = targetSpeed;
					targetStepSpeed.y = 0;
					for(int i = 0; i < steps; i++)
					{
						// Distance is measured before each step, so the spawn point counts and the
						// final advanced position is never measured.
						distance = (pos.x - targetPosition.x) * (pos.x - targetPosition.x) + (pos.y - targetPosition.y) * (pos.y - targetPosition.y) + (pos.z - targetPosition.z) * (pos.z - targetPosition.z);
						if (nearDistance > distance)
							nearDistance = distance;
						pos.x += speed.x * stepTime;
						pos.y += speed.y * stepTime;
						pos.z += speed.z * stepTime;
						// Gravity is added to the velocity after each move, a simple fixed-step
						// integration.
						speed.x += gravity.x * stepTime;
						speed.y += gravity.y * stepTime;
						speed.z += gravity.z * stepTime;
						targetPosition.x += targetStepSpeed.x * stepTime;
						targetPosition.y += targetStepSpeed.y * stepTime;
						targetPosition.z += targetStepSpeed.z * stepTime;
					}
				} else {
					for(int i = 0; i < steps; i++)
					{
						distance = (pos.x - targetPosition.x) * (pos.x - targetPosition.x) + (pos.y - targetPosition.y) * (pos.y - targetPosition.y) + (pos.z - targetPosition.z) * (pos.z - targetPosition.z);
						if (nearDistance > distance)
							nearDistance = distance;
						pos.x += speed.x * stepTime;
						pos.y += speed.y * stepTime;
						pos.z += speed.z * stepTime;
						speed.x += gravity.x * stepTime;
						speed.y += gravity.y * stepTime;
						speed.z += gravity.z * stepTime;
					}
				}
			}
			
			return nearDistance;
		}
    }
}
