/*
 * Turns trail emission on only while the time since enabling lies between emmitStartTime and
 * emmitEndTime, inclusive.
 */
using UnityEngine;

public class SmoothTrailRendererEmitter : MonoBehaviour
{
	public SmoothTrailRenderer Tr;

	public float emmitStartTime;
	public float emmitEndTime;

	private float emmitTime = 0f;

	void OnEnable()
	{
		emmitTime = 0f;
		Tr.m_Emitting = emmitStartTime <= 0f;
	}

	void Update()
	{
		emmitTime += Time.deltaTime;
		Tr.m_Emitting = emmitTime >= emmitStartTime && emmitTime <= emmitEndTime;
	}
}
