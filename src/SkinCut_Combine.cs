/*
 * Holds exact per-component vector comparisons, an edge type of two vertex indices, and static
 * lists for vertices, weights, bindposes, UVs, normals, tangents, colors, submesh indices,
 * materials and bones, plus a combined mesh; being static, this state is shared by every instance.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Video;
using Debug = UnityEngine.Debug;
using Random = UnityEngine.Random;

public class SkinCut_Combine : MonoBehaviour
{
    private static Color BloodVertexColor = Color.clear;

    /// <summary>
    /// Uses exact float equality with no tolerance, so (1, 2, 3) and (1, 2, 3.0001) count as
    /// different.
    /// </summary>
    public static bool FastCompareVector3(Vector3 one, Vector3 two)
    {
        return one.x == two.x &&
               one.y == two.y &&
               one.z == two.z;
    }

    public static bool FastCompareVector2(Vector2 one, Vector2 two)
    {
        return one.x == two.x &&
               one.y == two.y;
    }

    public  class BorderEdge
    {
        public int Vert0;
        public int Vert1;

        public BorderEdge(int _Vert0, int _Vert1)
        {
            this.Vert0 = _Vert0;
            this.Vert1 = _Vert1;
        }
    }
    private static List<Vector3> NewVerts;
    private static List<BoneWeight> NewWeights;
    private static List<Matrix4x4> NewBindpose;
    private static List<Vector2> NewUvs;
    private static List<Vector3> NewNormals;
    private static List<Vector4> NewTangents;
    private static List<Color> NewColors;
    private static List<List<int>> NewSubmesh;
    private static List<Material> SubmeshMats;
    private static List<Transform> Bones;
    private static Mesh CombinedMesh;
}
