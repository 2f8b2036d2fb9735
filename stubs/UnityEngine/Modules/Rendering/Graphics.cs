// Stand-in for Unity's Graphics, GL, Gizmos, IMGUI skin, and StaticBatchingUtility (not the engine): drawing is a no-op.
using UnityEngine.Rendering;

namespace UnityEngine
{
    public static class Graphics
    {
        public static void DrawMesh(Mesh mesh, Matrix4x4 matrix, Material material, int layer) { }
        public static void DrawMesh(Mesh mesh, Matrix4x4 matrix, Material material, int layer, Camera camera) { }
        public static void DrawMeshInstanced(Mesh mesh, int submeshIndex, Material material, Matrix4x4[] matrices, int count, MaterialPropertyBlock properties,
            ShadowCastingMode castShadows = ShadowCastingMode.On, bool receiveShadows = true, int layer = 0, Camera camera = null,
            LightProbeUsage lightProbeUsage = LightProbeUsage.BlendProbes, LightProbeProxyVolume lightProbeProxyVolume = null) { }
        public static void DrawTexture(Rect screenRect, Texture texture) { }
        public static void Blit(Texture source, RenderTexture dest, Material mat) { }
    }

    public static class GL
    {
        /// <summary>
        /// The matrix comes back unchanged; Unity adjusts it to the platform's depth range and
        /// render-texture flip.
        /// </summary>
        public static Matrix4x4 GetGPUProjectionMatrix(Matrix4x4 proj, bool renderIntoTexture) { return proj; }
    }

    public static class Gizmos
    {
        public static Color color { get; set; } = Color.white;
        public static Matrix4x4 matrix { get; set; } = Matrix4x4.identity;
        public static void DrawLine(Vector3 from, Vector3 to) { }
        public static void DrawCube(Vector3 center, Vector3 size) { }
        public static void DrawWireCube(Vector3 center, Vector3 size) { }
        public static void DrawSphere(Vector3 center, float radius) { }
        public static void DrawWireSphere(Vector3 center, float radius) { }
    }

    public static class GUI
    {
        static GUISkin defaultSkin;
        public static GUISkin skin { get { return defaultSkin ?? (defaultSkin = new GUISkin()); } set { defaultSkin = value; } }
    }

    public sealed class GUISkin : ScriptableObject
    {
        public GUIStyle label { get; set; } = new GUIStyle();
    }

    public sealed class GUIStyle
    {
        public int fontSize { get; set; } = 12;

        // No font is loaded: a character is taken as 0.6 of the font size wide.
        public void CalcMinMaxWidth(GUIContent content, out float minWidth, out float maxWidth)
        {
            maxWidth = (content.text ?? "").Length * fontSize * 0.6f;
            minWidth = maxWidth;
        }
    }

    public class GUIContent
    {
        public GUIContent(string text) { this.text = text; }
        public string text { get; set; }
    }

    public static class StaticBatchingUtility
    {
        /// <summary>
        /// Renderers are only flagged; no meshes are combined and staticBatchRoot is unused, unlike
        /// Unity, which merges the meshes.
        /// </summary>
        public static void Combine(GameObject[] gos, GameObject staticBatchRoot)
        {
            foreach (GameObject go in gos)
                if (go != null)
                    foreach (MeshRenderer r in go.GetComponentsInChildren<MeshRenderer>(true)) r.isPartOfStaticBatch = true;
        }
    }
}
