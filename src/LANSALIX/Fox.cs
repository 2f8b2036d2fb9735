/*
 * Fox that, once scared, runs along a fixed waypoint path rather than to the given point. After a
 * random wait it ramps up speed and animation rate, steers toward the current waypoint with
 * limited pitch, and advances through the Path array. It fires the jump trigger on waypoints
 * marked Jump and deactivates after the last waypoint or when it leaves the camera view.
 */
using UnityEngine;

namespace LANSALIX
{
public class Fox : BirdInstance
{
	private static int RUNSPEED = SolvaVo.FreeBlades.GameCharacter.GetAnimatorParameterHash("AnimSpeed");
	private static int TRIGGER_RUN = SolvaVo.FreeBlades.GameCharacter.GetAnimatorParameterHash("Run");
	private static int TRIGGER_JUMP = SolvaVo.FreeBlades.GameCharacter.GetAnimatorParameterHash("Jump");
	public float MaxRotationAngle = 45f;
	[System.Serializable]
	public struct PathPoints
	{
		public Transform Point;
		public bool Jump;
	}
	public PathPoints[] Path;
	public float RunStartOffset = 1f;
	public float RotationSpeed;
	public float RunSpeed;
	public float RunAcceleration;
	public float AnimationSpeed;
	public Vector2 RandomWaitTimes;

	private float flyLerp;
	private int PathStep;
	private float RandomValue;
	private Vector3 MoveDirection = Vector3.forward;

	public override void ResetBird()
	{
		RandomValue = Random.Range(0f, 1f);

		BirdState = BirdStates.Idle;
		Anim.ResetTrigger(TRIGGER_RUN);
		Anim.ResetTrigger(TRIGGER_JUMP);

		PlayRandomIdle(true);
	}

	public override void ScareBird(Vector3 RunPoint)
	{
		if(!gameObject.activeSelf)
		{
			return;
		}

		MoveDirection = transform.forward;

		flyLerp = Random.Range(RandomWaitTimes.x, RandomWaitTimes.y);
		PathStep = 0;
		// The RunPoint argument is not used; the run always starts at the first waypoint, so Path
		// must not be empty.
		RunToPoint = Path[PathStep].Point.position;
		BirdState = BirdStates.Scared;
		Anim.SetTrigger(TRIGGER_RUN);
		// Near-zero animation speed keeps the run clip almost still until movement starts.
		Anim.SetFloat(RUNSPEED, 0.001f);
	}

	public override void UpdateScared()
	{
		flyLerp += Time.deltaTime;

		if(flyLerp > RunStartOffset)
		{
			// Ramps from 0 to 1 once the wait ends; with RunAcceleration 2, full speed arrives 0.5
			// s later.
			float NewFlyLerp = Mathf.Clamp01((flyLerp - RunStartOffset) * RunAcceleration);
			Vector3 Position = transform.position;
			Vector3 Dir = (RunToPoint - Position);
			if(Dir.x == 0 && Dir.y == 0 && Dir.z == 0)
			{
				Dir = transform.forward;
			}

			MoveDirection = Vector3.Lerp(MoveDirection, Dir.normalized, Time.deltaTime * RotationSpeed * NewFlyLerp);

			Quaternion TargetRotation = Quaternion.LookRotation(Dir, Vector3.up);
			TargetRotation = Quaternion.Lerp(transform.rotation, TargetRotation, Time.deltaTime * RotationSpeed * NewFlyLerp);

			Vector3 TargetAngles = TargetRotation.eulerAngles;
			// Maps 0 to 360 pitch into ±180 so the clamp works, for example 350 becomes -10.
			while(TargetAngles.x > 180f)
			{
				TargetAngles.x -= 360f;
			}
			while(TargetAngles.x < -180f)
			{
				TargetAngles.x += 360f;
			}

			TargetAngles.x = Mathf.Clamp(TargetAngles.x, -MaxRotationAngle, MaxRotationAngle);

			transform.rotation = Quaternion.Euler(TargetAngles);
			transform.position = Position + (MoveDirection * (RunSpeed * NewFlyLerp * Time.deltaTime));
			// Animation speed follows the same ramp, reaching AnimationSpeed at full run.
			Anim.SetFloat(RUNSPEED, NewFlyLerp * AnimationSpeed);

			// Leaving the camera view ends the run before the waypoint check.
			if(!Rend.isVisible)
			{
				gameObject.SetActive(false);
				return;
			}
			// A waypoint within about 0.71 units counts as reached.
			if((RunToPoint - Position).sqrMagnitude < 0.5f)
			{
				PathStep++;
				if(PathStep < Path.Length)
				{
					RunToPoint = Path[PathStep].Point.position;
					if(Path[PathStep].Jump)
					{
						Anim.SetTrigger(TRIGGER_JUMP);
					}
				}
				else
				{
					gameObject.SetActive(false);
				}
			}
		}
	}
}
}
