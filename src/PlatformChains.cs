/*
 * Bends a chain of bones by how fast this object rises, and fires effects when that bend changes
 * sharply. Each LateUpdate measures velocity from the change in position and smooths the upward
 * speed, with separate rates chosen by a comparison. It then rotates the bones with alternating
 * sign. Setting Finished zeroes velocity so the chain relaxes. Start must record the position
 * before the first LateUpdate.
 */
using UnityEngine;

public class PlatformChains : MonoBehaviour {

	public Transform RootBone;
	public Transform[] ChaingBones;
	public float VelocityHardnessUp = 1, VelocityHardnessDown = 1;
	public float BoneRotationPerVelocity = 1;
	public float StiffThreshold = 0.4f;
	public bool DirectionForward;
	public string StiffChain_FX, StiffChain_SFX, LoseChain_FX, LoseChain_SFX;
	Vector3 lastPos;
	Vector3 velocity;
	float smoothVelocityY;
	public bool Finished;
	bool SfxPlayed;

	void Start () {
		lastPos = transform.position;
	}

	void LateUpdate () {

		var dt = Time.deltaTime;

		// Skipping zero-length frames, such as when the game is paused, avoids dividing by zero.
		if (dt <= 0)
			return;

		if(!Finished){
			var currentPos = transform.position;
			// This is the previous position minus the current one, so velocity points against the
			// motion and -velocity.y is the upward speed.
			velocity = (lastPos - currentPos) / dt;
			lastPos = currentPos;
		} else
			velocity = Vector3.zero;

		var lastSmoothVelY = smoothVelocityY;

		// Example: smoothVelocityY is 0 and the object rises at 2 units/s, so velocity.y is -2 and
		// the Down rate is used. With VelocityHardnessDown 1 and dt 0.02, Lerp(0, 2, 0.02) gives
		// 0.04.
		if(velocity.y > smoothVelocityY)
			smoothVelocityY = Mathf.Lerp(smoothVelocityY, Mathf.Clamp(-velocity.y, 0, 1000), VelocityHardnessUp * dt);
		else
			smoothVelocityY = Mathf.Lerp(smoothVelocityY, Mathf.Clamp(-velocity.y, 0, 1000), VelocityHardnessDown * dt);

		var mVelY = Mathf.Clamp(smoothVelocityY, 0, 1000);

		// The smoothed speed's change per second is checked against 0.8. A change of 0.02 in a
		// 0.02 s frame is 1, so the stiff effects fire once. The lose effects fire once on the
		// first frame the rate falls back.
		if(Mathf.Abs(smoothVelocityY - lastSmoothVelY) / dt > 0.8f){
			if(!SfxPlayed){
				SfxPlayed = true;
				if (!string.IsNullOrEmpty(StiffChain_FX))
					SceneFxManager.Play(StiffChain_FX, transform);
				if (!string.IsNullOrEmpty(StiffChain_SFX))
					SceneFxManager.PlaySfx(StiffChain_SFX, transform);
			}
		} else if (SfxPlayed)
		{
			SfxPlayed = false;
			if (!string.IsNullOrEmpty(LoseChain_FX))
				SceneFxManager.Play(LoseChain_FX, transform);
			if (!string.IsNullOrEmpty(LoseChain_SFX))
				SceneFxManager.PlaySfx(LoseChain_SFX, transform);
		}

		// With mVelY 2 and BoneRotationPerVelocity 10, rot is 20. Bone 0 gets -10 degrees in world
		// space, facing up. Bone 1 then gets 20 and bone 2 gets -20 in local space. The axis is Y
		// when DirectionForward is set, otherwise X.
		for (int i = 0; i < ChaingBones.Length; i++)
		{
			var rot = mVelY * BoneRotationPerVelocity;
			if(i % 2 == 0)
				rot *= -1;
			if(i == 0) {
				var look = Quaternion.LookRotation(Vector3.up, RootBone.up);
				ChaingBones[i].rotation = look * Quaternion.Euler((DirectionForward ? Vector3.up : Vector3.right) * rot * 0.5f);
			} else {
				ChaingBones[i].localRotation = Quaternion.Euler((DirectionForward ? Vector3.up : Vector3.right) * rot);
			}
		}
	}
}
