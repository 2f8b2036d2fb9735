// Stand-in for Unity's Mesh and BoneWeight (not the engine): vertex data, sub-meshes, skin weights and blend shapes held for real; bounds recalculated for real.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class Mesh : Object
    {
        sealed class BlendShape
        {
            public string name;
            public List<float> weights = new List<float>();
            public List<Vector3[][]> frames = new List<Vector3[][]>();
        }

        Vector3[] verts = new Vector3[0], norms = new Vector3[0];
        Vector4[] tans = new Vector4[0];
        Color[] cols = new Color[0];
        Vector4[][] uvs = new Vector4[8][];
        int[][] subs = { new int[0] };
        MeshTopology[] topology = { MeshTopology.Triangles };
        BoneWeight[] weights = new BoneWeight[0];
        Matrix4x4[] binds = new Matrix4x4[0];
        BlendShape[] shapes = new BlendShape[0];

        public Mesh() { name = ""; }

        public bool isReadable { get { return true; } }
        public Bounds bounds { get; set; }
        public int vertexCount { get { return verts.Length; } }

        public Vector3[] vertices { get { return (Vector3[])verts.Clone(); } set { verts = Copy(value); } }
        public Vector3[] normals { get { return (Vector3[])norms.Clone(); } set { norms = Copy(value); } }
        public Vector4[] tangents { get { return (Vector4[])tans.Clone(); } set { tans = Copy(value); } }
        public Color[] colors { get { return (Color[])cols.Clone(); } set { cols = Copy(value); } }
        public BoneWeight[] boneWeights { get { return (BoneWeight[])weights.Clone(); } set { weights = Copy(value); } }
        public Matrix4x4[] bindposes { get { return (Matrix4x4[])binds.Clone(); } set { binds = Copy(value); } }
        public Vector2[] uv { get { return GetUV2(0); } set { SetUV(0, value); } }
        public Vector2[] uv2 { get { return GetUV2(1); } set { SetUV(1, value); } }
        public Vector2[] uv3 { get { return GetUV2(2); } set { SetUV(2, value); } }
        public Vector2[] uv4 { get { return GetUV2(3); } set { SetUV(3, value); } }

        public int[] triangles
        {
            get { var all = new List<int>(); foreach (int[] s in subs) all.AddRange(s); return all.ToArray(); }
            set { subs = new[] { Copy(value) }; topology = new[] { MeshTopology.Triangles }; RecalculateBounds(); }
        }

        public int subMeshCount
        {
            get { return subs.Length; }
            set
            {
                int old = subs.Length;
                Array.Resize(ref subs, Math.Max(0, value));
                Array.Resize(ref topology, subs.Length);
                for (int i = old; i < subs.Length; i++) subs[i] = new int[0];
            }
        }

        static T[] Copy<T>(T[] a) { return a == null ? new T[0] : (T[])a.Clone(); }

        Vector2[] GetUV2(int channel)
        {
            Vector4[] c = uvs[channel] ?? new Vector4[0];
            var r = new Vector2[c.Length];
            for (int i = 0; i < c.Length; i++) r[i] = new Vector2(c[i].x, c[i].y);
            return r;
        }
        void SetUV(int channel, IList<Vector2> value)
        {
            var c = new Vector4[value == null ? 0 : value.Count];
            for (int i = 0; i < c.Length; i++) c[i] = new Vector4(value[i].x, value[i].y, 0f, 0f);
            uvs = (Vector4[][])uvs.Clone();
            uvs[channel] = c;
        }

        public void SetVertices(List<Vector3> inVertices) { verts = inVertices.ToArray(); }
        public void GetVertices(List<Vector3> result) { result.Clear(); result.AddRange(verts); }
        public void SetNormals(List<Vector3> inNormals) { norms = inNormals.ToArray(); }
        public void GetNormals(List<Vector3> result) { result.Clear(); result.AddRange(norms); }
        public void SetTangents(List<Vector4> inTangents) { tans = inTangents.ToArray(); }
        public void GetTangents(List<Vector4> result) { result.Clear(); result.AddRange(tans); }
        public void SetColors(List<Color> inColors) { cols = inColors.ToArray(); }
        public void GetColors(List<Color> result) { result.Clear(); result.AddRange(cols); }
        public void GetBoneWeights(List<BoneWeight> result) { result.Clear(); result.AddRange(weights); }
        public void SetUVs(int channel, List<Vector2> inUVs) { SetUV(channel, inUVs); }
        public void GetUVs(int channel, List<Vector2> result) { result.Clear(); result.AddRange(GetUV2(channel)); }

        void SetSub(int submesh, int[] indices, MeshTopology topo, bool calculateBounds, int baseVertex)
        {
            // A submesh index past the end grows subMeshCount here, where Unity reports the index
            // as out of bounds and sets nothing.
            if (submesh >= subs.Length) subMeshCount = submesh + 1;
            subs = (int[][])subs.Clone();
            topology = (MeshTopology[])topology.Clone();
            for (int i = 0; i < indices.Length; i++) indices[i] += baseVertex;
            subs[submesh] = indices;
            topology[submesh] = topo;
            if (calculateBounds) RecalculateBounds();
        }
        public void SetTriangles(int[] triangles, int submesh, bool calculateBounds = true, int baseVertex = 0) { SetSub(submesh, Copy(triangles), MeshTopology.Triangles, calculateBounds, baseVertex); }
        public void SetTriangles(List<int> triangles, int submesh, bool calculateBounds = true, int baseVertex = 0) { SetSub(submesh, triangles.ToArray(), MeshTopology.Triangles, calculateBounds, baseVertex); }
        public int[] GetTriangles(int submesh) { return (int[])subs[submesh].Clone(); }
        public void GetTriangles(List<int> triangles, int submesh) { triangles.Clear(); triangles.AddRange(subs[submesh]); }
        public void SetIndices(int[] indices, MeshTopology topology, int submesh, bool calculateBounds = true, int baseVertex = 0) { SetSub(submesh, Copy(indices), topology, calculateBounds, baseVertex); }
        public int[] GetIndices(int submesh) { return (int[])subs[submesh].Clone(); }
        /// <summary>
        /// applyBaseVertex is ignored: the base vertex was added into the stored indices, so they
        /// always include it, while Unity leaves it out when the flag is false.
        /// </summary>
        public void GetIndices(List<int> indices, int submesh, bool applyBaseVertex = true) { indices.Clear(); indices.AddRange(subs[submesh]); }
        public MeshTopology GetTopology(int submesh) { return topology[submesh]; }

        public int blendShapeCount { get { return shapes.Length; } }
        public string GetBlendShapeName(int shapeIndex) { return shapes[shapeIndex].name; }
        public int GetBlendShapeIndex(string blendShapeName) { return Array.FindIndex(shapes, s => s.name == blendShapeName); }
        public int GetBlendShapeFrameCount(int shapeIndex) { return shapes[shapeIndex].frames.Count; }

        public void AddBlendShapeFrame(string shapeName, float frameWeight, Vector3[] deltaVertices, Vector3[] deltaNormals, Vector3[] deltaTangents)
        {
            int i = GetBlendShapeIndex(shapeName);
            var s = new BlendShape { name = shapeName };
            if (i >= 0) { s.weights.AddRange(shapes[i].weights); s.frames.AddRange(shapes[i].frames); }
            s.weights.Add(frameWeight);
            s.frames.Add(new[] { Copy(deltaVertices), Copy(deltaNormals), Copy(deltaTangents) });
            var list = new List<BlendShape>(shapes);
            if (i >= 0) list[i] = s; else list.Add(s);
            shapes = list.ToArray();
        }

        public void GetBlendShapeFrameVertices(int shapeIndex, int frameIndex, Vector3[] deltaVertices, Vector3[] deltaNormals, Vector3[] deltaTangents)
        {
            Vector3[][] f = shapes[shapeIndex].frames[frameIndex];
            Vector3[][] dest = { deltaVertices, deltaNormals, deltaTangents };
            for (int k = 0; k < 3; k++)
                if (dest[k] != null) Array.Copy(f[k], dest[k], Math.Min(f[k].Length, dest[k].Length));
        }

        public void Clear() { Clear(true); }
        /// <summary>
        /// keepVertexLayout, which in Unity decides whether the vertex attribute layout survives,
        /// is ignored here.
        /// </summary>
        public void Clear(bool keepVertexLayout)
        {
            verts = new Vector3[0]; norms = new Vector3[0]; tans = new Vector4[0]; cols = new Color[0];
            uvs = new Vector4[8][]; subs = new[] { new int[0] }; topology = new[] { MeshTopology.Triangles };
            weights = new BoneWeight[0]; binds = new Matrix4x4[0]; shapes = new BlendShape[0];
            bounds = new Bounds();
        }

        public void MarkDynamic() { }
        /// <summary>
        /// Nothing is uploaded and the data stays readable even when markNoLongerReadable is true,
        /// unlike Unity, where the mesh then stops being readable by scripts.
        /// </summary>
        public void UploadMeshData(bool markNoLongerReadable) { }

        public void RecalculateBounds()
        {
            if (verts.Length == 0) { bounds = new Bounds(); return; }
            Vector3 min = verts[0], max = verts[0];
            foreach (Vector3 v in verts) { min = Vector3.Min(min, v); max = Vector3.Max(max, v); }
            bounds = new Bounds((min + max) * 0.5f, max - min);
        }
    }

    public struct BoneWeight
    {
        public int boneIndex0 { get; set; }
        public int boneIndex1 { get; set; }
        public int boneIndex2 { get; set; }
        public int boneIndex3 { get; set; }
        public float weight0 { get; set; }
        public float weight1 { get; set; }
        public float weight2 { get; set; }
        public float weight3 { get; set; }
    }

    public enum MeshTopology { Triangles = 0, Quads = 2, Lines = 3, LineStrip = 4, Points = 5 }
}
