/*
 * Flying bird behaviour built on BirdInstance. ResetBird puts the bird back into looping idles.
 * ScareBird starts a delayed takeoff toward a point. UpdateScared, which the base Update calls
 * every frame while the state is Scared, ramps the bird from rest to full speed, steers it toward
 * the point with limited pitch and drives the FlyingType blend; it deactivates the bird once it
 * arrives or leaves the camera view. AtractBird only changes state and plays an idle, because the
 * base Update runs nothing for Attracted.
 */
using UnityEngine;
using SolvaVo.FreeBlades;

namespace LANSALIX {
public class Bird : BirdInstance
{
	private static int FLYINGTYPE = GameCharacter.GetAnimatorParameterHash("FlyingType");
	private static int TRIGGER_FLY = GameCharacter.GetAnimatorParameterHash("Fly");
	private static int TRIGGER_IDLE = GameCharacter.GetAnimatorParameterHash("Fly");
	private static int STATE_IDLE = GameCharacter.GetAnimatorAnimationNameHash("Idle");
	public float TakeOffOffset = 1f;
	[Header("Fly")]
	public float RotationSpeed;
	public float MaxRotationAngle = 45f;
	public float FlySpeed;
	public float FlyAcceleration;
	public Vector2 RandomWaitTimes;
	private float flyLerp;
	private float RandomValue;
	private Vector3 MoveDirection = Vector3.forward;

	public override void ResetBird()
	{
		// Per-bird phase offset for the FlyingType sine wave, so birds started together are not on
		// the same point of the wave.
		RandomValue = Random.Range(0f, 1f);

		BirdState = BirdStates.Idle;
		Anim.ResetTrigger(TRIGGER_FLY);

		PlayRandomIdle(true);
	}

	public override void ScareBird(Vector3 RunPoint)
	{
		if(!gameObject.activeSelf)
		{
			return;
		}

		MoveDirection = transform.forward;

		// Starting the timer at a random value shortens the takeoff delay: with TakeOffOffset 1
		// and a roll of 0.3, the bird lifts off 0.7 s later.
		flyLerp = Random.Range(RandomWaitTimes.x, RandomWaitTimes.y);
		RunToPoint = RunPoint;
		BirdState = BirdStates.Scared;
		Anim.SetTrigger(TRIGGER_FLY);
		Anim.SetFloat(FLYINGTYPE, 1f);
	}
	public override void AtractBird(Vector3 AtractPoint)
	{
		if(!gameObject.activeSelf)
		{
			return;
		}

		MoveDirection = transform.forward;

		flyLerp = Random.Range(RandomWaitTimes.x, RandomWaitTimes.y);
		RunToPoint = AtractPoint;
		BirdState = BirdStates.Attracted;
		Anim.SetTrigger(TRIGGER_FLY);

		PlayRandomIdle(true);
	}

	public override void UpdateScared()
	{
		flyLerp += Time.deltaTime;

		if(flyLerp > TakeOffOffset)
		{
			// Ramps from 0 to 1 after takeoff and scales both steering and speed; with
			// FlyAcceleration 2, full speed is reached 0.5 s after TakeOffOffset.
			float NewFlyLerp = Mathf.Clamp01((flyLerp - TakeOffOffset) * FlyAcceleration);
			Vector3 Position = transform.position;
			Vector3 Dir = (RunToPoint - Position);
			// A zero direction would give a zero normalized vector and a degenerate LookRotation,
			// so the current facing is used instead.
			if(Dir.x == 0 && Dir.y == 0 && Dir.z == 0)
			{
				Dir = transform.forward;
			}

			MoveDirection = Vector3.Lerp(MoveDirection, Dir.normalized, Time.deltaTime * RotationSpeed * NewFlyLerp);

			Quaternion TargetRotation = Quaternion.LookRotation(Dir, Vector3.up);
			TargetRotation = Quaternion.Lerp(transform.rotation, TargetRotation, Time.deltaTime * RotationSpeed * NewFlyLerp);

			Vector3 TargetAngles = TargetRotation.eulerAngles;
			// eulerAngles returns 0 to 360, so 350 is mapped to -10 here; clamping the raw value
			// would turn a slight upward pitch into +MaxRotationAngle.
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
			transform.position = Position + (MoveDirection * (FlySpeed * NewFlyLerp * Time.deltaTime));
			// Blends between a climb-based value (vertical direction times 5) and 1 with a weight
			// that swings between 0 and 1 over time.
			Anim.SetFloat(FLYINGTYPE, Mathf.Lerp(MoveDirection.y * 5f, 1f, Mathf.Sin(Time.time + RandomValue*10f) * 0.5f + 0.5f));

			// Within about 0.71 units (squared distance 0.5) counts as arrived.
			if(!Rend.isVisible || (RunToPoint - Position).sqrMagnitude < 0.5f)
			{
				gameObject.SetActive(false);
			}
		}
	}
}
}
