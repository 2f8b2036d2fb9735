/*
 * Plays the assigned trail while enabled, stops it when disabled, and advances it every frame.
 */
using UnityEngine;

public class RealTrailRendererPlayer : MonoBehaviour
{
	public RealTrailRenderer trail;

	void OnEnable ()
	{
		if (trail != null) trail.Play();
	}
	
	void OnDisable()
	{
		if (trail != null) trail.Stop();
	}

	void Update()
	{
		if (trail != null)
		{
			trail.UpdateTrail(Time.deltaTime);
		}
	}
}
