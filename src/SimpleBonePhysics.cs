/*
 * Moves a set of bones with a 2D spring-damper driven by the frame-to-frame acceleration of a
 * center-of-mass transform, measured in an orientation transform's axes. Each LateUpdate pushes a
 * clamped offset point against that acceleration, springs it back, and adds it along RightAxis and
 * UpAxis to each bone's rest position. An animation float, read from the game character when one
 * is set, can blend the bones back toward their current pose.
 */
using UnityEngine;

public class SimpleBonePhysics : MonoBehaviour
{
	public Transform[] Bones;

	public Vector3[] BonesNativePos;

	public Vector3 UpAxis;

	public Vector3 RightAxis;

	public Transform CenterOfMass;

	public Transform Orientation;

	private Vector2 LocalVelocity = Vector2.zero;

	private Vector2 LastVelocity = Vector2.zero;

	private Vector2 Acceleration = Vector2.zero;

	private Vector2 Force = Vector2.zero;

	private Vector2 Point = Vector2.zero;

	public float Drag = 2f;

	public float DragAcceleration = 2f;

	public float Spring = 1f;

	private Vector3 LastPos;

	private Vector3 Velocity;

	private const float ForceMaxDistance = 1f;

	[Header("Animation override")]
	public string AnimationCurveName;

	public Animator Anim;

	public SolvaVo.FreeBlades.GameCharacter gc;

	private int AnimationCurveNameHash = -1;

	private bool HasAnimationCurveHash;

	private float lerp = 1f;

	private void Start()
	{
		// Bones and BonesNativePos are indexed together here and in LateUpdate, so the two arrays
		// must have the same length.
		for (int i = 0; i < BonesNativePos.Length; i++)
		{
			BonesNativePos[i] = Bones[i].localPosition;
		}
	}

	private void OnEnable()
	{
		// Zero lets the simulated offset fully replace bone positions until an animation curve
		// value arrives.
		lerp = 0f;
		if (!string.IsNullOrEmpty(AnimationCurveName) && Anim)
		{
			AnimationCurveNameHash = Animator.StringToHash(AnimationCurveName);
			HasAnimationCurveHash = true;
		}
	}

	private void LateUpdate()
	{
		Vector3 position = CenterOfMass.position;
		Velocity = position - LastPos;
		LastPos = position;
		// Turns the per-frame world displacement into Orientation's axes; the z part is dropped
		// when it goes into the Vector2.
		position = Orientation.InverseTransformDirection(Velocity);
		position.x *= 0.9f;
		position.y *= 22f;
		LocalVelocity = position;
		Acceleration = LocalVelocity - LastVelocity;
		LastVelocity = LocalVelocity;
		float magnitude = Acceleration.magnitude;
		// Small accelerations are boosted more: magnitude 0 scales by 10, 0.25 by 5.5, and 0.5 or
		// more by 1.
		Acceleration *= Mathf.Lerp(10f, 1f, magnitude * 2f);
		if (magnitude > 1f)
		{
			Acceleration = Acceleration.normalized;
		}
		Point -= Acceleration;
		Point.x = Mathf.Clamp(Point.x, -1f, 1f);
		Point.y = Mathf.Clamp(Point.y, -1f, 1f);
		Force -= Point * (Time.deltaTime * Spring);
		Force -= Force * (Mathf.Lerp(Drag, DragAcceleration, magnitude) * Time.deltaTime);
		Point += Force;
		// The hash is only used once a curve name and Animator were set on enable; the game
		// character takes priority over the Animator.
		if (HasAnimationCurveHash)
		{
			if (gc)
			{
				lerp = gc.AnimationGetFloat(AnimationCurveNameHash);
			}
			else if (Anim)
			{
				lerp = Anim.GetFloat(AnimationCurveNameHash);
			}
		}
		if (lerp > 0f)
		{
			for (int i = 0; i < Bones.Length; i++)
			{
				// With lerp 0 a bone takes the simulated offset; with lerp 1 it keeps its current,
				// animated position.
				Bones[i].localPosition = Vector3.Lerp(BonesNativePos[i] + RightAxis * Point.x + UpAxis * Point.y, Bones[i].localPosition, lerp);
			}
			return;
		}
		for (int j = 0; j < Bones.Length; j++)
		{
			Bones[j].localPosition = BonesNativePos[j] + RightAxis * Point.x + UpAxis * Point.y;
		}
	}

	private void OnDrawGizmos()
	{
		Gizmos.color = new Color(1f, 0.9f, 0f, 0.5f);
		Gizmos.matrix = Orientation.localToWorldMatrix;
		Gizmos.DrawCube(Vector3.zero, new Vector3(0.15f, 0.15f, 0f));
		Gizmos.color = Color.blue;
		for (int i = 0; i < Bones.Length; i++)
		{
			Gizmos.matrix = Bones[i].localToWorldMatrix;
			Gizmos.DrawWireSphere(Vector3.down * 0.02f, 0.03f);
		}
	}
}
