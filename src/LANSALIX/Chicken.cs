/*
 * Standalone chicken that reuses BirdInstance's state enum but not its class. Start and ResetBird
 * snap it onto the NavMesh and into idle. ScareBird sets a run target, and Update moves the
 * chicken toward it with a weaving path. When it arrives, it either flees again from the occupant
 * reported by ETC or settles back into idle. A trigger hit from a HitCollider-tagged object kills
 * it: effects play, physics is frozen and the object is deactivated. ResetBird undoes all of that.
 */
using System;
using UnityEngine;
using UnityEngine.AI;
using SolvaVo.FreeBlades;
using SFX;
using Random = UnityEngine.Random;

namespace LANSALIX
{
	public class Chicken : MonoBehaviour
	{
		private static int JUMPSPEED = GameCharacter.GetAnimatorParameterHash("JumpSpeed");
		public Animator Anim;
		public SFXManagerSource AS;
		public SkinnedMeshRenderer Rend;
		public SFXManagerClip IdleClip;
		public SFXManagerClip ScaredClip;
		public float RunCrossfade = 0.02f;
		public float TakeOffOffset = 1f;
		public float Acceleration = 1f;
		public float MaxSpeed = 1f;
		public float MaxRotationSpeed = 180;
		public string[] IdleAnimations;
		public Vector2 RandomizeAction;
		public SphereCollider Col;
		public Rigidbody Rigid;
		/// <summary>
		/// Invoked on death after the object has been deactivated.
		/// </summary>
		public Action OnDeathCallback;
		private Vector3 MoveDirection = Vector3.forward;
		private float NextRandomAction;
		private float IdleTimer;
		private float RandomNumber;
		protected Vector3 RunToPoint;
		private float flyLerp;
		protected BirdInstance.BirdStates BirdState;
		private float Speed;
		private float JumpSpeed;
		public string DeathFx = "ChickenDeath";
		public string DeathSfx = "ChickenDeath";
		public EnterTriggerCutscene ETC;
		public bool IsDead { get; private set; } = false;
		/// <summary>
		/// Rigidbody state saved at death so ResetBird can restore it.
		/// </summary>
		private bool WasKinematic;

		private void Start()
		{
			ResetBird();
		}

		public void ResetBird()
		{
			if (IsDead)
			{
				// Only a dead chicken had its physics frozen and collider disabled, so only then
				// are they restored.
				Rigid.isKinematic = WasKinematic;
				Col.enabled = true;
			}
			IsDead = false;

			NavMeshHit hit;
			// Snaps to the nearest NavMesh point within 10 units from any area (mask -1); if none
			// is found the position is left as is.
			if (NavMesh.SamplePosition(transform.position, out hit, 10f, -1))
			{
				transform.position = hit.position;
			}

			transform.rotation = Quaternion.Euler(Vector3.up * Random.Range(0, 360));
			// Reactivates a chicken that was deactivated on death.
			this.gameObject.SetActive(true);
			BirdState = BirdInstance.BirdStates.Idle;
			// NextRandomAction is compared with the running IdleTimer in UpdateIdle.
			NextRandomAction = Random.Range(RandomizeAction.x, RandomizeAction.y);
			// IdleAnimations[0] is the default idle, started at a random point.
			Anim.Play(IdleAnimations[0], 0, Random.Range(0f, 1f));
			IdleClip?.PlayRandomClip(AS);
			AS.RandomizeTime();
		}

		public void ScareBird(Vector3 RunPoint)
		{
			if (!gameObject.activeSelf)
			{
				return;
			}

			MoveDirection = transform.forward;

			RunToPoint = RunPoint;
			// The scared sound plays on every call, but the run setup below runs only on entering
			// Scared, so repeated scares just retarget the run.
			ScaredClip?.PlayRandomClip(AS);
			if (BirdState != BirdInstance.BirdStates.Scared)
			{
				flyLerp = 0;

				BirdState = BirdInstance.BirdStates.Scared;
				// A random 0.8 to 1.2 factor sets the jump animation speed and also scales the
				// takeoff delay in Update.
				JumpSpeed = Random.Range(0.8f, 1.2f);
				// Fixed 0 to 3 degree yaw bias for this run.
				RandomNumber = Random.Range(0f, 3f);
				Anim.SetFloat(JUMPSPEED, JumpSpeed);
				Anim.CrossFade("Run", RunCrossfade);
			}
		}

		public void UpdateIdle()
		{
			IdleTimer += Time.deltaTime;
			if (IdleTimer > NextRandomAction)//Random Animations
			{
				Anim.CrossFade(IdleAnimations[Random.Range(0, IdleAnimations.Length)], 0.1f, 0);
				// The next change is scheduled relative to the running timer, not as an interval
				// since the last change.
				NextRandomAction = IdleTimer + Random.Range(RandomizeAction.x, RandomizeAction.y);
			}
		}

		#region Update States

		private void Update()
		{
			if (BirdState == BirdInstance.BirdStates.Scared)
			{
				flyLerp += Time.deltaTime;
				// The takeoff delay is scaled by JumpSpeed: TakeOffOffset 1 with JumpSpeed 1.2
				// waits 1.2 s.
				if (flyLerp > TakeOffOffset * JumpSpeed)
				{
					if (Speed < MaxSpeed)
					{
						// Acceleration is added once per frame, not per second, and the total is
						// capped at MaxSpeed.
						Speed += Acceleration;
						Speed = Mathf.Clamp(Speed, 0f, MaxSpeed);
					}

					Quaternion CurrentAngle = Quaternion.LookRotation(RunToPoint - transform.position);
					// Yaw offset of the bias plus a ±25 degree sine with a period of about 2.1 s,
					// which makes the chicken weave around the direct heading.
					Quaternion RotationToFollow = Quaternion.Euler(Vector3.up * (RandomNumber + Mathf.Sin((flyLerp * 3f)) * 25f));
					// RotateTowards limits turning to MaxRotationSpeed degrees per second; the
					// chicken moves along its own forward, not straight at the target.
					transform.rotation = Quaternion.RotateTowards(transform.rotation, RotationToFollow * CurrentAngle, MaxRotationSpeed * Time.deltaTime);
					transform.position += transform.forward * (Speed * Time.deltaTime);

					if ((RunToPoint - transform.position).sqrMagnitude < 0.5f)
					{
						// On arrival, while ETC reports an occupant, the chicken keeps fleeing
						// instead of idling.
						if (ETC.IsOccupant())
						{
							ScareOnProximity();
						}
						else
						{
							GoToIdle();
						}
					}
				}
			}
			else
			{
				UpdateIdle();
			}
		}
		#endregion

		public void ScareOnProximity()
		{
			var enterOccup = ETC.LastEnterOccupant;
			Vector3 occupantDir = transform.position - enterOccup;
			// Forces the depth offset away from zero to at least 0.1 either way before it is
			// multiplied by 4. For example, 0.05 becomes 0.1 and then 0.4.
			if (occupantDir.z > 0 && occupantDir.z < 0.1f)
			{
				occupantDir.z = 0.1f;
			}
			else if (occupantDir.z < 0 && occupantDir.z > -0.1f)
			{
				occupantDir.z = -0.1f;
			}

			occupantDir.z *= 4;
			// Scales the side offset by a random factor between -1 and 1.
			occupantDir.x *= UnityEngine.Random.Range(1.0f, -1.0f);
			var goTriggerPos = transform.position + occupantDir;

			// A target beyond ±1.5 on world x is mirrored across x = 0.
			if (goTriggerPos.x > 1.5f || goTriggerPos.x < -1.5f)
			{
				goTriggerPos.x *= -1;
			}

			if (NavMesh.SamplePosition(goTriggerPos, out NavMeshHit hit, 30f, -1))
			{
				// If the sampled point barely changes depth (less than 1 unit), it retries with
				// the depth offset flipped to run the other way.
				if (Mathf.Abs(hit.position.z - transform.position.z) < 1)
				{
					goTriggerPos = (transform.position + new Vector3(occupantDir.x, 0, -occupantDir.z));
					if (NavMesh.SamplePosition(goTriggerPos, out NavMeshHit hit2, 30f, -1))
					{
						ScareBird(hit2.position);
					}
				}
				else
				{
					ScareBird(hit.position);
				}
			}
		}

		private void GoToIdle()
		{
			BirdState = BirdInstance.BirdStates.Idle;
			NextRandomAction = Random.Range(RandomizeAction.x, RandomizeAction.y);
			// Returns to the default idle at a random start time.
			Anim.CrossFade(IdleAnimations[0], 0.1f, 0, Random.Range(0f, 1f));
			IdleClip?.PlayRandomClip(AS);
			AS.RandomizeTime();
		}

		public void ExitProximityTrigger()
		{
		}

		private void OnTriggerEnter(Collider collider)
		{
			// A disabled component ignores hits.
			if(!enabled) return;

            var gameObject = collider.gameObject;
            if (gameObject == null) return;
            if (gameObject.CompareTag("HitCollider"))
			{
				var hitbox = gameObject.GetComponent<WeaponHitbox>();
                if (!string.IsNullOrEmpty(DeathFx)) SceneFxManager.Play(DeathFx, transform);
                if (!string.IsNullOrEmpty(DeathSfx)) SceneFxManager.PlaySfx(DeathSfx, transform);
                // Freezes physics so the deactivated body keeps no velocity; the earlier kinematic
                // flag is kept for ResetBird.
                WasKinematic = Rigid.isKinematic;
                Rigid.isKinematic = true;
                Rigid.velocity = Vector3.zero;
				Col.enabled = false;
				this.gameObject.SetActive(false);
				IsDead = true;
				OnDeathCallback?.Invoke();
            }
		}
	}
}
