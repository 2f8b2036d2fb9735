/*
 * Serialized store of mesh data: vertex attributes, three UV sets, colours, and one triangle list
 * per indices entry, plus MeshFilters.
 */
using UnityEngine;

public class StoreFullMeshContent : MonoBehaviour
{
	public MeshFilter[] instances;
	public Vector3[] verts;
	public Vector3[] normals;
	public Vector4[] tangents;
	public Vector2[] uv, uv2, uv3;
    public Color[] colors;
    [System.Serializable]
	public class indice{
		public int[] triangles;
    }
	public indice[] indices;


	void Start()
	{
	}
}
