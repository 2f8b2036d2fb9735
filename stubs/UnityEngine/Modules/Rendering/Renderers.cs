// Stand-in for Unity's renderers and MeshFilter (not the engine): materials, probe and shadow settings and blend-shape weights kept; bounds from the mesh.
using System.Collections.Generic;
using UnityEngine.Rendering;

namespace UnityEngine
{
    public class Renderer : Component
    {
        Material[] shared = new Material[0];
        bool instanced;
        MaterialPropertyBlock block;

        public bool enabled { get; set; } = true;
        /// <summary>
        /// True whenever the renderer is enabled and its object active; Unity reports true only
        /// while some camera actually renders it.
        /// </summary>
        public bool isVisible { get { return enabled && gameObject != null && gameObject.activeInHierarchy; } }
        public bool receiveShadows { get; set; } = true;
        public ShadowCastingMode shadowCastingMode { get; set; } = ShadowCastingMode.On;
        public LightProbeUsage lightProbeUsage { get; set; } = LightProbeUsage.BlendProbes;
        public ReflectionProbeUsage reflectionProbeUsage { get; set; } = ReflectionProbeUsage.BlendProbes;
        public MotionVectorGenerationMode motionVectorGenerationMode { get; set; }
        public GameObject lightProbeProxyVolumeOverride { get; set; }
        public Transform probeAnchor { get; set; }
        public bool allowOcclusionWhenDynamic { get; set; } = true;
        public bool isPartOfStaticBatch { get; internal set; }
        public Matrix4x4 localToWorldMatrix { get { return transform.localToWorldMatrix; } }
        public virtual Bounds bounds { get { return new Bounds(transform.position, Vector3.zero); } }

        public Material sharedMaterial
        {
            get { return shared.Length > 0 ? shared[0] : null; }
            set { if (shared.Length == 0) shared = new Material[1]; shared[0] = value; instanced = false; }
        }
        public Material[] sharedMaterials
        {
            get { return (Material[])shared.Clone(); }
            set { shared = value == null ? new Material[0] : (Material[])value.Clone(); instanced = false; }
        }
        public Material material
        {
            get { Instance(); return shared.Length > 0 ? shared[0] : null; }
            set { sharedMaterial = value; instanced = true; }
        }
        public Material[] materials
        {
            get { Instance(); return (Material[])shared.Clone(); }
            set { sharedMaterials = value; instanced = true; }
        }

        void Instance()
        {
            if (instanced) return;
            for (int i = 0; i < shared.Length; i++)
                if (shared[i] != null) shared[i] = new Material(shared[i]) { name = shared[i].name + " (Instance)" };
            instanced = true;
        }

        public void SetPropertyBlock(MaterialPropertyBlock properties) { block = properties == null ? null : properties.Copy(); }
        /// <summary>
        /// materialIndex is ignored, so one block applies to every material; Unity keeps a separate
        /// block per material index.
        /// </summary>
        public void SetPropertyBlock(MaterialPropertyBlock properties, int materialIndex) { SetPropertyBlock(properties); }
        public void GetPropertyBlock(MaterialPropertyBlock dest) { dest.CopyFrom(block); }

        internal static Bounds MeshBounds(Mesh mesh, Matrix4x4 m)
        {
            Bounds b = mesh != null ? mesh.bounds : new Bounds();
            return Collider.WorldBox(m, b.center, b.size);
        }
    }

    public class MeshRenderer : Renderer
    {
        public override Bounds bounds
        {
            get { MeshFilter f = GetComponent<MeshFilter>(); return MeshBounds(f != null ? f.sharedMesh : null, transform.localToWorldMatrix); }
        }
    }

    public class SkinnedMeshRenderer : Renderer
    {
        List<float> weights = new List<float>();

        public Mesh sharedMesh { get; set; }
        public Transform[] bones { get; set; } = new Transform[0];
        public override Bounds bounds { get { return MeshBounds(sharedMesh, transform.localToWorldMatrix); } }

        public float GetBlendShapeWeight(int index) { return index >= 0 && index < weights.Count ? weights[index] : 0f; }
        public void SetBlendShapeWeight(int index, float value)
        {
            if (index < 0) return;
            while (weights.Count <= index) weights.Add(0f);
            weights[index] = value;
        }

        // Skins the shared mesh with the current bone poses and blend-shape weights into the renderer's space.
        public void BakeMesh(Mesh mesh)
        {
            Mesh src = sharedMesh;
            mesh.Clear();
            if (src == null) return;
            Vector3[] v = src.vertices, n = src.normals;
            for (int s = 0; s < src.blendShapeCount; s++)
            {
                float w = GetBlendShapeWeight(s) / 100f;
                if (w == 0f || src.GetBlendShapeFrameCount(s) == 0) continue;
                Vector3[] dv = new Vector3[v.Length], dn = new Vector3[v.Length];
                // Only the shape's last frame is used, scaled by weight / 100; Unity blends
                // between a shape's frames by their frame weights.
                src.GetBlendShapeFrameVertices(s, src.GetBlendShapeFrameCount(s) - 1, dv, dn, null);
                for (int i = 0; i < v.Length; i++) { v[i] += dv[i] * w; if (n.Length == v.Length) n[i] += dn[i] * w; }
            }
            BoneWeight[] bw = src.boneWeights;
            Matrix4x4[] bind = src.bindposes;
            if (bw.Length == v.Length && bind.Length > 0 && bones.Length >= bind.Length)
            {
                Matrix4x4 toLocal = transform.worldToLocalMatrix;
                Matrix4x4[] skin = new Matrix4x4[bind.Length];
                for (int i = 0; i < bind.Length; i++) skin[i] = bones[i] != null ? toLocal * bones[i].localToWorldMatrix * bind[i] : Matrix4x4.identity;
                for (int i = 0; i < v.Length; i++)
                {
                    BoneWeight b = bw[i];
                    Vector3 p = v[i];
                    v[i] = skin[b.boneIndex0].MultiplyPoint3x4(p) * b.weight0 + skin[b.boneIndex1].MultiplyPoint3x4(p) * b.weight1
                        + skin[b.boneIndex2].MultiplyPoint3x4(p) * b.weight2 + skin[b.boneIndex3].MultiplyPoint3x4(p) * b.weight3;
                    if (n.Length == v.Length)
                        n[i] = (skin[b.boneIndex0].MultiplyVector(n[i]) * b.weight0 + skin[b.boneIndex1].MultiplyVector(n[i]) * b.weight1
                            + skin[b.boneIndex2].MultiplyVector(n[i]) * b.weight2 + skin[b.boneIndex3].MultiplyVector(n[i]) * b.weight3).normalized;
                }
            }
            mesh.vertices = v;
            mesh.normals = n;
            // Tangents are copied unskinned here, while Unity's skinning also transforms them.
            mesh.tangents = src.tangents;
            mesh.colors = src.colors;
            mesh.uv = src.uv;
            mesh.uv2 = src.uv2;
            mesh.subMeshCount = src.subMeshCount;
            for (int i = 0; i < src.subMeshCount; i++) mesh.SetTriangles(src.GetTriangles(i), i);
        }
    }

    public class LineRenderer : Renderer
    {
        Vector3[] points = new Vector3[0];

        public bool useWorldSpace { get; set; } = true;
        public float startWidth { get; set; } = 1f;
        public float endWidth { get; set; } = 1f;
        public int positionCount
        {
            get { return points.Length; }
            set { System.Array.Resize(ref points, Mathf.Max(0, value)); }
        }
        public void SetPosition(int index, Vector3 position) { points[index] = position; }
    }

    public class TrailRenderer : Renderer
    {
        public float time { get; set; } = 5f;
        public void Clear() { }
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite { get; set; }
        public Color color { get; set; } = Color.white;
    }

    public class BillboardRenderer : Renderer { }

    public class MeshFilter : Component
    {
        Mesh shared;
        bool instanced;

        public Mesh sharedMesh { get { return shared; } set { shared = value; instanced = false; } }
        public Mesh mesh
        {
            get
            {
                if (!instanced && shared != null) { shared = Object.Instantiate(shared); instanced = true; }
                return shared;
            }
            set { shared = value; instanced = true; }
        }
    }

    public enum LineAlignment { View = 0, TransformZ = 1 }
    public enum LineTextureMode { Stretch = 0, Tile = 1, DistributePerSegment = 2, RepeatPerSegment = 3 }
    public enum MotionVectorGenerationMode { Camera = 0, Object = 1, ForceNoMotion = 2 }
    public enum SpriteMeshType { FullRect = 0, Tight = 1 }
}
