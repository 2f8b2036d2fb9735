/*
 * Reports a weight of 1 for any position, so every point counts as fully inside this volume.
 */
using UnityEngine;

public class BoxVolumeCollider : VolumeCollider
{
    [Tooltip("Distance in Unity units around the volume at which blending with the volume's settings occurs.")]
    public float m_BlendRadius = 0;

	public override float GetInsidePosition(Vector3 position)
	{
		return 1;
	}

}
