// Stand-in for Unity's Material, MaterialPropertyBlock, Shader and ShaderVariantCollection (not the engine): property values kept by id, ids are a stable hash of the name.
using System.Collections.Generic;
using UnityEngine.Rendering;

namespace UnityEngine
{
    // Property values by id, shared by Material and MaterialPropertyBlock. Lists, so that Instantiate copies them.
    [System.Serializable]
    internal sealed class PropertyStore
    {
        List<int> ids = new List<int>();
        List<object> values = new List<object>();

        public int Count { get { return ids.Count; } }
        public void Set(int id, object value)
        {
            int i = ids.IndexOf(id);
            if (i >= 0) values[i] = value;
            else { ids.Add(id); values.Add(value); }
        }
        public bool Has(int id) { return ids.Contains(id); }
        public void Clear() { ids.Clear(); values.Clear(); }
        public void CopyFrom(PropertyStore other)
        {
            ids = other != null ? new List<int>(other.ids) : new List<int>();
            values = other != null ? new List<object>(other.values) : new List<object>();
        }
        object Find(int id) { int i = ids.IndexOf(id); return i >= 0 ? values[i] : null; }
        public T Get<T>(int id) { object v = Find(id); return v is T ? (T)v : default(T); }
        public float GetFloat(int id) { object v = Find(id); return v is int ? (int)v : v is float ? (float)v : 0f; }
        public Vector4 GetVector(int id) { object v = Find(id); return v is Color ? (Vector4)(Color)v : v is Vector4 ? (Vector4)v : Vector4.zero; }
        public Color GetColor(int id) { object v = Find(id); return v is Vector4 ? (Color)(Vector4)v : v is Color ? (Color)v : new Color(0f, 0f, 0f, 0f); }
    }

    public class Material : Object
    {
        internal PropertyStore props = new PropertyStore();
        List<string> keywords = new List<string>();
        int queue = -1;

        public Material(Shader shader) { this.shader = shader; name = shader != null ? shader.name : ""; }
        public Material(Material source)
        {
            name = source.name;
            shader = source.shader;
            props.CopyFrom(source.props);
            keywords.AddRange(source.keywords);
            queue = source.queue;
        }

        public Shader shader { get; set; }
        /// <summary>
        /// With no queue set this gives 2000 whatever the shader is, where Unity gives the shader's
        /// own queue.
        /// </summary>
        public int renderQueue { get { return queue >= 0 ? queue : 2000; } set { queue = value; } }
        public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }

        public void EnableKeyword(string keyword) { if (!keywords.Contains(keyword)) keywords.Add(keyword); }
        public void DisableKeyword(string keyword) { keywords.Remove(keyword); }
        public bool IsKeywordEnabled(string keyword) { return keywords.Contains(keyword); }
        /// <summary>
        /// The tag is dropped here, unlike Unity, which keeps it on the material for later lookup.
        /// </summary>
        public void SetOverrideTag(string tag, string val) { }

        public void SetFloat(string name, float value) { props.Set(Shader.PropertyToID(name), value); }
        public void SetFloat(int nameID, float value) { props.Set(nameID, value); }
        public float GetFloat(string name) { return props.GetFloat(Shader.PropertyToID(name)); }
        public float GetFloat(int nameID) { return props.GetFloat(nameID); }
        public void SetInt(string name, int value) { props.Set(Shader.PropertyToID(name), value); }
        public void SetInt(int nameID, int value) { props.Set(nameID, value); }
        public int GetInt(string name) { return (int)props.GetFloat(Shader.PropertyToID(name)); }
        public int GetInt(int nameID) { return (int)props.GetFloat(nameID); }
        public void SetColor(string name, Color value) { props.Set(Shader.PropertyToID(name), value); }
        public void SetColor(int nameID, Color value) { props.Set(nameID, value); }
        public Color GetColor(string name) { return props.GetColor(Shader.PropertyToID(name)); }
        public Color GetColor(int nameID) { return props.GetColor(nameID); }
        public void SetVector(string name, Vector4 value) { props.Set(Shader.PropertyToID(name), value); }
        public void SetVector(int nameID, Vector4 value) { props.Set(nameID, value); }
        public Vector4 GetVector(string name) { return props.GetVector(Shader.PropertyToID(name)); }
        public Vector4 GetVector(int nameID) { return props.GetVector(nameID); }
        public void SetMatrix(string name, Matrix4x4 value) { props.Set(Shader.PropertyToID(name), value); }
        public void SetMatrix(int nameID, Matrix4x4 value) { props.Set(nameID, value); }
        public void SetTexture(string name, Texture value) { props.Set(Shader.PropertyToID(name), value); }
        public void SetTexture(int nameID, Texture value) { props.Set(nameID, value); }
        public Texture GetTexture(string name) { return props.Get<Texture>(Shader.PropertyToID(name)); }
        public Texture GetTexture(int nameID) { return props.Get<Texture>(nameID); }
        public void SetTextureScale(string name, Vector2 value) { SetTextureScale(Shader.PropertyToID(name), value); }
        public void SetTextureScale(int nameID, Vector2 value) { props.Set(unchecked(nameID * 31 + 1), value); }
        public void SetTextureOffset(string name, Vector2 value) { SetTextureOffset(Shader.PropertyToID(name), value); }
        public void SetTextureOffset(int nameID, Vector2 value) { props.Set(unchecked(nameID * 31 + 2), value); }
        public void SetFloatArray(string name, float[] values) { props.Set(Shader.PropertyToID(name), (float[])values.Clone()); }
        public void SetVectorArray(string name, Vector4[] values) { props.Set(Shader.PropertyToID(name), (Vector4[])values.Clone()); }
    }

    public sealed class MaterialPropertyBlock
    {
        readonly PropertyStore props = new PropertyStore();

        public void Clear() { props.Clear(); }
        internal MaterialPropertyBlock Copy() { var b = new MaterialPropertyBlock(); b.props.CopyFrom(props); return b; }
        internal void CopyFrom(MaterialPropertyBlock other) { props.CopyFrom(other != null ? other.props : null); }

        public void SetFloat(string name, float value) { props.Set(Shader.PropertyToID(name), value); }
        public void SetFloat(int nameID, float value) { props.Set(nameID, value); }
        public float GetFloat(string name) { return props.GetFloat(Shader.PropertyToID(name)); }
        public float GetFloat(int nameID) { return props.GetFloat(nameID); }
        public void SetInt(int nameID, int value) { props.Set(nameID, value); }
        public void SetColor(string name, Color value) { props.Set(Shader.PropertyToID(name), value); }
        public void SetColor(int nameID, Color value) { props.Set(nameID, value); }
        public Color GetColor(int nameID) { return props.GetColor(nameID); }
        public void SetVector(string name, Vector4 value) { props.Set(Shader.PropertyToID(name), value); }
        public void SetVector(int nameID, Vector4 value) { props.Set(nameID, value); }
        public Vector4 GetVector(string name) { return props.GetVector(Shader.PropertyToID(name)); }
        public Vector4 GetVector(int nameID) { return props.GetVector(nameID); }
        public void SetMatrix(int nameID, Matrix4x4 value) { props.Set(nameID, value); }
        public void SetTexture(string name, Texture value) { props.Set(Shader.PropertyToID(name), value); }
        public void SetTexture(int nameID, Texture value) { props.Set(nameID, value); }
        public Texture GetTexture(int nameID) { return props.Get<Texture>(nameID); }
        public void SetFloatArray(string name, float[] values) { props.Set(Shader.PropertyToID(name), values.Clone()); }
        public void SetFloatArray(int nameID, float[] values) { props.Set(nameID, values.Clone()); }
        public void SetFloatArray(int nameID, List<float> values) { props.Set(nameID, values.ToArray()); }
        public void SetVectorArray(string name, Vector4[] values) { props.Set(Shader.PropertyToID(name), values.Clone()); }
        public void SetVectorArray(int nameID, Vector4[] values) { props.Set(nameID, values.Clone()); }
        public void SetVectorArray(int nameID, List<Vector4> values) { props.Set(nameID, values.ToArray()); }
        public void CopySHCoefficientArraysFrom(List<SphericalHarmonicsL2> lightProbes) { props.Set(Shader.PropertyToID("unity_SH"), lightProbes.ToArray()); }
        public void CopySHCoefficientArraysFrom(SphericalHarmonicsL2[] lightProbes) { props.Set(Shader.PropertyToID("unity_SH"), lightProbes.Clone()); }
        public void CopyProbeOcclusionArrayFrom(List<Vector4> occlusionProbes) { props.Set(Shader.PropertyToID("unity_ProbesOcclusion"), occlusionProbes.ToArray()); }
        public void CopyProbeOcclusionArrayFrom(Vector4[] occlusionProbes) { props.Set(Shader.PropertyToID("unity_ProbesOcclusion"), occlusionProbes.Clone()); }
    }

    public sealed class Shader : Object
    {
        static readonly Dictionary<string, Shader> found = new Dictionary<string, Shader>();

        Shader(string name) { this.name = name; }

        public static Shader Find(string name)
        {
            Shader s;
            // Any name yields a shader, created on first request and reused after; Unity returns
            // null for a name it has no shader for.
            if (!found.TryGetValue(name, out s)) found[name] = s = new Shader(name);
            return s;
        }

        // FNV-1a of the UTF-16 code units: stable across runs, the same function as Animator.StringToHash.
        public static int PropertyToID(string name)
        {
            // Unlike this hash, Unity assigns ids per run, so the same name can map to a different
            // number in the engine.
            unchecked
            {
                uint h = 2166136261;
                foreach (char c in name) { h ^= c; h *= 16777619; }
                return (int)h;
            }
        }

        /// <summary>
        /// The global value is dropped here, unlike Unity, which applies it to every shader that
        /// reads that property.
        /// </summary>
        public static void SetGlobalFloat(string name, float value) { }
        public static void SetGlobalFloat(int nameID, float value) { }
        public static void SetGlobalVector(string name, Vector4 value) { }
        public static void SetGlobalVector(int nameID, Vector4 value) { }
        public static void SetGlobalMatrix(int nameID, Matrix4x4 value) { }
    }

    public sealed class ShaderVariantCollection : Object
    {
        /// <summary>
        /// Does nothing here; Unity compiles the collection's shader variants ahead of use.
        /// </summary>
        public void WarmUp() { }
        public void Clear() { }
    }
}
