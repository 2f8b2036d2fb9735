/*
 * Describes a curved path across an off-mesh link: GetTraversePoint evaluates a cubic Bezier from
 * the link start, through two offsets from this object, to the link end, and SetLength estimates
 * its length on enable.
 */
using UnityEngine;
using UnityEngine.AI;

[ExecuteInEditMode]
public class OffmeshLinkData : MonoBehaviour
{
	public OffMeshLink Link;

	private Vector3 Tangent1 = Vector3.zero;
	private Vector3 Tangent2 = Vector3.zero;
	public float Speed = 1;
	public float MinMoveDistance = 1;
	public float MaxMove = 1;

	public float Length;

	public bool FallDown;
	public bool Jump;
	public float JumpingTime;

	private void OnEnable()
	{
		SetLength();
	}

	public Vector3 GetTraversePoint(float lerp)
	{	
		// At lerp 0 this returns the link start; at 1, the link end.
		Vector3 a0 = Vector3.Lerp(Link.startTransform.position, transform.position+Tangent1, lerp);
		Vector3 a1 = Vector3.Lerp(transform.position+Tangent1, transform.position+Tangent2, lerp);
		Vector3 a2 = Vector3.Lerp(transform.position+Tangent2, Link.endTransform.position, lerp);
		
		Vector3 c0 = Vector3.Lerp(a0, a1, lerp);
		Vector3 c1 = Vector3.Lerp(a1, a2, lerp);

		return Vector3.Lerp(c0, c1, lerp);
	}

	private void SetLength()
	{
		Length = 0;
		Vector3 prevPoint = Link.startTransform.position;
		// Sums the 100 chord lengths between samples at t = 0.01 to 1, which slightly
		// underestimates the true curve length.
		for (int i = 1; i <= 100; i++)
		{
			Vector3 nextPoint = GetTraversePoint(i/100.0f);
			Length += Vector3.Distance(prevPoint, nextPoint);
			prevPoint = nextPoint;
		}
	}
}
