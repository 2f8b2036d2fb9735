/*
 * Moves each target transform after its rigidbody during physics steps, using dead reckoning. It
 * extrapolates position from velocity and acceleration, then blends halfway toward the body's own
 * extrapolated position. Awake must run Init first to cache the source transform and starting
 * velocity. Each step copies all rotations first, then updates all positions.
 */
using UnityEngine;
using System;

public class JointDeadReckoning : MonoBehaviour
{
	[Serializable]
	public class Config
	{
		public Rigidbody rigidbody;

		[NonSerialized, HideInInspector]
		public Transform sourceTransform;

		public Transform targetTransform;

		private Vector3 previousVelocity;
		private Vector3 v0, p0;
		private Vector3 previousPosition;

		public void Init()
		{
			sourceTransform = rigidbody.transform;
			previousVelocity = rigidbody.velocity;
		}

		public void SetRotation()
		{
			targetTransform.rotation = sourceTransform.rotation;
		}
		public void FixedUpdate(float fixedTime, float dashTime)
		{
			var v1 = rigidbody.velocity;
			// With dashTime 0.5 this is the average of the last predicted velocity and the body's
			// current velocity.
			var dv = v0 + (v1 - v0) * dashTime;
			var a = (v1 - this.previousVelocity) / fixedTime;
			this.previousVelocity = v1;

			// Constant-acceleration step: p += v·t + ½·a·t².
			this.p0 += dv * fixedTime + 0.5f * fixedTime * fixedTime * a;
			var p1 = sourceTransform.position + v1 * fixedTime + 0.5f * fixedTime * fixedTime * a;
			// p0 starts at the zero vector, so early steps pull the target from the world origin
			// toward the body, closing half the remaining gap each step.
			this.p0 += (p1 - this.p0) * dashTime;

			targetTransform.position = p0;
			this.v0 = this.previousVelocity + a * fixedTime;
		}
	}

	public Config[] config = new Config[0];

	void Awake()
	{
		foreach (var cnf in config)
			cnf.Init();
	}

	void FixedUpdate()
	{
		var t = Time.fixedDeltaTime;
		foreach (var cnf in config)
			cnf.SetRotation();
		const float D = 0.5f;
		foreach (var cnf in config)
			cnf.FixedUpdate(t, D);
	}
}
