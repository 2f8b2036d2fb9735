/*
 * Swings a chain of bones by rotation, using an acceleration-driven spring-damper point like the
 * bone physics, with a constant force added to the local acceleration. The point's two parts
 * become Euler angles along axisX and axisY, and each bone turns from its rest rotation by a
 * weighted share of that swing.
 */
using UnityEngine;

public class SimpleClothPhysics : MonoBehaviour
{
	public Transform[] bones;

	public float[] boneWeights;

	public Quaternion[] nativeRotations;

	public Vector3 axisX;

	public Vector3 axisY;

	public Transform centerOfMass;

	public Transform orientation;

	public Vector2 MaxRotationX;

	public Vector2 MaxRotationY;

	private Vector2 LocalVelocity = Vector2.zero;

	private Vector2 LastVelocity = Vector2.zero;

	private Vector2 Acceleration = Vector2.zero;

	private Vector2 Force = Vector2.zero;

	private Vector2 Point = Vector2.zero;

	public float Drag = 2f;

	public float DragAcceleration = 2f;

	public float Spring = 1f;

	private const float ForceMaxDistance = 1f;

	private const float ForceMaxDistanceY = 1f;

	public Vector3 constantForce;

	private Vector3 LastPos;

	private Vector3 Velocity;

	private Vector3 CoMpos;

	private float Mag;

	private void Start()
	{
		// bones, boneWeights and nativeRotations are indexed together, so all three must have the
		// same length.
		for (int i = 0; i < bones.Length; i++)
		{
			nativeRotations[i] = bones[i].localRotation;
		}
	}

	private void LateUpdate()
	{
		CoMpos = centerOfMass.position;
		Velocity = CoMpos - LastPos;
		LastPos = CoMpos;
		CoMpos = orientation.InverseTransformDirection(Velocity);
		LocalVelocity = CoMpos;
		Acceleration = LocalVelocity - LastVelocity;
		LastVelocity = LocalVelocity;
		Vector2 localForce = orientation.InverseTransformDirection(constantForce);
		Acceleration += localForce;
		Mag = Acceleration.magnitude;
		Acceleration *= Mathf.Lerp(10f, 1f, Mag * 2f);
		if (Mag > 1f)
		{
			Acceleration = Acceleration.normalized;
		}
		Point -= Acceleration;
		Point.x = Mathf.Clamp(Point.x, -1f, 1f);
		// The point may travel down to -2 but only up to 1.
		Point.y = Mathf.Clamp(Point.y, -2f, 1f);
		Force -= Point * (Time.deltaTime * Spring);
		Force -= Force * (Mathf.Lerp(Drag, DragAcceleration, Mag) * Time.deltaTime);
		Point += Force;
		// axisX and axisY give degrees per unit of the point, so axisX (0,0,30) with Point.x 0.5
		// rolls 15 degrees about z.
		Quaternion swing = Quaternion.Euler(axisX * Point.x + axisY * Point.y);
		for (int i = 0; i < bones.Length; i++)
		{
			// A weight of 0 keeps the rest rotation and 1 applies the full swing.
			bones[i].localRotation = nativeRotations[i] * Quaternion.Lerp(Quaternion.identity, swing, boneWeights[i]);
		}
	}
}
