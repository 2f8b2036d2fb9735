/*
 * Animates hair through four blend shapes instead of bones: the center of mass's per-frame
 * velocity plus a global wind vector drive a spring point in Orientation's local space. The
 * point's positive and negative x and y parts set the left, right, up and down shape weights.
 */
using UnityEngine;

public class SimpleHairPhysics : MonoBehaviour
{
	public SkinnedMeshRenderer Rend;

	public Transform CenterOfMass;

	public Transform Orientation;

	private Vector2 LocalVelocity = Vector2.zero;

	private Vector2 LastVelocity = Vector2.zero;

	private Vector2 Acceleration = Vector2.zero;

	private Vector2 Force = Vector2.zero;

	private Vector2 Point = Vector2.zero;

	[Header("Phisics")]
	public float WindStrength = 4f;

	public float AccelerationPower = 0.15f;

	public float Spring = 4f;

	public float SpringDrag = 0.15f;

	private const float ForceMaxDistance = 1f;

	private Vector3 LastPos;

	private Vector3 Velocity;

	public int LeftBlendshape;

	public int RightBlendshape;

	public int UpBlendshape;

	public int DownBlendshape;

	private float Mag;

	private int BlendShapeCount;

	private void Start()
	{
		BlendShapeCount = Rend.sharedMesh.blendShapeCount;
	}

	private void LateUpdate()
	{
		Vector3 wind = OptimizedWind.WindDirection * (WindStrength * OptimizedWind.Wind.w);
		Vector3 position = CenterOfMass.position;
		Velocity = position - LastPos;
		LastPos = position;
		// These scales act on world axes, before the change to local space.
		Velocity.z *= 0.5f;
		Velocity.y *= 10f;
		// InverseTransformVector also undoes Orientation's scale.
		LocalVelocity = Orientation.InverseTransformVector(Velocity + wind);
		Acceleration = LocalVelocity - LastVelocity;
		LastVelocity = LocalVelocity;
		Force += Acceleration * AccelerationPower;
		Point += Force * Time.deltaTime * 30f;
		Point.x = Mathf.Clamp(Point.x, -1f, 1f);
		Point.y = Mathf.Clamp(Point.y, -1f, 1f);
		// The SmoothDamp velocity starts at zero each frame, so every call pulls the point toward
		// zero over SpringDrag seconds with no carried speed, at most 10 units per second.
		Vector2 currentVelocity = Vector2.zero;
		Point = Vector2.SmoothDamp(Point, Vector2.zero, ref currentVelocity, SpringDrag, 10f, Time.deltaTime);
		Force -= Point * (Time.deltaTime * Spring);
		// An index of -1, or one at or past the mesh's blend shape count, leaves that shape
		// untouched; Point.x 0.4 gives Left 40 and Right 0.
		if (LeftBlendshape >= 0 && LeftBlendshape < BlendShapeCount)
		{
			Rend.SetBlendShapeWeight(LeftBlendshape, Mathf.Clamp01(Point.x) * 100f);
		}
		if (RightBlendshape >= 0 && RightBlendshape < BlendShapeCount)
		{
			Rend.SetBlendShapeWeight(RightBlendshape, Mathf.Clamp01(-Point.x) * 100f);
		}
		if (UpBlendshape >= 0 && UpBlendshape < BlendShapeCount)
		{
			Rend.SetBlendShapeWeight(UpBlendshape, Mathf.Clamp01(Point.y) * 100f);
		}
		if (DownBlendshape >= 0 && DownBlendshape < BlendShapeCount)
		{
			Rend.SetBlendShapeWeight(DownBlendshape, Mathf.Clamp01(-Point.y) * 100f);
		}
	}
}
