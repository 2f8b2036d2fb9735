/*
 * Each LateUpdate, places each bone on a simulated cloth vertex and aims it at a second vertex,
 * using Orient's up as its up axis. The vertices are converted from this object's local space with
 * TransformPoint.
 */
using UnityEngine;
using System;

public class ClothToBones : MonoBehaviour {

	public SkinnedMeshRenderer Rend;
	public Transform Orient;
	public Cloth ClothComponent;
	public VertToBone[] Bones;
	Vector3[] Verts;

	void LateUpdate ()
	{
		if (!ClothComponent)
			return;

		Verts = ClothComponent.vertices;

		for (int i = 0; i < Bones.Length; i++)
		{
			if (Bones[i].Bone)
			{
				// PositionVert and DirectionVert index into ClothComponent.vertices, so they must
				// be below its vertex count.
				Bones[i].Bone.position = transform.TransformPoint(Verts[Bones[i].PositionVert]);
				Bones[i].Bone.rotation = Quaternion.LookRotation(transform.TransformPoint(Verts[Bones[i].DirectionVert]) - Bones[i].Bone.position, Orient.up);
			}
		}
	}

	[Serializable]
	public class VertToBone
	{
		public Transform Bone;
		public int PositionVert, DirectionVert;
	}
}
