// Stand-in for Unity's lights, light probes and QualitySettings (not the engine): settings kept; no probes are baked, so probe queries answer the empty probe.
namespace UnityEngine
{
    public sealed class Light : Behaviour
    {
        public Color color { get; set; } = Color.white;
        public float intensity { get; set; } = 1f;
        public float range { get; set; } = 10f;
        public float spotAngle { get; set; } = 30f;
    }

    public sealed class LightProbeGroup : Behaviour { }

    public sealed class LightProbeProxyVolume : Behaviour
    {
        public enum RefreshMode { Automatic = 0, EveryFrame = 1, ViaScripting = 2 }
        public RefreshMode refreshMode { get; set; }
        /// <summary>
        /// Does nothing here; in Unity it refreshes the volume, as needed under ViaScripting.
        /// </summary>
        public void Update() { }
    }

    public sealed class LightProbes : Object
    {
        public static void CalculateInterpolatedLightAndOcclusionProbes(Vector3[] positions, Rendering.SphericalHarmonicsL2[] lightProbes, Vector4[] occlusionProbes)
        {
            // Every position gets all-zero harmonics and an occlusion of Vector4.one, unlike
            // Unity, which interpolates baked probes.
            for (int i = 0; i < positions.Length; i++)
            {
                if (lightProbes != null && i < lightProbes.Length) lightProbes[i] = new Rendering.SphericalHarmonicsL2();
                if (occlusionProbes != null && i < occlusionProbes.Length) occlusionProbes[i] = Vector4.one;
            }
        }
    }

    public static class QualitySettings
    {
        public static ShadowQuality shadows { get; set; } = ShadowQuality.All;
    }

    public enum LightShadows { None = 0, Hard = 1, Soft = 2 }
    public enum LightmapBakeType { Realtime = 4, Baked = 2, Mixed = 1 }
    public enum ShadowQuality { Disable = 0, HardOnly = 1, All = 2 }
}

namespace UnityEngine.Rendering
{
    public struct SphericalHarmonicsL2
    {
        float[] c;

        public float this[int rgb, int coefficient]
        {
            get { return c == null ? 0f : c[rgb * 9 + coefficient]; }
            set { if (c == null) c = new float[27]; c[rgb * 9 + coefficient] = value; }
        }
    }

    public enum ShadowCastingMode { Off = 0, On = 1, TwoSided = 2, ShadowsOnly = 3 }
    public enum LightProbeUsage { Off = 0, BlendProbes = 1, UseProxyVolume = 2, CustomProvided = 4 }
    public enum ReflectionProbeUsage { Off = 0, BlendProbes = 1, BlendProbesAndSkybox = 2, Simple = 3 }
    public enum BlendMode { Zero = 0, One = 1, DstColor = 2, SrcColor = 3, OneMinusDstColor = 4, SrcAlpha = 5, OneMinusSrcColor = 6, DstAlpha = 7, OneMinusDstAlpha = 8, SrcAlphaSaturate = 9, OneMinusSrcAlpha = 10 }
}
